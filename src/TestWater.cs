using UnityEngine;

public class TestWater : MonoBehaviour
{
		public float t = 0.01F;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 offset = GetComponent<MeshRenderer>().material.mainTextureOffset;
		offset.y += t;
		GetComponent<MeshRenderer>().material.SetTextureOffset("_MainTex", offset);
	}
	

}
