/*
 * Shifts the TV's shared texture offset by a random step inside the unit circle each frame,
 * starting from zero. timeLeft is re-rolled between 8 and 10 seconds whenever it runs out.
 */
using UnityEngine;

public class MenuTVManager : MonoBehaviour {
	public float t = 0.01f;
	public GameObject TV;
	Material mat;
	float timeLeft;
	// Use this for initialization
	void Start () {
		mat = TV.GetCachedComponent<MeshRenderer> ().sharedMaterial;
		mat.SetTextureOffset ("_MainTex", Vector2.zero);
		timeLeft = Random.Range (8f, 10f);
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 offset = mat.GetTextureOffset ("_MainTex");
		offset += Random.insideUnitCircle;
		mat.SetTextureOffset ("_MainTex", offset);
		timeLeft -= Time.deltaTime;
		if (timeLeft < 0) {
			timeLeft = Random.Range (8f, 10f);
		}
	}
}
