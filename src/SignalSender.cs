/*
 * Starts the SendWithDelay of every receiver as a coroutine on the given sender behaviour; when
 * onlyOnce is set, every call after the first does nothing.
 */
using UnityEngine;

[System.Serializable]
public class SignalSender
{
	public bool onlyOnce;
	public ReceiverItem[] receivers;
	bool hasFired;

	public void SendSignals(MonoBehaviour sender)
	{
		if (!hasFired || !onlyOnce) 
		{
			for (int i = 0; i < receivers.Length; i++) 
			{
				{
					sender.StartCoroutine(receivers[i].SendWithDelay(sender));
				}
			}
			hasFired = true;
		}
	}
}
