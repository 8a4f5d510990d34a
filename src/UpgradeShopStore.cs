/*
 * Answers the shop-upgrade screen's action by notifying listeners, ignores every other action
 * type, and keeps an empty state because the screen shows no data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class UpgradeShopStore : UFStore<UpgradeShopStore> {

	public override IEnumerator Execute(UFAction action) {

		switch (action.Type) {

		case "Action_HandleViewInside_UI_shopupgrade":
			
			yield return EmitChange ();

			break;

		default:
			break;
		}

		yield return 0;
	}

	public override Dictionary<string, object> GetInitState() {
		return new Dictionary<string, object> {
		};
	}
}
