/*
 * Side-to-side variant of the camera shake: the offset lies only along the X axis, scaled by the
 * curve at the remaining shake time and by shakeAmount.
 */
using UnityEngine;

public class CameraShakeEffetct2 : MainCameraHandler
{
    public float shake;

    public float shakeAmount = 0.7f;

    public float timeLength;

    public AnimationCurve acsa;

    public override Vector3 GetPosition()
    {
        if (shake > 0)
        {
            var pos = Vector3.right * acsa.Evaluate(shake) *shakeAmount;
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
