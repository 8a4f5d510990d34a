// Stand-in for NGUI's UIRoot: scales the UI so that its units are virtual pixels of the active height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    public int activeHeight
    {
        get
        {
            if (scalingStyle != Scaling.PixelPerfect) return manualHeight;
            return System.Math.Max(minimumHeight, System.Math.Min(maximumHeight, Screen.height));
        }
    }

    void Awake() { Rescale(); }

    void Update() { Rescale(); }

    void Rescale()
    {
        float s = 2f / activeHeight;
        transform.localScale = new Vector3(s, s, s);
    }
}
