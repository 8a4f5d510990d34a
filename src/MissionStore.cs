/*
 * The mission map's state: whether the map pages are to be drawn anew, and whether a mission's
 * details are shown.
 */
using System.Collections;
using System.Collections.Generic;

public class MissionStore : UFStore<MissionStore>
{
	[Binding]
	bool isFlashMissionMaps;
	[Binding]
	bool isShowDetail;

	public override IEnumerator Execute (UFAction action)
	{
		switch (action.Type) {
		case "Action_FlashMissionMaps":
			isFlashMissionMaps = true;
			break;
		case "Action_HandleViewInside_UI_mission01":
			isShowDetail = false;
			yield return EmitChange ();
			isFlashMissionMaps = false;
			break;
		case "Action_ShowMissionDetailInfo":
			isShowDetail = true;
			yield return EmitChange ();
			break;
		case "Action_HideMissionDetailInfo":
			isShowDetail = false;
			yield return EmitChange ();
			break;
		}
	}

	public override Dictionary<string, object> GetInitState ()
	{
		return BindingUtils.CreateBindingDict (this);
	}
}
