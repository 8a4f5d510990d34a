// Stand-in for NGUI's UIWidget: the base of everything drawn on a UI panel: colour, alpha, depth, size and pivot.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    Color mColor = Color.white;
    int mDepth;
    int mWidth = 100;
    int mHeight = 100;
    Pivot mPivot = Pivot.Center;

    public Color color { get { return mColor; } set { mColor = value; } }

    public float alpha { get { return mColor.a; } set { mColor.a = value; } }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }

    public int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }

    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

    /// Fits the object's BoxCollider to the widget's rectangle.
    public void ResizeCollider()
    {
        var box = GetComponent<BoxCollider>();
        if (box == null) return;
        Vector2 min, max;
        LocalRect(out min, out max);
        box.center = new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, box.center.z);
        box.size = new Vector3(max.x - min.x, max.y - min.y, box.size.z);
    }

    internal static Vector2 PivotFactor(Pivot p)
    {
        int i = (int)p;
        return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
    }

    internal void LocalRect(out Vector2 min, out Vector2 max)
    {
        var f = PivotFactor(mPivot);
        min = new Vector2(-f.x * mWidth, -f.y * mHeight);
        max = new Vector2(min.x + mWidth, min.y + mHeight);
    }

    /// The widget's rectangle in world space: the lower left and upper right corners.
    internal void WorldRect(out Vector3 min, out Vector3 max)
    {
        Vector2 a, b;
        LocalRect(out a, out b);
        min = transform.TransformPoint(a);
        max = transform.TransformPoint(b);
    }
}
