/*
 * The handle of a routine run by UFDispatcher.RunCoroutine; yielding it waits until the routine
 * has finished.
 */
using System.Collections;

namespace UF
{
	public class SimpleCoroutine : IEnumerator
	{
		public bool IsDone { get; internal set; }

		public object Current {
			get { return null; }
		}

		public bool MoveNext ()
		{
			return !IsDone;
		}

		public void Reset ()
		{
		}
	}
}
