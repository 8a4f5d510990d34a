// Stand-in for NGUI's NGUIMath: the math helpers the scripts call.
using System;
using UnityEngine;

public static class NGUIMath
{
    /// Moves from towards to like a damped spring of the given strength, independent of the frame rate.
    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        float t = 1f - (float)Math.Exp(-strength * Mathf.Min(deltaTime, 1f));
        return Vector3.Lerp(from, to, t);
    }
}
