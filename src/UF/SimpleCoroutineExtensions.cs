/*
 * Runs a behaviour's routine on the dispatcher's runner, so it goes on while the behaviour's
 * object is inactive or across scene loads; with stopWithOwner it ends once the owner is gone.
 */
using System.Collections;
using UnityEngine;

namespace UF
{
	public static class SimpleCoroutineExtensions
	{
		public static SimpleCoroutine StartSimpleCoroutine (this MonoBehaviour owner, IEnumerator routine, bool stopWithOwner)
		{
			return UFDispatcher.RunCoroutine (stopWithOwner ? WhileAlive (owner, routine) : routine);
		}

		private static IEnumerator WhileAlive (MonoBehaviour owner, IEnumerator routine)
		{
			while (owner != null && routine.MoveNext ()) {
				yield return routine.Current;
			}
		}
	}
}
