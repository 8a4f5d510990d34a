/*
 * Shows the info popup: after binding InfoStore's state, it copies the message into the txtcontent
 * label, and the close button goes back in history at high priority.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class InfoUIHolder : UFUIHolder<InfoUIHolder> {

	GameObject root;
	GameObject txtcontent;
	GameObject close_button;

	[Binding]
	string txt;

	public override void Init() {

		GameObject UIRoot = GameObject.Find ("UIRoot");

		root = UIRoot.FindChild ("UI_info");


		close_button = GetRoot ().FindChild ("close_button");
		txtcontent = GetRoot ().FindChild ("txtcontent");

		UIEventListener.Get (close_button).onClick = (GameObject _go) => {

			new UFAction("Action_HistroyBack").PriorityHigh().Dispatch();
		};

		InfoStore.Instance.AddChangeListener (OnUpdate);

	}

	IEnumerator OnUpdate(Dictionary<string,object> state) {

		// Bind must run first so txt holds the store's latest message.
		BindingUtils.Bind (state, this);

		txtcontent.UILabel ().text = txt;

		yield return 0;
	}

	public override GameObject GetRoot() {
		return root;
	}
}
