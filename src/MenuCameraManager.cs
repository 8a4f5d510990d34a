/*
 * Tilts the menu camera with one-finger drags. The viewport-space drag offset, scaled by speed and
 * range, is added to the angles captured at touch start. Yaw is clamped within 5 degrees either
 * side of its Start value, and pitch between 10 below and its Start value.
 */
using UnityEngine;

public class MenuCameraManager : MonoBehaviour {
	public GameObject _Camera;
	public float speed = 2;
	private Vector2 dragOrigin2;
	private Vector3 dragOrigin3;
	private float range = 7;
	Vector3 initE;
	Vector2 YRange;
	Vector2 XRange;
	// Use this for initialization
	void Start () {
		initE = _Camera.transform.eulerAngles;
		// These bounds come from the Start angles; later touches reset initE but not the bounds.
		YRange = new Vector2 (initE.y - 5, initE.y + 5);
		XRange = new Vector2 (initE.x - 10, initE.x);
		Input.multiTouchEnabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 drag = Vector3.zero;
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Began) {
				initE = _Camera.transform.eulerAngles;
				initE.x = Mathf.DeltaAngle (0, initE.x);
				initE.y = Mathf.DeltaAngle (0, initE.y);
				dragOrigin2 = touch.position;
			} else if (touch.phase == TouchPhase.Moved) {
				// For example, a drag of half the screen width gives drag.x 0.5; times speed 2 and
				// range 7 that is 7 degrees, clamped to 5.
				drag = _Camera.camera.ScreenToViewportPoint ((Vector3)(touch.position - dragOrigin2));
				drag *= speed;
				_Camera.transform.eulerAngles = new Vector3 (
					Mathf.Clamp(initE.x + drag.y * range, XRange.x, XRange.y), 
					Mathf.Clamp(initE.y - drag.x * range, YRange.x, YRange.y), 
					initE.z);
			} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {

			}
		}
	}
}
