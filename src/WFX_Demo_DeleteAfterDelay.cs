/*
 * Destroys its game object once the delay, counted down each frame, drops below zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class WFX_Demo_DeleteAfterDelay : MonoBehaviour {
	public float delay = 1;

	void Update () {
		delay -= Time.deltaTime;
		
		if(delay < 0)
		{
			Destroy(gameObject);
		}
	}
}
