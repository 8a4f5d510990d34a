/*
 * Holds one screen: Init finds its objects under the UI root and wires them, and the router shows
 * and hides its root. Instance makes the holder and runs Init; GetInstance(false) makes it for a
 * scene that is not loaded yet, and ReInit runs Init once that scene is there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UF
{
	public abstract class UFUIHolder
	{
		public abstract void Init ();

		public abstract GameObject GetRoot ();

		public void Show ()
		{
			if (GetRoot () != null) {
				GetRoot ().Show ();
			}
		}

		public void Hide ()
		{
			if (GetRoot () != null) {
				GetRoot ().Hide ();
			}
		}

		public virtual void ReInit ()
		{
			Init ();
		}

		public void Bind (Dictionary<string, object> state)
		{
			BindingUtils.Bind (state, this);
		}

		protected static void DestroyImmediate (Object obj)
		{
			Object.DestroyImmediate (obj);
		}
	}

	public abstract class UFUIHolder<T> : UFUIHolder where T : UFUIHolder<T>, new()
	{
		private static T instance;
		private static bool initialized;

		public static T Instance {
			get { return GetInstance (true); }
		}

		public static T GetInstance (bool init)
		{
			if (instance == null) {
				instance = new T ();
			}
			if (init && !initialized) {
				initialized = true;
				instance.Init ();
			}
			return instance;
		}

		public override void ReInit ()
		{
			initialized = true;
			Init ();
		}
	}
}
