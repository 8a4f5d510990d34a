/*
 * Base of the enemy brains: Run starts one behaviour as a coroutine of this object, and yielding
 * what it returns waits for that behaviour to end.
 */
using System.Collections;
using UnityEngine;

public class SimpleCoBehaviorTree : MonoBehaviour
{
	public Coroutine Run (IEnumerator behaviour)
	{
		return StartCoroutine (behaviour);
	}
}
