/*
 * Flickers a gun flash by moving it a little along local Z and rescaling it by a random factor in
 * [from, to] each frame, relative to the pose recorded in Start.
 */
using UnityEngine;

public class GunFireFlashEffect : MonoBehaviour
{

    Vector3 startLocalPosition;
    Vector3 startLocalScale;
    public float from = 0.5f;
    public float to = 1.5f;
	// Use this for initialization
	void Start () {
        startLocalPosition = transform.localPosition;
        startLocalScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
        // The Z jitter stays within ±0.01 of the starting local position.
        transform.SetLocalPositionZ(UnityEngine.Random.insideUnitSphere.z * 0.01f + startLocalPosition.z);
        transform.localScale = startLocalScale*UnityEngine.Random.Range(from,to);
    }
}
