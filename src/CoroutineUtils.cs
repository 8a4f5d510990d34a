/*
 * Small coroutine builders. Chain yields each enumerator so Unity runs them in turn, DelaySeconds
 * calls an action after a wait, and Do runs its action at once and then yields one frame.
 */
using System;
using System.Collections;
using UnityEngine;

using System.Collections.Generic;

	public static class CoroutineUtils
	{
		public static IEnumerator Chain(params IEnumerator[] actions)
		{
			foreach (var action in actions)
				yield return action;
		}

		public static IEnumerator DelaySeconds(Action action, float delay)
		{
			yield return new WaitForSeconds(delay);
			action();
		}

		public static IEnumerator WaitForSeconds(float time)
		{
			yield return new WaitForSeconds(time);
		}

		public static IEnumerator Do(Action action)
		{
			action();
			yield return 0;
		}
	}
