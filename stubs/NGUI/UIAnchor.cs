// Stand-in for NGUI's UIAnchor: keeps its object at a side of the screen, or of a container widget, plus an
// offset relative to that rectangle's size; every frame while enabled.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Side side = Side.Center;
    public Vector2 relativeOffset = Vector2.zero;
    public GameObject container;

    void Update()
    {
        var f = SideFactor(side) + relativeOffset;
        var widget = container == null ? null : container.GetComponent<UIWidget>();
        if (widget != null)
        {
            Vector3 min, max;
            widget.WorldRect(out min, out max);
            var pos = transform.position;
            transform.position = new Vector3(min.x + (max.x - min.x) * f.x, min.y + (max.y - min.y) * f.y, pos.z);
        }
        else if (container != null)
        {
            // NGUI's own UIAnchor fits a UIPanel container to the panel's clipped area; here any
            // container without a UIWidget, a panel included, only gives its centre, and side and
            // relativeOffset are ignored.
            var c = container.transform.position;
            transform.position = new Vector3(c.x, c.y, transform.position.z);
        }
        else
        {
            var view = NGUIScreen.For(gameObject);
            float depth = view.WorldToScreen(transform.position).z;
            transform.position = view.ScreenToWorld(new Vector3(f.x * Screen.width, f.y * Screen.height, depth));
        }
    }

    static Vector2 SideFactor(Side s)
    {
        switch (s)
        {
            case Side.BottomLeft: return new Vector2(0f, 0f);
            case Side.Left: return new Vector2(0f, 0.5f);
            case Side.TopLeft: return new Vector2(0f, 1f);
            case Side.Top: return new Vector2(0.5f, 1f);
            case Side.TopRight: return new Vector2(1f, 1f);
            case Side.Right: return new Vector2(1f, 0.5f);
            case Side.BottomRight: return new Vector2(1f, 0f);
            case Side.Bottom: return new Vector2(0.5f, 0f);
            default: return new Vector2(0.5f, 0.5f);
        }
    }
}
