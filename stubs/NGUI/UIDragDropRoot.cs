// Stand-in for NGUI's UIDragDropRoot: the object dragged copies are held under while dragged, and (which stock
// NGUI lacks) DragingItem, the copy dragged last; it stays, hidden, where it was dropped until the next drag begins.
using UnityEngine;

public class UIDragDropRoot : MonoBehaviour
{
    public static Transform root;
    public static GameObject DragingItem;

    void OnEnable() { root = transform; }

    void OnDisable() { if (root == transform) root = null; }
}
