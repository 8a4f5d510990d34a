/*
 * Runs the actions one at a time. Dispatch only queues an action; a runner takes the high
 * priority queue first and each queue in order, and passes each action down the middleware chain,
 * whose last Next hands it to every registered store. The runner is a hidden object that survives
 * scene loads, and RunCoroutine runs any routine on it, returning a handle to wait on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UF
{
	public static class UFDispatcher
	{
		private static UFMiddleware[] chain = new UFMiddleware[0];
		private static readonly List<UFStore> stores = new List<UFStore> ();
		private static readonly Queue<UFAction> high = new Queue<UFAction> ();
		private static readonly Queue<UFAction> normal = new Queue<UFAction> ();
		private static bool running;
		private static UFRunner runner;

		private static UFRunner Runner {
			get {
				if (runner == null) {
					var go = new GameObject ("UFDispatcher");
					UnityEngine.Object.DontDestroyOnLoad (go);
					runner = go.AddComponent<UFRunner> ();
					running = false;
					high.Clear ();
					normal.Clear ();
				}
				return runner;
			}
		}

		public static void ApplyMiddleware (params UFMiddleware[] middlewares)
		{
			chain = middlewares;
			for (int i = 0; i < chain.Length; i++) {
				chain [i].next = i + 1 < chain.Length ? chain [i + 1] : null;
			}
		}

		public static void Register (UFStore store)
		{
			if (!stores.Contains (store)) {
				stores.Add (store);
			}
		}

		public static void Dispatch (UFAction action)
		{
			var r = Runner;
			(action.isPriorityHigh ? high : normal).Enqueue (action);
			if (!running) {
				running = true;
				r.StartCoroutine (Track (RunQueue (), new SimpleCoroutine ()));
			}
		}

		private static IEnumerator RunQueue ()
		{
			yield return null;
			while (high.Count + normal.Count > 0) {
				var action = high.Count > 0 ? high.Dequeue () : normal.Dequeue ();
				yield return RunCoroutine (chain.Length > 0 ? chain [0].Execute (action) : RunStores (action));
			}
			running = false;
		}

		/// Every registered store takes the action in registration order, each running at once until
		/// it first waits; the action is done when all of them are.
		public static IEnumerator RunStores (UFAction action)
		{
			var handles = stores.ToList ().Select (store => RunCoroutine (store.Execute (action))).ToList ();
			foreach (var handle in handles) {
				yield return handle;
			}
		}

		public static SimpleCoroutine RunCoroutine (IEnumerator routine)
		{
			var handle = new SimpleCoroutine ();
			Runner.StartCoroutine (Track (routine, handle));
			return handle;
		}

		/// Steps a routine and the routines it yields, so that an exception anywhere in it ends
		/// only this routine and still marks its handle done.
		private static IEnumerator Track (IEnumerator routine, SimpleCoroutine handle)
		{
			var stack = new Stack<IEnumerator> ();
			stack.Push (routine);
			while (stack.Count > 0) {
				var top = stack.Peek ();
				bool moved;
				try {
					moved = top.MoveNext ();
				} catch (Exception e) {
					Debug.LogException (e);
					break;
				}
				if (!moved) {
					stack.Pop ();
					continue;
				}
				var nested = top.Current as IEnumerator;
				if (nested != null && !(nested is SimpleCoroutine) && !(nested is SimpleWaitForSeconds)) {
					stack.Push (nested);
					continue;
				}
				yield return top.Current;
			}
			handle.IsDone = true;
		}

		private class UFRunner : MonoBehaviour
		{
		}
	}
}
