/*
 * The mission map screen: the map pages are drawn by LoopMap, the chosen mission's details show
 * in panel01, and start01 loads the Main scene with that mission and the tap prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionUIHolder : UFUIHolder<MissionUIHolder>
{
	private GameObject root;
	private GameObject back;
	private GameObject panel01;
	public GameObject start_btn;

	[Binding]
	bool isFlashMissionMaps;
	[Binding]
	bool isShowDetail;

	public override void Init ()
	{
		root = GameObject.Find ("UIRoot").FindChild ("UI_mission01");
		back = GetRoot ().FindChild ("back_button");
		panel01 = GetRoot ().FindChild ("panel01");
		start_btn = panel01.FindChild ("start01");

		UIEventListener.Get (back).onClick = go => {
			new UFAction ("Action_ShowWindow")
				.AddProp ("currentShow", "UI_main01")
				.Dispatch ();
		};

		UIEventListener.Get (start_btn).onClick = go => {
			new UFAction ("Action_BeforeLoading").PriorityHigh ().Dispatch ();
			new UFAction ("Action_Loading")
				.AddProp ("showAfterLoading", "UI_shooting01")
				.AddProp ("sceneName", "Main")
				.AddProp ("useTap", true)
				.AddProp ("isInGame", true)
				.PriorityHigh ()
				.Dispatch ();
		};

		UFStore<MissionStore>.Instance.AddChangeListener (OnUpdate);
	}

	IEnumerator OnUpdate (Dictionary<string, object> state)
	{
		BindingUtils.Bind (state, this);
		if (isFlashMissionMaps && LoopMap.Instance) {
			LoopMap.Instance.OnUpdate (true);
		}
		if (isShowDetail) {
			panel01.Show ();
		} else {
			panel01.Hide ();
		}
		yield return 0;
	}

	public override GameObject GetRoot ()
	{
		return root;
	}
}
