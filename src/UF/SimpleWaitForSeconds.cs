/*
 * Waits the given seconds of real time, so it also ends while the time scale is 0.
 */
using System.Collections;
using UnityEngine;

namespace UF
{
	public class SimpleWaitForSeconds : IEnumerator
	{
		private readonly float end;

		public SimpleWaitForSeconds (float seconds)
		{
			end = Time.realtimeSinceStartup + seconds;
		}

		public object Current {
			get { return null; }
		}

		public bool MoveNext ()
		{
			return Time.realtimeSinceStartup < end;
		}

		public void Reset ()
		{
		}
	}
}
