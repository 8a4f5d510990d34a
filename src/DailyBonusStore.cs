/*
 * Tracks the consecutive-day login reward cycle. Day states live in GameContextModel.daily_days as
 * a comma list of seven integers: the code writes 1 for a day made available and 2 for one
 * received. daily_continuous holds the streak, and daily_prev_check_time holds the midnight of the
 * last counted day. check advances or resets the cycle, and Execute loads window data, marks
 * receipts and toggles the 3D box flag before emitting to DailyBonusHolder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DailyBonusStore : UFStore<DailyBonusStore>
{
  [Binding]
  List<DailyRewardInfoModel> dailyRewardInfos;
  [Binding]
  List<ItemInfoModel> itemInfos;
  [Binding]
  List<int> dailyState;
  [Binding]
  bool showBox;

  /// <summary>
  /// Uses the saved daily_test_now as the current time when it is set, otherwise the device clock.
  /// </summary>
  public static DateTime GetNow()
  {
    if(string.IsNullOrEmpty(GameContextModel.Instance.daily_test_now))
      return DateTime.Now;
    else
      return TimeHelper.ParseSaved(GameContextModel.Instance.daily_test_now);
  }

  public static DateTime GetToday()
  {
    var now = GetNow ();
    // Truncates to midnight so saved check times fall on day boundaries.
    var today = new DateTime (now.Year, now.Month, now.Day, 0, 0, 0);
    return today;
  }

  public static bool CanGet()
  {
    // A substring check on the whole list, true when any day is marked 1.
    return GameContextModel.Instance.daily_days.Contains ("1");
  }

  public void check()
  {
    if(string.IsNullOrEmpty(GameContextModel.Instance.daily_test_now))
      return;
    
    dailyState = StringHelper.GetSplitList (GameContextModel.Instance.daily_days, ",").Select (e => int.Parse (e)).ToList ();
    if (!string.IsNullOrEmpty (GameContextModel.Instance.daily_prev_check_time)) {
      var prev = TimeHelper.ParseSaved (GameContextModel.Instance.daily_prev_check_time);
      // prev is a saved midnight, so the truncated day count measures calendar days. With prev at
      // Monday 00:00, Tuesday 15:00 gives 1.6, truncated to 1, and the streak grows. Wednesday
      // 01:00 gives 2.04, truncated to 2, and the cycle resets. A count of 0 changes nothing.
      var span = GetNow () - prev;
      if ((int)span.TotalDays == 1) {
        GameContextModel.Instance.daily_continuous++;
        // After the seventh day the cycle restarts at day one with a streak of 1.
        if (GameContextModel.Instance.daily_continuous > 7) {
          GameContextModel.Instance.daily_prev_check_time = GetToday().ToSaved ();
          GameContextModel.Instance.daily_days = "1,0,0,0,0,0,0";
          GameContextModel.Instance.daily_continuous = 1;
        } else {
          // Marks the day at the streak's position; a streak of 3 sets index 2.
          dailyState [GameContextModel.Instance.daily_continuous - 1] = 1;
          GameContextModel.Instance.daily_prev_check_time = GetToday().ToSaved ();
          GameContextModel.Instance.daily_days = StringHelper.JoinList<int> (dailyState, ",");
        }
      }else if((int)span.TotalDays != 0){
        GameContextModel.Instance.daily_prev_check_time = GetToday().ToSaved ();
        GameContextModel.Instance.daily_days = "1,0,0,0,0,0,0";
        GameContextModel.Instance.daily_continuous = 1;
      }
    } else {
      var now = GetToday ();
      GameContextModel.Instance.daily_prev_check_time = now.ToSaved ();
      GameContextModel.Instance.daily_days = "1,0,0,0,0,0,0";
      GameContextModel.Instance.daily_continuous = 1;
    }

    // Sets the seven-day flag before the achievement check reads it.
    GameContextModel.Instance.st_continuously_7 = (GameContextModel.Instance.daily_continuous == 7) ? 1:0;
    GameContextModel.Instance.CheckAchievement ();
  }

  public override IEnumerator Execute(UFAction action)
  {
    switch (action.Type) {
    case "Action_StartGame":
      AndroidJavaManager.GetServerTime ();
      break;
    case "Action_HandleViewInside_UI_daliy01":
      showBox = true;
      dailyRewardInfos = StaticDataManager.Instance.DailyRewardInfo.Data;
      // Pairs each reward with its ItemInfo row by reward_id; First throws if a reward has no
      // matching row.
      itemInfos = dailyRewardInfos.Select (e => StaticDataManager.Instance.ItemInfo.Data.Where (x => x.ID == e.reward_id).First ()).ToList ();
      dailyState = StringHelper.GetSplitList (GameContextModel.Instance.daily_days, ",").Select (e => int.Parse (e)).ToList ();
      FlurryLogger.Instance.DailyBonus_Open (GameContextModel.Instance.daily_continuous);
      yield return EmitChange ();
      break;
    case "Action_ReceiveDaily":
      if (!action.Props.ContainsKey ("ReceiveDaily"))
        break;
      var daily = action.Props ["ReceiveDaily"] as DailyRewardInfoModel;
      // The reward must be an element of the list loaded on open, since its position picks the day
      // to mark as received.
      var index = dailyRewardInfos.IndexOf (daily);
      dailyState[index] = 2;
      GameContextModel.Instance.daily_days = StringHelper.JoinList<int> (dailyState, ",");
      yield return EmitChange ();
      break;
    case "Action_HideDaily3DBox":

      dailyRewardInfos = StaticDataManager.Instance.DailyRewardInfo.Data;
      itemInfos = dailyRewardInfos.Select (e => StaticDataManager.Instance.ItemInfo.Data.Where (x => x.ID == e.reward_id).First ()).ToList ();
      // Reloads the lists and re-emits with showBox false so the days render without the box.
      showBox = false;
      Debug.Log ("@@@@@@showBox:" + showBox);
      yield return EmitChange ();
      break;
    }
  }

  public override Dictionary<string, object> GetInitState ()
  {
    return new Dictionary<string, object> ();
  }
}
