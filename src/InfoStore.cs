/*
 * Stores the info screen's message text and notifies listeners when the screen's action brings it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfoStore : UFStore<InfoStore> {

	[Binding]
	string txt;

	public override IEnumerator Execute(UFAction action) {
		
		switch (action.Type) {
			
		case "Action_HandleViewInside_UI_info":

			if(action.Props.ContainsKey("txt")){

				// A non-string prop becomes null through the as cast; without the key nothing is
				// emitted.
				txt = action.Props["txt"] as string;

				yield return EmitChange ();
			}
			
			break;
		}
	}

	public override Dictionary<string, object> GetInitState() {
		return new Dictionary<string, object> {
		};
	}
}
