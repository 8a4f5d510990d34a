/*
 * One receiver of a SignalSender: after its delay the named message goes to the receiver object.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ReceiverItem
{
	public GameObject receiver;
	public string action = "OnSignal";
	public float delay;

	public IEnumerator SendWithDelay (MonoBehaviour sender)
	{
		yield return new WaitForSeconds (delay);
		if (receiver) {
			receiver.SendMessage (action);
		} else {
			Debug.LogWarning ("No receiver for signal " + action + " of " + sender.name);
		}
	}
}
