// Stand-in for NGUI's UIDragDropItem: while enabled, dragging its object drags a copy of it under the UIDragDropRoot;
// OnDragBegin and OnDragFinish (which stock NGUI lacks) are called with the item's own object when the drag starts and ends.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    public delegate void DragDelegate(GameObject go);

    public DragDelegate OnDragBegin;
    public DragDelegate OnDragFinish;

    GameObject mCopy;

    void OnDragStart()
    {
        if (!enabled || mCopy != null) return;
        if (UIDragDropRoot.DragingItem != null) Destroy(UIDragDropRoot.DragingItem);
        mCopy = (GameObject)Instantiate(gameObject);
        var t = mCopy.transform;
        t.position = transform.position;
        t.rotation = transform.rotation;
        t.localScale = transform.lossyScale;
        t.parent = UIDragDropRoot.root != null ? UIDragDropRoot.root : transform.parent;
        mCopy.layer = gameObject.layer;
        UIDragDropRoot.DragingItem = mCopy;
        if (OnDragBegin != null) OnDragBegin(gameObject);
    }

    void OnDrag(Vector2 delta)
    {
        if (mCopy == null) return;
        var view = NGUIScreen.For(mCopy);
        var screen = view.WorldToScreen(mCopy.transform.position);
        mCopy.transform.position = view.ScreenToWorld(new Vector3(screen.x + delta.x, screen.y + delta.y, screen.z));
    }

    void OnDragEnd()
    {
        if (mCopy == null) return;
        var copy = mCopy;
        mCopy = null;
        copy.SetActive(false);
        if (OnDragFinish != null) OnDragFinish(gameObject);
    }
}
