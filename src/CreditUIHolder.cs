/*
 * Sets up the credit screen: it finds the panel under UIRoot, makes the close button send a
 * history-back action, and subscribes to CreditStore, whose updates need no redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class CreditUIHolder : UFUIHolder<CreditUIHolder> {

	GameObject root;

	GameObject back;

	public override void Init() {

		GameObject UIRoot = GameObject.Find ("UIRoot");

		root = UIRoot.FindChild ("UI_credit");

		// root must be assigned first, since GetRoot returns it.
		back = GetRoot ().FindChild ("close_button");

		UIEventListener.Get (back).onClick = (GameObject _go) => {
			new UFAction("Action_HistroyBack").Dispatch();
		};

		CreditStore.Instance.AddChangeListener (OnUpdate);

	}

	IEnumerator OnUpdate(Dictionary<string,object> state) {

		yield return 0;
	}

	public override GameObject GetRoot() {
		return root;
	}
}
