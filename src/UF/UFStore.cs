/*
 * Holds the state of one part of the game and changes it on actions. EmitChange copies the
 * [Binding] fields into the state and runs each listener with it, one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UF
{
	public abstract class UFStore
	{
		private Dictionary<string, Func<Dictionary<string, object>, IEnumerator>> callbacks = new Dictionary<string, Func<Dictionary<string, object>, IEnumerator>> ();
		private Dictionary<string, object> state;

		public abstract IEnumerator Execute (UFAction action);

		public abstract Dictionary<string, object> GetInitState ();

		public void Registered ()
		{
			UFDispatcher.Register (this);
		}

		/// The same delegate added again keeps its first token.
		public string AddChangeListener (Func<Dictionary<string, object>, IEnumerator> callback)
		{
			foreach (var e in callbacks) {
				if (e.Value == callback) {
					return e.Key;
				}
			}
			var token = Guid.NewGuid ().ToString ();
			callbacks [token] = callback;
			return token;
		}

		public void RemoveChangeListener (string token)
		{
			if (token != null) {
				callbacks.Remove (token);
			}
		}

		public SimpleCoroutine EmitChange ()
		{
			return UFDispatcher.RunCoroutine (emitChange ());
		}

		private IEnumerator emitChange ()
		{
			if (callbacks.Count == 0) {
				yield break;
			}
			if (state == null) {
				state = GetInitState ();
			}
			BindingUtils.Bind (this, state);
			foreach (var cb in callbacks.Values.ToList ()) {
				yield return UFDispatcher.RunCoroutine (cb (state));
			}
		}
	}

	public abstract class UFStore<T> : UFStore where T : UFStore<T>, new()
	{
		private static T instance;

		public static T Instance {
			get {
				if (instance == null) {
					instance = new T ();
				}
				return instance;
			}
		}
	}
}
