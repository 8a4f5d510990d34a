/*
 * Drives the 3D main menu. Each GoToPoint object becomes clickable, and a click that passes the
 * tutorial, bonus, offer and timing checks starts ToPoint. ToPoint glides the camera to that
 * entry's Point and then dispatches a UFAction that shows its screen. While the camera moves, the
 * colliders and MenuCameraManager dragging are off. OnUpdate, registered with UIRouter, turns them
 * back on and returns the camera to Main when only the main screen is on the stack.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

public class Menu3DManager : MonoBehaviour {
	public GameObject Menu;
	public List<GoToPoint> Maps;
	public GameObject CurrentCamera;
	public GameObject IntoSceneInitGo1;
	public GameObject IntoSceneInitGo2;
	public AnimationCurve IntoScenePosXCurve;
	public AnimationCurve IntoScenePosYCurve;
	public AnimationCurve IntoScenePosZCurve;
	/// <summary>
	/// True while a move coroutine runs; click handlers and Go ignore input meanwhile.
	/// </summary>
	bool IsMoving;
	public GoToPoint Main;

	Vector3 initPosition;
	Quaternion initRotation;

	[Binding]
	Stack<string> uiStack = new Stack<string> ();

	string token;
	/// <summary>
	/// Static flag readable without an instance; only ToPoint sets and clears it, IntoScene does
	/// not.
	/// </summary>
	public static bool Moving;

	/// <summary>
	/// Counts down from 1 second after load, and clicks are ignored while it stays above zero.
	/// </summary>
	public float t = 1;

	void Update() {
		if (t > 0) {
			t -= Time.deltaTime;
		}
	}

	void Start() {
		initPosition = CurrentCamera.transform.position;
		initRotation = CurrentCamera.transform.rotation;

		Maps.ForEach (e => {
			// NGUI clicks need a collider, and Close/OpenMenuCameraManager toggle it.
			if (!e.Go.GetCachedComponent<BoxCollider>()) {
				e.Go.AddComponent<BoxCollider>();
			}
			UIEventListener.Get(e.Go).onClick = (GameObject go) => {
				Debug.Log ("Unity#####fuck1");
				// Clicks are dropped when the offer is finished, when either tutorial is
				// unfinished, during the daily bonus, during a move, or within the first second.
				if (e.Intent.url == "UI_limitedtimeoffer01" && GameContextModel.Instance.limited_offer_is_finish) {
					return;
				}
				Debug.Log ("Unity#####fuck2");
				if (!GameContextModel.Instance.tut_main_is_finish 
					|| !GameContextModel.Instance.tut_start_shop_is_finish) {
					return;
				}
				Debug.Log ("Unity#####fuck3");
				if (GameContextModel.IsShowingDailyBonus) {
					return;
				}
			    Debug.Log ("Unity#####fuck4");
				if (IsMoving) {
					return;
				}
				Debug.Log ("Unity#####fuck5");
				if (t > 0) {
					return;
				}
				Debug.Log ("Unity#####fuck6");
			    // "MoreGame" opens the games list through AndroidJavaManager and leaves the camera
			    // where it is.
			    if (e.Intent.url != "MoreGame") {
					GameContextModel.DailyCanShow = true;
					IsMoving = true;
					CloseMenuCameraManager ();
					StartCoroutine_Auto (ToPoint (e));	
				} else {
					AndroidJavaManager.MoreGames();
					GameContextModel.Instance.is_moregame_clicked = true;
					IsMoving = false;
				}
			};

			if (e.titleGo) {
				// Pressing scales the title by 1.5 and tints it orange; releasing restores scale 1
				// and white.
				UIEventListener.Get (e.Go).onPress = (GameObject go, bool pressed) => {
					if (pressed) {
						e.titleGo.transform.localScale = Vector3.one * 1.5f;
						e.titleGo.GetComponentInChildren<MeshRenderer> ().material.SetColor("_Color", new Color (255/255.0f, 95/255.0f, 15/255.0f, 255/255.0f));
					} else {
						e.titleGo.transform.localScale = Vector3.one * 1f;
						e.titleGo.GetComponentInChildren<MeshRenderer> ().material.SetColor ("_Color", Color.white);
					}
				};	
			}
		});

		token = UIRouter.Instance.AddChangeListener (OnUpdate);
		SoundManager.Instance.PlayStartMenu ();
	}

	static Menu3DManager instance;
	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Moves to the first entry whose URL equals goName; with no match First throws, and the
	/// exception is only logged.
	/// </summary>
	public static void Go(string goName) {
		try {
			if (goName == "UI_limitedtimeoffer01" && GameContextModel.Instance.limited_offer_is_finish) {
				return;
			}
			if (instance.IsMoving) {
				return;
			}
			instance.IsMoving = true;
			instance.CloseMenuCameraManager ();
			instance.StartCoroutine_Auto (instance.ToPoint (instance.Maps.Where (e => e.Intent.url == goName).First ()));
		} catch (Exception e) {
			Debug.Log (e);
		}
	}

	/// <summary>
	/// Runs on each router change. Once BindingUtils fills uiStack, a stack holding only UI_main01
	/// means the menu is showing again.
	/// </summary>
	public IEnumerator OnUpdate(Dictionary<string, object> state)
	{
		BindingUtils.Bind (state, this);
		if (uiStack!=null && uiStack.Count == 1 && uiStack.Peek() == "UI_main01"){
			if (!GameContextModel.Instance.limited_offer_is_finish) {
				Maps.Where (e => e.Intent.url == "UI_limitedtimeoffer01").First ().titleGo.Show();
			}
			StartCoroutine_Auto (ToPoint(Main, false));
			OpenMenuCameraManager ();
		}
		else{
			CloseMenuCameraManager ();
		}
		yield return 0;
	}

	void OnDestroy() {
		UIRouter.Instance.RemoveChangeListener(token);
	}

	void CloseMenuCameraManager() {
		Maps.ForEach (e => e.Go.collider.enabled = false);
		gameObject.GetCachedComponent<MenuCameraManager> ().enabled = false;
	}

	void OpenMenuCameraManager() {
		Maps.ForEach (e => e.Go.collider.enabled = true);
		gameObject.GetCachedComponent<MenuCameraManager> ().enabled = true;
	}

	/// <summary>
	/// Takes 100 frames, since t steps by 0.01. Each axis follows its own curve while rotation
	/// slerps linearly.
	/// </summary>
	public IEnumerator IntoScene() {
		IsMoving = true;
		CloseMenuCameraManager ();
		CurrentCamera.transform.position = IntoSceneInitGo1.transform.position;
		CurrentCamera.transform.rotation = IntoSceneInitGo1.transform.rotation;

		float t = 0;
		while (true) {
			t += 0.01f;
			if (t > 1.0f) {
				break;
			}
			CurrentCamera.transform.SetPositionX (Mathf.Lerp (IntoSceneInitGo1.transform.position.x, IntoSceneInitGo2.transform.position.x, IntoScenePosXCurve.Evaluate (t)));
			CurrentCamera.transform.SetPositionY (Mathf.Lerp (IntoSceneInitGo1.transform.position.y, IntoSceneInitGo2.transform.position.y, IntoScenePosYCurve.Evaluate (t)));
			CurrentCamera.transform.SetPositionZ (Mathf.Lerp (IntoSceneInitGo1.transform.position.z, IntoSceneInitGo2.transform.position.z, IntoScenePosZCurve.Evaluate (t)));
			CurrentCamera.transform.rotation = Quaternion.Slerp (IntoSceneInitGo1.transform.rotation, IntoSceneInitGo2.transform.rotation, t);
			yield return null;
		}
		OpenMenuCameraManager ();
		IsMoving = false;
	}

	/// <summary>
	/// A step of 0.02 makes the glide 50 frames long, regardless of frame time. For UI_survive, the
	/// object first turns 5 degrees per frame until its Y angle reaches 90. With gotoUI false, the
	/// camera only moves.
	/// </summary>
	public IEnumerator ToPoint(GoToPoint gtp, bool gotoUI = true) {
		Moving = true;
		var startPosition = CurrentCamera.transform.position;
		var startRotation = CurrentCamera.transform.rotation;
		if (gtp.Intent.url == "UI_survive") {
			while (gtp.Go.transform.eulerAngles.y < 90) {
				gtp.Go.transform.eulerAngles = new Vector3(0, gtp.Go.transform.eulerAngles.y + 5, 0);
				yield return null;
			}
		}
		float t = 0;
		while (true) {
			t += 0.02f;
			if (t > 1.0f) {
				break;
			}
			CurrentCamera.transform.position = Vector3.Lerp(startPosition, gtp.Point.transform.position, t);
			CurrentCamera.transform.rotation = Quaternion.Slerp (startRotation, gtp.Point.transform.rotation, t);
			yield return null;
		}
		if (gtp.Intent != null && !string.IsNullOrEmpty (gtp.Intent.url)) {
			if (gotoUI) {
				// Some screens dispatch a preparing action before the shared Action_ShowWindow;
				// door_01 only records the more-games click.
				if (gtp.Intent.url == "UI_weapon01") {
					new UFAction ("Action_WeaponStateClear").PriorityHigh ().Dispatch();
					new UFAction ("Action_ShowWindow").AddProp("currentShow", gtp.Intent.url).PriorityHigh ().Dispatch ();
				} else if (gtp.Intent.url == "UI_mission01") {					
					new UFAction ("Action_FlashMissionMaps").PriorityHigh ().Dispatch ();
					new UFAction ("Action_ShowWindow").AddProp("currentShow", gtp.Intent.url).PriorityHigh ().Dispatch ();
				} else if (gtp.Intent.url == "UI_limitedtimeoffer01") {
					gtp.titleGo.Hide ();
					new UFAction ("Action_ShowWindow").AddProp ("currentShow", gtp.Intent.url).PriorityHigh ().Dispatch ();
				} else if (gtp.Go.name == "door_01") {
					GameContextModel.Instance.is_moregame_clicked = true;
				} else {
					new UFAction ("Action_ShowWindow").AddProp("currentShow", gtp.Intent.url).PriorityHigh().Dispatch ();
				}
			}
		}
		IsMoving = false;
		Moving = false;
		yield return null;
	}
}

/// <summary>
/// Inspector entry pairing a clickable object, optional title, camera target and screen intent.
/// </summary>
[Serializable]
public class GoToPoint {
	public GameObject Go;
	public GameObject titleGo;
	public GameObject Point;
	public UIIntent Intent;
}
