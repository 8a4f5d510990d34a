// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's widget, or else of its panel, from `from` to `to`.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float a = from * (1f - factor) + to * factor;
        var widget = GetComponent<UIWidget>();
        if (widget != null) { widget.alpha = a; return; }
        var panel = GetComponent<UIPanel>();
        if (panel != null) panel.alpha = a;
    }
}
