/*
 * Once a second, and only while a crate is unlocking with a saved finish time, either dispatches
 * "Action_HandleShopCrateTime" when the shop screen is showing, or, on other screens, checks
 * whether the finish time has passed. When it has, the first crate flagged as unlocking among
 * three is reported through "Action_ShopTimeToOpen2".
 */
using System;
using System.Linq;

public class ShopCrateTimeClock : UnityEngine.MonoBehaviour {
    public static DateTime GetNow() {
        var now = DateTime.Now;
        return now;
    }

    System.Collections.IEnumerator Start() {
        for (; ;) {
            if (string.IsNullOrEmpty(GameContextModel.Instance.crate_finish_time) ||
                    !GameContextModel.Instance.crate_is_unlocking) {
            }
            else {
                if (UIRouter.Instance.currentShow == "UI_shop01") {
                    var action = new UFAction("Action_HandleShopCrateTime");
                    action.PriorityHigh().Dispatch();
                }
                else {
                    var crateFinishTime = string.IsNullOrEmpty(GameContextModel.Instance.crate_finish_time) ? DateTime.Now : TimeHelper.ParseSaved(GameContextModel.Instance.crate_finish_time);

                    var leftSecond = GetLeftTimeProgress(crateFinishTime);
                    if (leftSecond <= 0) {
                        // The flags are parsed with bool.Parse, so every entry must be "True" or
                        // "False", and at least three entries are needed for the loop below.
                        var cratesIsUnlocking = StringHelper.GetSplitList(GameContextModel.Instance.crates_is_unlocking, ",").Select(e => bool.Parse(e)).ToList();

                        // If no crate is flagged, index 0 is reported.
                        var index = 0;
                        for (int i = 0; i < 3; i++) {
                            if (cratesIsUnlocking[i]) {
                                index = i;
                                break;
                            }
                        }
                        var action = new UFAction("Action_ShopTimeToOpen2");
                        action.AddProp("ShopTimeToOpen_index", index).PriorityHigh().Dispatch();
                    }
                }
            }
            yield return new UnityEngine.WaitForSeconds(1);
        }
    }

    public static int GetLeftTimeProgress(DateTime finishTime) {
        var timeLeft = finishTime - GetNow();
        // The cast truncates toward zero, so a deadline 0.5 seconds away gives 0 and already
        // counts as reached.
        var leftSecond = (int)timeLeft.TotalSeconds;
        return leftSecond;
    }
}
