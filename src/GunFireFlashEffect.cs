using UnityEngine;

public class GunFireFlashEffect : MonoBehaviour
{

    Vector3 v;
    Vector3 s;
    public float from = 0.5f;
    public float to = 1.5f;
	// Use this for initialization
	void Start () {
        v = transform.localPosition;
        s = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
        transform.SetLocalPositionZ(UnityEngine.Random.insideUnitSphere.z * 0.01f + v.z);
        transform.localScale = s*UnityEngine.Random.Range(from,to);
    }
}
