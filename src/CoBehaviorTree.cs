/*
 * Runs a root node as a coroutine, and nodes start their children through this host.
 */
using UnityEngine;

public class CoBehaviorTree:MonoBehaviour
{

	void Awake()
	{
	}

	public void StartBehaviorTree<T>(CoBehaivorNode<T> rootNode,
		       T t)
	{
		StartCoroutine (rootNode.Behave (t, this));
	}

}
