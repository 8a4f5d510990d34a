/*
 * Builds the achievement list shown by AchievementHolder and records claims. Opening the window
 * and claiming both rebuild the list through update and emit a change whose [Binding] fields match
 * the holder's. Claimed ids are kept as a comma-joined string on GameContextModel. Progress is
 * read from the GameContextModel property named by each achievement's gc_key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AchievementStore : UFStore<AchievementStore>
{
  [Binding]
  List<AchievementModel> showlist = new List<AchievementModel> ();
  [Binding]
  List<string> completes;
  [Binding]
  Dictionary<string, System.Tuple<int, int, int>> groupState = new Dictionary<string, System.Tuple<int, int, int>> ();
  [Binding]
  bool isResetListView;

  public override IEnumerator Execute(UFAction action)
  {
    switch (action.Type) {
    case "Action_HandleViewInside_UI_achiev01":
      AndroidJavaManager.ShowFeatureView ();
      update ();
      yield return EmitChange ();
      // Cleared after the emit, so a reset requested by Action_ResetDailyList is applied once on
      // the next open, and later emits keep the scroll position.
      isResetListView = false;
      break;
    case "Action_ClaimAchievement":
      if (!action.Props.ContainsKey ("Achievement"))
        break;
      isResetListView = false;
      var ach = action.Props ["Achievement"] as AchievementModel;
      // Appends the claimed id to the persisted comma list before update runs, so the rebuilt list
      // moves that group on to its next achievement.
      completes = GameContextModel.Instance.list_ach_completes.Split (',').ToList ();
      completes.Add (ach.id);
      GameContextModel.Instance.list_ach_completes = string.Join (",", completes.ToArray ());
      update ();
      FlurryLogger.Instance.Achievement_Complete (
        GameContextModel.Instance.GetSetupDayCount (),
        ach.id);
      yield return EmitChange ();
      break;
    case "Action_ResetDailyList":
      // Only sets the flag; nothing is emitted until the window is next opened.
      isResetListView = true;
      break;
    }
    yield return 0;
  }

  /// <summary>
  /// Counts every achievement in every group whose progress meets its gc_value and whose id is not
  /// yet claimed, not just one per group.
  /// </summary>
  public int GetCanGet()
  {
    int count = 0;
    completes = StringHelper.GetSplitList (GameContextModel.Instance.list_ach_completes, ",");
    var groupids = StaticDataManager.Instance.Achievement.Data.Select (e => e.group_id)
      .Distinct ().ToList ();
    foreach(var groupid in groupids)
    {
      var ach_data = StaticDataManager.Instance.Achievement.Data.Where (e => e.group_id == groupid).ToList ();
      for (int i = 0; i < ach_data.Count; i++) {
        var value = GameContextModel.Instance.GetPropertyValueByName<int> (ach_data [i].gc_key);
        if (value >= ach_data [i].gc_value && !completes.Contains (ach_data [i].id)) {
          count++;
        }
      }
    }
    return count;
  }

  void update()
  {
    completes = GameContextModel.Instance.list_ach_completes.Split (',').ToList ();
    showlist.Clear ();
    groupState.Clear ();
    var claimable = new List<AchievementModel> ();
    var inProgress = new List<AchievementModel> ();
    var allClaimed = new List<AchievementModel> ();

    // Groups are visited in order of first appearance in the static data, and achievements within
    // a group in data order.
    var groupids = StaticDataManager.Instance.Achievement.Data.Select (e => e.group_id)
      .Distinct ().ToList ();
    foreach(var groupid in groupids)
    {
      var ach_data = StaticDataManager.Instance.Achievement.Data.Where (e => e.group_id == groupid).ToList ();
      // Picks one achievement per group: the first reached but unclaimed, else the first not yet
      // reached, else the last when all are reached and claimed. groupState holds (1-based
      // position, group size, current value). Example: thresholds 10, 50, 100, value 60, first
      // claimed: index 0 is claimed and not last, so index 1 is chosen as claimable with (2, 3,
      // 60).
      for (int i = 0; i < ach_data.Count; i++) {
        var value = GameContextModel.Instance.GetPropertyValueByName<int> (ach_data [i].gc_key);
        if (value >= ach_data [i].gc_value && !completes.Contains (ach_data [i].id)) {
          groupState [groupid] = new System.Tuple<int, int, int>(i + 1, ach_data.Count, value);
          claimable.Add (ach_data [i]);
          break;
        } else if (value < ach_data [i].gc_value) {
          groupState [groupid] = new System.Tuple<int, int, int>(i + 1, ach_data.Count, value);
          inProgress.Add (ach_data [i]);
          break;
        }else if(i == ach_data.Count-1)
        {
          groupState [groupid] = new System.Tuple<int, int, int>(i + 1, ach_data.Count, value);
          allClaimed.Add (ach_data [i]);
          break;
        }
      }
        
    }
      
    showlist.Clear ();
    // Claimable entries come first, then in-progress ones, then fully claimed groups.
    showlist.AddRange (claimable);
    showlist.AddRange (inProgress);
    showlist.AddRange (allClaimed);

  }

  public override Dictionary<string, object> GetInitState ()
  {
    return new Dictionary<string, object> ();
  }
}
