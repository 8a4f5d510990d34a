/*
 * Priority queue kept as an ArrayList that is re-sorted after every Push and Remove. First
 * therefore returns the lowest-ordered Node by its own comparison, or null when empty.
 */
using System;
using System.Collections;

public class AStarPriorityQueue {

    ArrayList nodes = new ArrayList();
    public int Length { get { return nodes.Count; } }
    public bool Contains(object node) {
        return nodes.Contains(node);
    }

    public Node First() {
        if (nodes.Count > 0) {
            return (Node)nodes[0];
        }
        return null;
    }

    public void Push(Node node) {
        nodes.Add(node);
        nodes.Sort();
    }

    public void Remove(Node node) {
        nodes.Remove(node);
        nodes.Sort();
    }
}
