/*
 * Zooms the camera in to a field of view of 25 after TimeLimit seconds without joystick touch. A
 * touch resets the countdown and eases it back out to 35.
 */
using UnityEngine;

public class CameraStretch : MonoBehaviour
{
    private Vector3 initPosition;
    public bool IsClose;
    private bool touched;
    public float TimeLimit = 5f;
    private float timeSum = 5f;

    void Start ()
    {
    }

    void OnJoystickTouch ()
    {
        timeSum = TimeLimit;
        IsClose = false;
        touched = true;
    }

    void OnJoystickUnTouch ()
    {
        timeSum = TimeLimit;
        touched = false;
    }

    private void _LateUpdate ()
    {
        if (timeSum > 0 && !IsClose && !touched) {
            timeSum -= Time.deltaTime;
        }

        if (timeSum <= 0 && !IsClose && !touched) {
            IsClose = true;
        }

        if (IsClose) {
            // Lerping from the current value by deltaTime * 5 each frame approaches the target
            // gradually rather than jumping to it.
            camera.fieldOfView = Mathf.Lerp (camera.fieldOfView, 25f, Time.deltaTime * 5f);
        } else {
            camera.fieldOfView = Mathf.Lerp (camera.fieldOfView, 35f, Time.deltaTime * 5f);
        }
    }
}
