/*
 * A search node of the A* open list; nodes sort by their path cost, lowest first.
 */
using System;

public class Node : IComparable {

    public float cost;

    public int CompareTo(object obj) {
        return cost.CompareTo(((Node)obj).cost);
    }
}
