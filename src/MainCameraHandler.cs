/*
 * Base class for components that each supply a position offset to the main camera.
 */
using UnityEngine;

public abstract class MainCameraHandler : MonoBehaviour {
    public abstract Vector3 GetPosition();
}
