/*
 * Handles the skill reset dialog opening by showing the feature view and emitting a change, which
 * makes ResetSkillHolder redraw the price.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ResetSkillStore : UFStore<ResetSkillStore>
{
	public ResetSkillStore ()
	{
		
	}



	public override IEnumerator Execute (UFAction action)
	{
		switch (action.Type) {

		case "Action_HandleViewInside_UI_resetskill01":
			AndroidJavaManager.ShowFeatureView();
			yield return EmitChange ();
			break;

		}
		yield return 0;
	}



	public override Dictionary<string, object> GetInitState ()
	{
		return new Dictionary<string, object> ();
	}

}
