/*
 * Spins the child named path about its up axis by speed degrees every frame, so the rate follows
 * frame rate.
 */
using UnityEngine;

public class MenuFannerManager : MonoBehaviour {
	public GameObject Menu;
	GameObject go;
	public string path = "fan_01";
	public float speed = 10;
	void Start () {
		go = Menu.FindChild (path);
	}
	
	void Update () {
		go.transform.Rotate (Vector3.up * speed);
	}
}
