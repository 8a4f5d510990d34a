/*
 * Each click toggles the window's world Y between 88 and 120, and the first click gives 88.
 */
using UnityEngine;

public class MenuWindowManager : MonoBehaviour {
	public GameObject windowGo;
	bool isDown = true;
	void Start() {
		if (windowGo) {
			UIEventListener.Get (windowGo).onClick = (GameObject go) => {
				if (isDown) {
					go.transform.SetPositionY (88);
				} else {
					go.transform.SetPositionY (120);
				}
				isDown = !isDown;
			};
		}
	}

	void Update() {
	
	}
}
