/*
 * Wires the shop-upgrade panel's two buttons as high-priority navigation: go_shop opens the
 * UI_shop01 window, and close_button returns to UI_weapon01 rather than going back in history. It
 * also subscribes to UpgradeShopStore, though its updates redraw nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class UpgradeShopUIHolder : UFUIHolder<UpgradeShopUIHolder> {

	GameObject root;
	GameObject go_shop;
	GameObject close_button;

	public override void Init() {

		GameObject UIRoot = GameObject.Find ("UIRoot");

		root = UIRoot.FindChild ("UI_shopupgrade");


		go_shop = GetRoot ().FindChild ("go_shop");
		close_button = GetRoot ().FindChild ("close_button");

		UIEventListener.Get (go_shop).onClick = (GameObject _go) => {

			new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_shop01").PriorityHigh().Dispatch();
		};

		UIEventListener.Get (close_button).onClick = (GameObject _go) => {

			new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_weapon01").PriorityHigh().Dispatch();
		};

		UpgradeShopStore.Instance.AddChangeListener (OnUpdate);

	}

	IEnumerator OnUpdate(Dictionary<string,object> state) {


		yield return 0;
	}

	public override GameObject GetRoot() {
		return root;
	}
}
