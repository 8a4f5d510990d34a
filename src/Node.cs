/*
 * A search node of the A* open list: the triangle it stands for, the point it is reached at, the
 * node it came from, the path cost so far and the estimated total; nodes sort by the estimate,
 * lowest first.
 */
using System;
using UnityEngine;

public class Node : IComparable {

    public float cost;
    public float pathCost;
    public int triangle;
    public Vector2 point;
    public Node parent;

    public int CompareTo(object obj) {
        return cost.CompareTo(((Node)obj).cost);
    }
}
