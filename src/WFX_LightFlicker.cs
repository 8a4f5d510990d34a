/*
 * Toggles the light on and off, each state lasting at least time seconds.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour {
	private float timer;

	public float time = 0.05f;

	void Start () {
		timer = time;
  		StartCoroutine("Flicker");
	}

	IEnumerator Flicker () {
		while(true) {
			light.enabled = !light.enabled;

			// The do-while always waits one frame, even when time is zero or negative.
			do {
				timer -= Time.deltaTime;
				yield return null;
			}
			while(timer > 0);
			
			// Any time past zero is dropped, so each state lasts time rounded up to whole frames.
			timer = time;
		}
	}
}
