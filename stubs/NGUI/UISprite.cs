// Stand-in for NGUI's UISprite: a widget showing a sprite of an atlas, optionally filled only in part.
using UnityEngine;

public class UISprite : UIWidget
{
    string mSpriteName = "";
    float mFillAmount = 1f;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
