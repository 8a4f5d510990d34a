/*
 * Builds the end-of-mission result state. When the result-screen action arrives, it pauses game
 * time and reads the win flag from GameContextModel. It then scores three tasks to get a star
 * count, and on a win it saves progress, stars, finished tasks and collected crates back into
 * GameContextModel's comma-separated strings. It also works out the bucks and experience reward.
 * Every field marked [Binding] is gathered by BindingUtils, both for the initial state and for
 * each EmitChange, so the UI holder sees the values set here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BalanceStore : UFStore<BalanceStore>
{
    /// <summary>
    /// Copied from og_result at the start of each run of the action; it chooses the sound, the
    /// progress-saving block and the reward formula.
    /// </summary>
    [Binding]
    private bool result;

    [Binding]
    private MissionInfoModel currentMission;

    [Binding]
    private MissionInfoModel nextMission;

    [Binding]
    private int bucks;

    [Binding]
    private int exp;

    [Binding]
    private bool isPackageFull;

    /// <summary>
    /// Taken from the action's "isFlash" prop, and true when the prop is absent; the level-up and
    /// rate windows dispatch false.
    /// </summary>
    [Binding]
    private bool isFlash;

    [Binding]
    private TaskInfoModel task1;

    [Binding]
    private TaskInfoModel task2;

    [Binding]
    private TaskInfoModel task3;

    /// <summary>
    /// Starts as the player's current progress on the task and is replaced by the task's target num
    /// once its condition holds.
    /// </summary>
    [Binding]
    private int taskNum1;

    [Binding]
    private int taskNum2;

    [Binding]
    private int taskNum3;

    /// <summary>
    /// How many crates this mission added, kept for display after og_box_list is cleared.
    /// </summary>
    [Binding]
    private int boxCount;

    public override Dictionary<string, object> GetInitState()
    {
        // The initial state is the reflected set of [Binding] fields, so any new bound field is
        // picked up without changing this method.
        return BindingUtils.CreateBindingDict(this);
    }

    public override IEnumerator Execute(UFAction action)
    {
        switch (action.Type)
        {
            // The whole case runs inside a coroutine and yields once, at the end, to publish the
            // state.
            case "Action_HandleViewInside_UI_failandsuccess01":
                {
                    AndroidJavaManager.ShowFeatureView();

                    // timeScale 0 freezes time-based gameplay while the result window is open.
                    Time.timeScale = 0.0f;
                    result = GameContextModel.Instance.og_result;

                    if (action.Props.ContainsKey("isFlash"))
                    {
                        isFlash = (bool)action.Props["isFlash"];
                    }
                    else
                    {
                        isFlash = true;
                    }

                    // Shows the full-screen call only on even play counts (for example PlayCount 4
                    // yes, 5 no), and never when isFlash is false.
                    if (isFlash && (GameContextModel.PlayCount%2 == 0))
                    {
                        AndroidJavaManager.ShowFullScreenSmall();
                    }
                    
                    #region Specific gun count

                    // Each block sets its og_only_ flag to 1 when that gun is the single one used
                    // among the seven used-flags; it never writes 0 here.
                    if (GameContextModel.Instance.og_handgun_used &&
                        !GameContextModel.Instance.og_shotgun_used &&
                        !GameContextModel.Instance.og_assualt_used &&
                        !GameContextModel.Instance.og_sniper_used &&
                        !GameContextModel.Instance.og_ray_used &&
                        !GameContextModel.Instance.og_gatling_used &&
                        !GameContextModel.Instance.og_lighter_used)
                    {
                        GameContextModel.Instance.og_only_handgun = 1;
                    }

                    if (!GameContextModel.Instance.og_handgun_used &&
                        GameContextModel.Instance.og_shotgun_used && 
                        !GameContextModel.Instance.og_assualt_used && 
                        !GameContextModel.Instance.og_sniper_used && 
                        !GameContextModel.Instance.og_ray_used &&
                        !GameContextModel.Instance.og_gatling_used &&
                        !GameContextModel.Instance.og_lighter_used)
                    {
                        GameContextModel.Instance.og_only_shotgun = 1;
                    }

                    if (!GameContextModel.Instance.og_handgun_used && 
                        !GameContextModel.Instance.og_shotgun_used && 
                        GameContextModel.Instance.og_assualt_used && 
                        !GameContextModel.Instance.og_sniper_used && 
                        !GameContextModel.Instance.og_ray_used &&
                        !GameContextModel.Instance.og_gatling_used &&
                        !GameContextModel.Instance.og_lighter_used)
                    {
                        GameContextModel.Instance.og_only_assualt = 1;
                    }
                    if (!GameContextModel.Instance.og_handgun_used && 
                        !GameContextModel.Instance.og_shotgun_used && 
                        !GameContextModel.Instance.og_assualt_used && 
                        GameContextModel.Instance.og_sniper_used && 
                        !GameContextModel.Instance.og_ray_used &&
                        !GameContextModel.Instance.og_gatling_used &&
                        !GameContextModel.Instance.og_lighter_used)
                    {
                        GameContextModel.Instance.og_only_sniper = 1;
                    }

                    #endregion

                    // First throws InvalidOperationException if no mission row matches
                    // current_mission_ID.
                    currentMission =
                        StaticDataManager.Instance.MissionInfo.Data.Where(
                            e => e.ID == GameContextModel.Instance.current_mission_ID).First();

                    var starNum = 0;
                    var tasks = new List<string>();

                    task1 = AIContext.Instance.Task1;
                    task2 = AIContext.Instance.Task2;
                    task3 = AIContext.Instance.Task3;

                    // Each task's var names a GameContextModel field whose value is its live
                    // progress; Convert.ToInt32 turns a null value into 0.
                    taskNum1 = Convert.ToInt32(GameContextModel.Instance.GetFieldValueByName<object>(task1.var));
                    taskNum2 = Convert.ToInt32(GameContextModel.Instance.GetFieldValueByName<object>(task2.var));
                    taskNum3 = Convert.ToInt32(GameContextModel.Instance.GetFieldValueByName<object>(task3.var));

                    // Each task whose condition evaluates true adds one star, shows its full
                    // target, and is recorded as "taskID@missionID" so that the same task in
                    // different missions stays distinct.
                    if (AIContext.Instance.compile(task1.condition))
                    {
                        taskNum1 = task1.num;
                        starNum++;
                        tasks.Add(task1.ID + "@" + currentMission.ID);
                    }
                    
                    if (AIContext.Instance.compile(task2.condition))
                    {
                        taskNum2 = task2.num;
                        starNum++;
                        tasks.Add(task2.ID + "@" + currentMission.ID);
                    }
                    
                    if (AIContext.Instance.compile(task3.condition))
                    {
                        taskNum3 = task3.num;
                        starNum++;
                        tasks.Add(task3.ID + "@" + currentMission.ID);
                    }

                    if (isFlash)
                    {
                        // The sound plays only when isFlash is set, so reopening the window from
                        // the level-up or rate screen is silent.
                        if (result)
                        {
                            SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_win);
                        }
                        else
                        {
                            SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_lose);
                        }

                    }
                    if (result)
                    {
                        // The mission's position in the static list; the stars string stores one
                        // entry per position.
                        var index = StaticDataManager.Instance.MissionInfo.Data.IndexOf(currentMission);
                        // The unlocked mission advances only when the newest mission is won
                        // outside the tutorial; for the last mission it keeps its own ID,
                        // otherwise it moves to the next row, for example index 3 unlocks the ID
                        // at index 4.
                        if (GameContextModel.Instance.current_mission_ID ==
                            GameContextModel.Instance.mission_new_mission && !AIContext.Instance.IsTut)
                        {
                            if (index == StaticDataManager.Instance.MissionInfo.Data.Count - 1)
                                GameContextModel.Instance.mission_new_mission =
                                    StaticDataManager.Instance.MissionInfo.Data[index].ID;
                            else if (index < StaticDataManager.Instance.MissionInfo.Data.Count)
                                GameContextModel.Instance.mission_new_mission =
                                    StaticDataManager.Instance.MissionInfo.Data[index + 1].ID;
                        }

                        // Every entry must parse as an int, or int.Parse throws FormatException.
                        var stars =
                            StringHelper.GetSplitList(GameContextModel.Instance.mission_stars, ",").Select(
                                e => int.Parse(e)).ToList();
                        var finish_tasks =
                            StringHelper.GetSplitList(GameContextModel.Instance.mission_finish_tasks, ",");

                        // Only the best result is kept: with stars "3,1" and index 1, a run with 2
                        // stars gives "3,2", and a run with 0 stars leaves it unchanged; an index
                        // past the end appends.
                        if (index >= stars.Count)
                        {
                            stars.Add(starNum);
                        }
                        else if (stars[index] < starNum)
                        {
                            stars[index] = starNum;
                        }

                        // Skips IDs already present so that replays do not duplicate finished
                        // tasks.
                        tasks.ForEach(e =>
                        {
                            if (!finish_tasks.Contains(e))
                            {
                                finish_tasks.Add(e);
                            }
                        });

                        // In the tutorial, stars and tasks are computed but not written back.
                        if (!AIContext.Instance.IsTut)
                        {
                            GameContextModel.Instance.mission_finish_tasks = StringHelper.JoinList(finish_tasks, ",");
                            GameContextModel.Instance.mission_stars = StringHelper.JoinList(stars, ",");
                            GameContextModel.Instance.mission_stars_count = stars.Sum();
                            GameContextModel.Instance.st_star_count = stars.Sum();
                        }
                        var nextindex = StaticDataManager.Instance.MissionInfo.Data.IndexOf(currentMission);

                        // Same rule as for the unlocked mission: the last mission points at
                        // itself.
                        if (nextindex == StaticDataManager.Instance.MissionInfo.Data.Count - 1)
                            nextMission = StaticDataManager.Instance.MissionInfo.Data[nextindex];
                        else if (nextindex < StaticDataManager.Instance.MissionInfo.Data.Count)
                            nextMission = StaticDataManager.Instance.MissionInfo.Data[nextindex + 1];

                        var ownguns = StringHelper.GetSplitList(GameContextModel.Instance.list_own_guns, ",");
                        var ogbox = StringHelper.GetSplitList(GameContextModel.Instance.og_box_list, ",");
                        // Crate IDs in ItemInfo order; crates_storage_count holds one count per
                        // crate at the same position.
                        var boxes =
                            StaticDataManager.Instance.ItemInfo.Data.Where(e => e.type == "crate").Select(e => e.ID)
                          .ToList();
                        var storageCounts =
                            StringHelper.GetSplitList(GameContextModel.Instance.crates_storage_count, ",").Select(
                                e => int.Parse(e)).ToList();

                        // Each collected crate adds one to its slot: with boxes [A,B], counts
                        // "1,0" and og_box_list "B,B", the result is "1,2".
                        for (int i = 0; i < ogbox.Count; i++)
                        {
                            var crateIndex = boxes.IndexOf(ogbox[i]);
                            storageCounts[crateIndex]++;
                        }
                        GameContextModel.Instance.crates_storage_count = StringHelper.JoinList(storageCounts, ",");
                        // The total is also stored in PlayerPrefs, and Save writes it to disk at
                        // once.
                        PlayerPrefs.SetInt("crate_storage_all_count", storageCounts.Sum());

                        Debug.Log("######crate_storage_all_count:" + PlayerPrefs.GetInt("crate_storage_all_count", -1));

                        PlayerPrefs.Save();
                        // Clearing the list after counting keeps these crates from being added
                        // again on a later win.
                        GameContextModel.Instance.og_box_list = String.Empty;
                        boxCount = ogbox.Count;

                        // The flag is set only for a Boss mission won with Hp exactly equal to
                        // HpLimit.
                        if (currentMission.type == "Boss" && AIContext.Instance.Hero.GetCachedComponentInChildren<BattleAgent>().BaseData.Hp == AIContext.Instance.Hero.GetCachedComponentInChildren<BattleAgent>().BaseData.HpLimit)
                        {
                            GameContextModel.Instance.st_75hp_killboss = 1;
                        }

                        // Runs after the star and crate stats above are updated, so it sees this
                        // mission's results.
                        GameContextModel.Instance.CheckAchievement();

                        if (AIContext.Instance.MissionID == "MissionInfo_03")
                        {
                            GameContextModel.IsFinishMission4 = true;
                        }

                    }

                    if (result)
                    {
                        bucks = AIContext.Instance.CurrentBucks;
                        exp = AIContext.Instance.CurrentXp;

                        // A repeat clear halves bucks, with the cast truncating (101 becomes 50);
                        // a first clear appends the ID and a comma to the completed list.
                        if (GameContextModel.Instance.list_mission_completed.Contains(currentMission.ID))
                        {
                            bucks = (int) (AIContext.Instance.CurrentBucks*0.5f);
                        }
                        else
                        {
                            GameContextModel.Instance.list_mission_completed += currentMission.ID + ",";
                        }
                        FlurryLogger.Instance.Bucks_Out(FlurryType.Mission_Completed.ToString(), bucks);

                        if (!AIContext.Instance.IsTut)
                        {
                            FlurryLogger.Instance.Level_Complete_First(AIContext.Instance.MissionID,
                                GameContextModel.Instance.GetSetupDayCount());
                        }
                    }
                    else
                    {
                        // A loss pays 20% of both, truncated: 47 bucks give 9.
                        bucks = (int)(AIContext.Instance.CurrentBucks * 0.2f);
                        exp = (int)(AIContext.Instance.CurrentXp * 0.2f);
                        FlurryLogger.Instance.Bucks_Out(FlurryType.Mission_Failed.ToString(), bucks);
                        FlurryLogger.Instance.Level_Failed(currentMission.ID, GameContextModel.Instance.GetSetupDayCount());
                    }
                    // Publishes every bound field to the listeners before the case ends.
                    yield return EmitChange();
                    break;
                }
        }
    }
}
