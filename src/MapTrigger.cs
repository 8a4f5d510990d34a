/*
 * Latches IsTrigger to true on any collider entering; nothing here resets it.
 */
using UnityEngine;

public class MapTrigger : MonoBehaviour {
	public bool IsTrigger;

	void OnTriggerEnter(Collider other) {
		IsTrigger = true;
	}
}
