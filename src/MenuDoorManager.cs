/*
 * Component with no behaviour; both handlers are empty.
 */
using UnityEngine;

public class MenuDoorManager : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
