using UnityEngine;

public class MuzzleFlashEffect : MonoBehaviour
{

	// Use this for initialization
	void Start () {
        gameObject.GetCachedComponent<MeshRenderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
        transform.localScale =Vector3.one*Random.Range(0.5f,1.5f);
    }

    void OnStartFiring()
    {
        gameObject.GetCachedComponent<MeshRenderer>().enabled = true;
    }

    void OnStopFiring()
    {
        gameObject.GetCachedComponent<MeshRenderer>().enabled = false;
    }

}
