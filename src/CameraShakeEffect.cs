/*
 * Supplies the camera shake offset: while shake is above zero, GetPosition returns a random point
 * in a sphere scaled by the curve at the remaining time and by shakeAmount, and shake counts down.
 */
using System;
using UnityEngine;

public class CameraShakeEffect : MainCameraHandler
{
    public Transform camTransform;

    public float shake;

    public float shakeAmount = 0.7f;

    public AnimationCurve acsa;

    Vector3 originalPos;

    void Awake()
    {
        if (camTransform == null)
        {
            // Falls back to this object's own Transform when none is assigned.
            camTransform = gameObject.GetCachedComponent(typeof (Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    public override Vector3 GetPosition()
    {
        if (shake > 0)
        {
            // The curve is evaluated at the time left, so its right end shapes the start of the
            // shake.
            var pos = UnityEngine.Random.insideUnitSphere*acsa.Evaluate(shake)*shakeAmount;
            shake -= Time.deltaTime;
            return pos;

        }
        else
        {
            shake = 0f;
            return Vector3.zero;
        }
    }
}
