// Stand-in for NGUI's UIStretch: sizes its widget (or, without one, its scale) to a part of the screen, every frame while enabled.
using UnityEngine;

/// <summary>
/// Stretches against the whole screen as seen through the object's camera, recomputed every frame;
/// unlike NGUI's UIStretch, this stub has no container or border padding to stretch against
/// instead.
/// </summary>
public class UIStretch : MonoBehaviour
{
    public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio }

    public Style style = Style.None;
    public Vector2 relativeSize = Vector2.one;
    public Vector2 initialSize = Vector2.one;

    void Update()
    {
        if (style == Style.None) return;
        var view = NGUIScreen.For(gameObject);
        float depth = view.WorldToScreen(transform.position).z;
        var min = view.ScreenToWorld(new Vector3(0f, 0f, depth));
        var max = view.ScreenToWorld(new Vector3(Screen.width, Screen.height, depth));
        var widget = GetComponent<UIWidget>();
        var unit = widget != null ? transform.lossyScale : (transform.parent == null ? Vector3.one : transform.parent.lossyScale);
        float sw = Mathf.Abs(max.x - min.x) / (unit.x == 0f ? 1f : Mathf.Abs(unit.x));
        float sh = Mathf.Abs(max.y - min.y) / (unit.y == 0f ? 1f : Mathf.Abs(unit.y));
        Vector2 size = widget != null ? new Vector2(widget.width, widget.height) : new Vector2(transform.localScale.x, transform.localScale.y);
        switch (style)
        {
            case Style.Horizontal: size.x = relativeSize.x * sw; break;
            case Style.Vertical: size.y = relativeSize.y * sh; break;
            case Style.Both: size = new Vector2(relativeSize.x * sw, relativeSize.y * sh); break;
            case Style.BasedOnHeight: size = new Vector2(relativeSize.x * sh, relativeSize.y * sh); break;
            case Style.FillKeepingRatio:
            case Style.FitInternalKeepingRatio:
                float rx = sw / initialSize.x, ry = sh / initialSize.y;
                float r = style == Style.FillKeepingRatio ? Mathf.Max(rx, ry) : Mathf.Min(rx, ry);
                size = new Vector2(initialSize.x * r * relativeSize.x, initialSize.y * r * relativeSize.y);
                break;
        }
        if (widget != null)
        {
            widget.width = Mathf.RoundToInt(size.x);
            widget.height = Mathf.RoundToInt(size.y);
        }
        else transform.localScale = new Vector3(size.x, size.y, transform.localScale.z);
    }
}
