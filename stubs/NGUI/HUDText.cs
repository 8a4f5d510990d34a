// Stand-in for HUD Text's HUDText (an NGUI add-on): floating texts such as damage numbers. Each entry is shown as a
// child UILabel that rises and fades; it lives for its stay duration plus a second of fading, then is removed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    public class Entry
    {
        public Color color;
        public float timeToLive;
        public UILabel label;
    }

    const float FadeTime = 1f;
    const float Rise = 40f;
    readonly List<Entry> mList = new List<Entry>();

    public void Add(object obj, Color c, float stayDuration) { Add(obj, c, stayDuration, false); }

    /// A number is shown rounded, with its sign when negative, and with "+" when positive only if showPlus is set;
    /// a zero number shows nothing.
    public void Add(object obj, Color c, float stayDuration, bool showPlus)
    {
        string text;
        if (obj is float || obj is double || obj is int || obj is long || obj is decimal || obj is short)
        {
            double v = Convert.ToDouble(obj);
            if (v == 0d) return;
            text = (v < 0d ? "-" : showPlus ? "+" : "") + Math.Round(Math.Abs(v));
        }
        else text = obj == null ? "" : obj.ToString();
        var go = new GameObject("HUD " + text);
        go.layer = gameObject.layer;
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        var label = go.AddComponent<UILabel>();
        label.text = text;
        label.color = c;
        mList.Add(new Entry { color = c, timeToLive = Mathf.Max(0f, stayDuration) + FadeTime, label = label });
    }

    void Update()
    {
        float dt = RealTime.deltaTime;
        foreach (var e in mList.ToArray())
        {
            e.timeToLive -= dt;
            if (e.timeToLive <= 0f) { Remove(e); continue; }
            if (e.timeToLive >= FadeTime || e.label == null) continue;
            float t = 1f - e.timeToLive / FadeTime;
            e.label.alpha = e.color.a * (1f - t);
            e.label.transform.localPosition = new Vector3(0f, Rise * t, 0f);
        }
    }

    void OnDisable()
    {
        foreach (var e in mList.ToArray()) Remove(e);
    }

    void Remove(Entry e)
    {
        mList.Remove(e);
        if (e.label != null) Destroy(e.label.gameObject);
    }
}
