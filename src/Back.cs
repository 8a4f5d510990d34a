/*
 * Handles the Escape key, which is also the Android back button, and sends UI actions based on the
 * loaded scene and the window UIRouter currently shows. Guards run first: an open small
 * full-screen view is closed, and the key is ignored while the game is ending, not started, or a
 * main-scene tutorial is unfinished. ServerTimeCallback turns Unix seconds into the daily-bonus
 * clock and reruns the daily check, and CloseAdInQuitGame leaves the exit dialog.
 */
using UnityEngine;
using System;

public class Back : MonoBehaviour
{
    void Update ()
    {
        if (Input.GetKeyDown (KeyCode.Escape)) {
            try {

                // Closing an open small full-screen view uses up the key press, so nothing else
                // reacts to it.
                if (AndroidJavaManager.IsFullScreenSmallShowing ()) {
                    AndroidJavaManager.CloseFullScreenSmall ();
                    return;
                }

                // AIContext.Instance may be absent outside gameplay, so each check tests it first.
                // Any of these states swallows the key: finished, robot or hero dead, not begun,
                // or not updating.
                if (AIContext.Instance && AIContext.Instance.FinishGame) {
                    return;
                }
                if (AIContext.Instance && AIContext.Instance.RobotDead) {
                    return;
                }
                if (AIContext.Instance && AIContext.Instance.HeroDead) {
                    return;
                }
                if (AIContext.Instance && !AIContext.Instance.BeginGame) {
                    return;
                }
                if (AIContext.Instance && !AIContext.Instance.BeginUpdate) {
                    return;
                }
                // In the main level, back is ignored until both the main and start-shop tutorials
                // are finished.
                if (GameLevel.Instance.gameLevelType == GameLevelType.Main &&
                    !GameContextModel.Instance.tut_main_is_finish) {
                    return;
                }
                if (GameLevel.Instance.gameLevelType == GameLevelType.Main &&
                    !GameContextModel.Instance.tut_start_shop_is_finish) {
                    return;
                }
                if (Application.loadedLevelName == "Main" ||
                    Application.loadedLevelName == "Main_Low") {
                    // In gameplay the key toggles between the shooting screen and the pause
                    // dialog. From the level-up or enjoy window it returns to the result window
                    // with isFlash false.
                    if (UIRouter.Instance.currentShow == "UI_shooting01") {
                        UFAction action = new UFAction ("Action_ShowDialogWithAnim");
                        action.AddProp ("currentShow", "UI_pause01").Dispatch ();
                    } else if (UIRouter.Instance.currentShow == "UI_pause01") {
                        UFAction action = new UFAction ("Action_ShowWindow");
                        action.AddProp ("currentShow", "UI_shooting01").Dispatch ();
                    } else if (UIRouter.Instance.currentShow == "UI_failandsuccess01") {
                        //完成游戏
                    } else if (UIRouter.Instance.currentShow == "UI_levelup01") {
                        UFAction action = new UFAction ("Action_ShowWindow");
                        action.AddProp ("currentShow", "UI_failandsuccess01").AddProp ("isFlash", false).PriorityHigh ().Dispatch (); //失败或者成功
                    } else if (UIRouter.Instance.currentShow == "UI_enjoy01") {
                        UFAction action = new UFAction ("Action_ShowWindow");
                        action.AddProp ("currentShow", "UI_failandsuccess01").AddProp ("isFlash", false).PriorityHigh ().Dispatch (); //失败或者成功
                    }
                } else if (Application.loadedLevelName == "Menu" ||
                    Application.loadedLevelName == "Menu_Low") {
                    // Ignored while the 3D menu is moving or no window is recorded as shown.
                    if (Menu3DManager.Moving) {
                        return;
                    }
                    if (string.IsNullOrEmpty (UIRouter.Instance.currentShow)) {
                        return;
                    }
                    //抽奖界面，运行中，不让退
                    if (UIRouter.Instance.currentShow == "UI_box01") {
                        return;
                    }
                    if (UIRouter.Instance.currentShow == "UI_skill01") {
                        //在这个引导没结束前，不能使用返回模拟键
                        if (!GameContextModel.Instance.tut_skill_is_finish) {
                            return;
                        }
                        UFAction backAction = new UFAction ("Action_HistroyBack");
                        backAction.Dispatch ();
                    } else if (UIRouter.Instance.currentShow == "UI_main01") {
                        // From the main menu it opens UI_exit1 when the small full-screen view is
                        // ready and UI_exit2 otherwise. Either exit dialog leads back to the main
                        // menu.
                        if (AndroidJavaManager.IsFullScreenSmallIsReady ()) {
                            UFAction actionConfirm = new UFAction ("Action_ShowDialogWithAnim");
                            actionConfirm.AddProp ("currentShow", "UI_exit1").Dispatch ();
                        } else {
                            UFAction actionConfirm = new UFAction ("Action_ShowDialogWithAnim");
                            actionConfirm.AddProp ("currentShow", "UI_exit2").Dispatch ();
                        }
                    } else if (UIRouter.Instance.currentShow == "UI_exit1") {
                        UFAction backAction = new UFAction ("Action_ShowWindow");
                        backAction.AddProp ("currentShow", "UI_main01").Dispatch ();
                    } else if (UIRouter.Instance.currentShow == "UI_exit2") {
                        UFAction backAction = new UFAction ("Action_ShowWindow");
                        backAction.AddProp ("currentShow", "UI_main01").Dispatch ();
                    } else if (UIRouter.Instance.currentShow == "UI_shop01") {
                        {
                            // Mission maps are refreshed before going back from the shop, and both
                            // actions are high priority.
                            UFAction flashMapsAction = new UFAction ("Action_FlashMissionMaps");
                            flashMapsAction.PriorityHigh ().Dispatch ();
                        }
                        UFAction backAction = new UFAction ("Action_HistroyBack");
                        backAction.PriorityHigh ().Dispatch ();
                    } else if (UIRouter.Instance.currentShow == "UI_limitedtimeoffer01") {
                        UFAction backAction = new UFAction ("Action_ShowWindow");
                        backAction.AddProp ("currentShow", "UI_main01").Dispatch ();
                    } else {
                        // Any other menu window steps back in the UI history, as does every other
                        // scene.
                        UFAction backAction = new UFAction ("Action_HistroyBack");
                        backAction.Dispatch ();
                    }
                } else {
                    UFAction backAction = new UFAction ("Action_HistroyBack");
                    backAction.Dispatch ();
                }
            } catch (Exception ex) {
                // Exceptions from the Java calls or UI lookups are caught and passed to _.Log, so
                // they do not escape Update.
                _.Log (ex);
            }
        }
    }

    public void CloseAdInQuitGame ()
    {
        // Does nothing unless one of the two exit dialogs is showing.
        if (UIRouter.Instance.currentShow == "UI_exit1" || UIRouter.Instance.currentShow == "UI_exit2") {
            UFAction backAction = new UFAction ("Action_ShowWindow");
            backAction.AddProp ("currentShow", "UI_main01").PriorityHigh ().Dispatch ();
        }
    }

    public void ServerTimeCallback(string servertime)
    {
        // long.Parse throws on non-integer text. A value of -1 leaves the saved clock and daily
        // check untouched.
        long serverUnixTime = long.Parse (servertime);
        Debug.Log ("1############### servertime:" + servertime);
        if (serverUnixTime == -1) {
            return;
        }
        // The format string holds only literal digits and separators, so it yields the epoch text
        // rather than the current time. Adding the server seconds gives the server moment with no
        // time-zone conversion; for example, 86400 gives 1970-01-02 00:00:00.
        GameContextModel.Instance.daily_test_now = DateTime.Parse (DateTime.Now.ToString ("1970-01-01 00:00:00")).AddSeconds (serverUnixTime).ToSaved ();
        Debug.Log ("2############### GameContextModel.Instance.daily_test_now:" + GameContextModel.Instance.daily_test_now);
        // The daily-bonus store is rechecked right after the new clock is stored.
        UFStore<DailyBonusStore>.Instance.check ();
        Debug.Log ("2############### GameContextModel.Instance.daily_prev_check_time:" + GameContextModel.Instance.daily_prev_check_time);
        Debug.Log ("3############### GameContextModel.Instance.daily_days:" + GameContextModel.Instance.daily_days);
    }

    public static long UnixTimeNow ()
    {
        // Gives whole seconds since the Unix epoch in UTC; the cast truncates, so 90.9 seconds
        // becomes 90.
        var timeSpan = (DateTime.UtcNow - new DateTime (1970, 1, 1, 0, 0, 0));
        return (long)timeSpan.TotalSeconds;
    }

    /// <summary>
    /// ContextMenu exposes this in the Inspector, feeding the local clock through the same path as
    /// a server reply.
    /// </summary>
    [ContextMenu("FakeServerTimeCallback")]
    public void FakeServerTimeCallback ()
    {
        long serverUnixTime = UnixTimeNow ();
        ServerTimeCallback (serverUnixTime + string.Empty);
    }
}
