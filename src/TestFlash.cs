using UnityEngine;

public class TestFlash : MonoBehaviour
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnStartFiring()
	{
		this.gameObject.GetCachedComponent<MeshRenderer>().enabled = true;
	}
	
	void OnStopFiring()
	{
		this.gameObject.GetCachedComponent<MeshRenderer>().enabled = false;
	}
	
}
