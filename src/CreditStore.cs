/*
 * Answers the credit screen's action by notifying its listeners, ignores every other action type,
 * and holds no state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CreditStore : UFStore<CreditStore> {

	public override IEnumerator Execute(UFAction action) {

		switch (action.Type) {

		case "Action_HandleViewInside_UI_credit":

			yield return EmitChange ();

			break;

		default:
			break;
		}

		yield return 0;
	}

	/// <summary>
	/// Starts from an empty state dictionary.
	/// </summary>
	public override Dictionary<string, object> GetInitState() {
		return new Dictionary<string, object> {
		};
	}
}
