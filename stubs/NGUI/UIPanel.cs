// Stand-in for NGUI's UIPanel: the group its widgets are drawn in, with its own alpha, depth and clipping offset.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    float mAlpha = 1f;
    int mDepth;
    Vector2 mClipOffset;

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
}
