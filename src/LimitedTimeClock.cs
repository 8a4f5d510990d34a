/*
 * Tracks a limited-time offer deadline and notifies the game about it once a second. The deadline
 * is set lazily to two days after the first query and saved in GameContextModel, so later queries
 * read the same value back. The component destroys itself once the offer is marked finished.
 * Otherwise it dispatches "Action_HandleLimitedTime" every second and sets the finished flag when
 * no time is left.
 */
using System;

public class LimitedTimeClock : UnityEngine.MonoBehaviour {
    public static DateTime GetNow() {
        var now = DateTime.Now;
        return now;
    }

    public static DateTime GetFinishTime() {
        if (string.IsNullOrEmpty(GameContextModel.Instance.limited_offer_finish_time)) {
            var finishTime = GetNow().AddDays(2);
            // Saving the deadline stops each later call from pushing it further out.
            GameContextModel.Instance.limited_offer_finish_time = finishTime.ToSaved();
            return finishTime;
        }
        else {
            return TimeHelper.ParseSaved(GameContextModel.Instance.limited_offer_finish_time);
        }
    }

    public static int GetLeftTime() {
        var timeLeft = GetFinishTime() - GetNow();
        // The cast truncates toward zero, so 1.9 seconds left gives 1, and the result goes
        // negative after the deadline.
        var leftSecond = (int)timeLeft.TotalSeconds;
        return leftSecond;
    }

    void Awake() {
        if (GameContextModel.Instance.limited_offer_is_finish) {
            DestroyImmediate(this.gameObject);
        }
    }

    System.Collections.IEnumerator Start() {
        // The first check waits five frames and then one second.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return new UnityEngine.WaitForSeconds(1);
        for (; ;) {
            if (GameContextModel.Instance.limited_offer_is_finish) {
                DestroyImmediate(this.gameObject);
            }
            else {
                if (GetLeftTime() <= 0) {
                    // The flag is set before dispatching, so the next iteration takes the destroy
                    // branch.
                    GameContextModel.Instance.limited_offer_is_finish = true;
                    var action = new UFAction("Action_HandleLimitedTime");
                    action.PriorityHigh().Dispatch();
                }
                else {
                    var action = new UFAction("Action_HandleLimitedTime");
                    action.PriorityHigh().Dispatch();
                }
            }
            yield return new UnityEngine.WaitForSeconds(1);
        }
    }
}
