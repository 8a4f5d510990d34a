/*
 * Displays the seven-day login reward window. Init finds UI_daliy01, its day01 to day07 slots and
 * the tip label, wires the close button back to the main window, and subscribes OnUpdate to
 * DailyBonusStore. Each change clears the IsShowingDailyBonus flag, binds the store state and
 * renders each day from the reward, item-info and state lists at the same index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyBonusHolder : UFUIHolder<DailyBonusHolder>
{
  private GameObject root;
  private GameObject back;
  private GameObject txttip;
  List<DailyItem> dailyItems = new List<DailyItem>();

  [Binding]
  List<DailyRewardInfoModel> dailyRewardInfos;
  [Binding]
  List<ItemInfoModel> itemInfos;
  [Binding]
  List<int> dailyState;
  [Binding]
  bool showBox;

  public DailyBonusHolder ()
  {
  }

  public override void Init(){
    root = GameObject.Find ("UIRoot").FindChild ("UI_daliy01");
    back = GetRoot().FindChild("close_button");
    txttip = GetRoot().FindChild("txttip");

    dailyItems.Clear ();
    dailyItems.Add (new DailyItem (GetRoot().FindChild ("day01")));
    dailyItems.Add (new DailyItem (GetRoot().FindChild ("day02")));
    dailyItems.Add (new DailyItem (GetRoot().FindChild ("day03")));
    dailyItems.Add (new DailyItem (GetRoot().FindChild ("day04")));
    dailyItems.Add (new DailyItem (GetRoot().FindChild ("day05")));
    dailyItems.Add (new DailyItem (GetRoot().FindChild ("day06")));
    dailyItems.Add (new DailyItem (GetRoot().FindChild ("day07")));

    UIEventListener.Get (back).onClick = delegate {
      new UFAction ("Action_ShowWindow").AddProp ("currentShow", "UI_main01").Dispatch ();
    };

    // The tip text is set once here and is not refreshed on updates.
    txttip.UILabel ().text = GameContextModel.txt_daily_tip;

    UFStore<DailyBonusStore>.Instance.AddChangeListener (OnUpdate);
  }

  IEnumerator OnUpdate(Dictionary<string,object> state)
  {
    GameContextModel.IsShowingDailyBonus = false;
    BindingUtils.Bind (state, this);
    // dailyRewardInfos sets the loop count, so itemInfos and dailyState must be at least as long,
    // and it must hold no more than the seven day slots.
    for (int i = 0; i < dailyRewardInfos.Count; i++)
      yield return UFDispatcher.RunCoroutine(dailyItems[i].Render (dailyRewardInfos [i], itemInfos[i], dailyState[i], showBox));
  }

  public override GameObject GetRoot ()
  {
    return root;
  }
}
