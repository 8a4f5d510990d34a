using UnityEngine;

public class TestHUD : MonoBehaviour
{
	public HUDText hudText;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	

}
