/*
 * Behaviour-tree nodes driven by coroutines. Each node's Behave is an enumerator run on the
 * CoBehaviorTree, and group nodes start their children through that same tree. IsInto decides
 * whether a node is entered. The group nodes always agree to be entered and differ only in how
 * they wait for their children.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class CoBehaivorNode<T>
{
    #region Public Methods

    public abstract bool IsInto(T t);

    public abstract IEnumerator Behave(T t, CoBehaviorTree tree);

    #endregion
}

public abstract class ActionNode<T>:CoBehaivorNode<T>
{
}

public class GroupNode<T>:CoBehaivorNode<T>
{
	protected CoBehaivorNode<T>[] coNodes;
	public GroupNode (params CoBehaivorNode<T>[] nodes)
	{
		coNodes = nodes;
	}

	#region implemented abstract members of CoBehaivorNode

	public override bool IsInto (T t)
	{
		return true;
	}

	/// <summary>
	/// Runs entered children one after another and waits for each child's coroutine to finish; a
	/// child that declines still costs one frame.
	/// </summary>
	public override IEnumerator Behave (T t, CoBehaviorTree tree)
	{		
		for (int i = 0; i < coNodes.Length; i++) {
			if (!coNodes [i].IsInto (t))
				yield return null;
			else
			yield return tree.StartCoroutine (coNodes [i].Behave (t, tree));
		}
	}
	#endregion
}

public class ParallelGroupNode<T>:CoBehaivorNode<T>
{
	protected CoBehaivorNode<T>[] coNodes;
	public ParallelGroupNode (params CoBehaivorNode<T>[] nodes)
	{
		coNodes = nodes;
	}

	#region implemented abstract members of CoBehaivorNode

	public override bool IsInto (T t)
	{
		return true;
	}

	/// <summary>
	/// Starts every entered child without waiting, then ends after five frames whether or not the
	/// children are done.
	/// </summary>
	public override IEnumerator Behave (T t, CoBehaviorTree tree)
	{
		for (int i = 0; i < coNodes.Length; i++) {
			if (!coNodes [i].IsInto (t))
				yield return null;
			else
				tree.StartCoroutine (coNodes [i].Behave (t, tree));
		}

		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
	}
	#endregion
}

public class LoopNode<T> : CoBehaivorNode<T>
{
	protected CoBehaivorNode<T> coNode;
	public LoopNode(CoBehaivorNode<T> node)
	{
		coNode = node;
	}

	#region implemented abstract members of CoBehaivorNode

	public override bool IsInto (T t)
	{
		return true;
	}

	/// <summary>
	/// Never completes. When the child declines, waiting one frame before asking again keeps the
	/// loop from blocking the main thread.
	/// </summary>
	public override IEnumerator Behave (T t, CoBehaviorTree tree)
	{		
		while (true) {
			if (!coNode.IsInto (t))
				yield return null;
			else
				yield return tree.StartCoroutine (coNode.Behave (t, tree));
		}
	}
	#endregion
}
