/*
 * Wires the first exit dialog's three buttons: yes quits the application, no returns to the
 * UI_main01 window, and moregames calls AndroidJavaManager.MoreGames before returning there too.
 * It subscribes to Exit1Store, but its update handler redraws nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class Exit1UIHolder : UFUIHolder<Exit1UIHolder> {

	GameObject root;

	GameObject yes;
	GameObject no;
	GameObject moregames;

	public override void Init() {

		GameObject UIRoot = GameObject.Find ("UIRoot");

		root = UIRoot.FindChild ("UI_exit1");

		yes = GetRoot ().FindChild ("yes");
		no = GetRoot ().FindChild ("no");
		moregames = GetRoot ().FindChild ("moregames");

		UIEventListener.Get (yes).onClick = (GameObject _go) => {
			// The Android side is notified before Application.Quit so the call goes out before the
			// application closes.
			AndroidJavaManager.CallOnQuit();
			Application.Quit();
		};

		UIEventListener.Get (no).onClick = (GameObject _go) => {

			new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_main01").PriorityHigh().Dispatch();
			
		};

		UIEventListener.Get (moregames).onClick = (GameObject _go) => {

			AndroidJavaManager.MoreGames();

			new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_main01").PriorityHigh().Dispatch();
			
		};


		Exit1Store.Instance.AddChangeListener (OnUpdate);

	}

	IEnumerator OnUpdate(Dictionary<string,object> state) {



		yield return 0;
	}

	public override GameObject GetRoot() {
		return root;
	}
}
