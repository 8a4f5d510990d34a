/*
 * Moves this object along a projectile arc from its start position, with vertical launch speed v_y
 * and gravity g. The arc covers the horizontal offset between the two effect transforms. Start
 * derives the flight time T, and Update maps the public t (0 to 1) onto 0 to T and places the
 * object there.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 抛线
/// </summary>
public class TestParabola : MonoBehaviour
{
		private float g = 9.8f;

		private float T;
		private float H;

		public Transform effectInitPosition;
		public Transform effectTargetPosition;
		public float v_y;
		private Vector3 initPos;

		private Vector3 diff;
		public float t;
	
		void Start ()
		{
				initPos = transform.position;
				H = transform.position.y;
				// Fall time from height H, sqrt(2H/g), plus the rise-and-return time 2·v_y/g. For
				// example, H = 4.9 and v_y = 0 give T = 1, and at t = T the height ends at 4.9 -
				// 4.9 = 0.
				T = Mathf.Sqrt (2 * H / g) + v_y / g * 2;
				diff = effectTargetPosition.position - effectInitPosition.position;
		}

		void Update ()
		{
				parabola (Mathf.Lerp (0, T, t));
		}

				
				private IEnumerator _Update ()
				{
				
						float t = 0f;
				
						while (t <= 1f) {
					t += Time.deltaTime;
								parabola (Mathf.Lerp (0, T, t));
								yield return null;
						}
				}

				void parabola (float t)
		{
				Vector3 pos = Vector3.zero;
				pos.y = v_y * t - g * t * t / 2;
				// Spreading diff evenly over T puts the object at initPos plus diff horizontally
				// when t reaches T.
				pos.x += t * (diff.x / T);
				pos.z += t * (diff.z / T);
				  transform.position = initPos + pos;
		}
}
