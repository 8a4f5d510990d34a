/*
 * Drives the pause screen under UIRoot/UI_pause01. Init looks up the buttons, task labels and
 * stars, then wires the back, resume and restart buttons to dispatch actions. Last, it registers
 * OnUpdate with PauseStore. OnUpdate binds the store's state into its own matching fields and
 * writes the mission label, the task texts and the star sprites. Init must run before any update,
 * because OnUpdate uses the objects that Init finds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class PauseUIHolder : UFUIHolder<PauseUIHolder>
{
    GameObject root;
    GameObject back;
    GameObject resume;
    GameObject restart;
    GameObject txtmissionname;
    GameObject txttaskvalue1;
    GameObject txttaskvalue2;
    GameObject txttaskvalue3;
    GameObject txttaskname1;
    GameObject txttaskname2;
    GameObject txttaskname3;
    GameObject star1;
    GameObject star2;
    GameObject star3;

    [Binding]
    TaskInfoModel task1;

    [Binding]
    TaskInfoModel task2;

    [Binding]
    TaskInfoModel task3;

    [Binding]
    int taskNum1;

    [Binding]
    int taskNum2;

    [Binding]
    int taskNum3;


    public override void Init()
    {
        var uiRoot = GameObject.Find("UIRoot");
        root = uiRoot.FindChild("UI_pause01");
        back = root.FindChild("back_button");
        resume = root.FindChild("resume_button");
        restart = root.FindChild("restart_button");
        txtmissionname = root.FindChild("txtmissionname");
        // GetRoot returns root, so these lookups depend on root having been assigned above.
        txttaskvalue1 = GetRoot().FindChild("task01").FindChild("txttaskvalue");
        txttaskvalue2 = GetRoot().FindChild("task02").FindChild("txttaskvalue");
        txttaskvalue3 = GetRoot().FindChild("task03").FindChild("txttaskvalue");
        txttaskname1 = GetRoot().FindChild("task01").FindChild("txttaskname");
        txttaskname2 = GetRoot().FindChild("task02").FindChild("txttaskname");
        txttaskname3 = GetRoot().FindChild("task03").FindChild("txttaskname");

        star1 = GetRoot().FindChild("task01").FindChild("star");
        star2 = GetRoot().FindChild("task02").FindChild("star");
        star3 = GetRoot().FindChild("task03").FindChild("star");

        // Back marks the game finished, then dispatches high-priority actions in this order:
        // refresh the mission maps, prepare loading, then load the Menu scene with UI_mission01
        // shown afterwards.
        UIEventListener.Get(back).onClick = delegate (GameObject go)
        {
            AIContext.Instance.FinishGame = true;
            new UFAction("Action_FlashMissionMaps").PriorityHigh().Dispatch();
            new UFAction("Action_BeforeLoading").PriorityHigh().Dispatch();
            new UFAction("Action_Loading").AddProp("showAfterLoading", "UI_mission01").AddProp("sceneName", "Menu")
                  .AddProp("useTap", false).AddProp("isInGame", false).PriorityHigh().Dispatch();
        };


        // Resume only switches the shown window back to the shooting UI, with no scene load.
        UIEventListener.Get(resume).onClick = delegate (GameObject go)
        {
            new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_shooting01").Dispatch();
        };


        // Restart reloads the Main scene with the shooting UI and skips the mission-map refresh
        // that back performs.
        UIEventListener.Get(restart).onClick = delegate (GameObject go)
        {
            AIContext.Instance.FinishGame = true;
            new UFAction("Action_BeforeLoading").PriorityHigh().Dispatch();
            new UFAction("Action_Loading").AddProp("showAfterLoading", "UI_shooting01").AddProp("sceneName", "Main")
                .AddProp("useTap", true).AddProp("isInGame", true).PriorityHigh().Dispatch();
        };



        // The listener is registered after every widget lookup, because OnUpdate writes to those
        // widgets.
        PauseStore.Instance.AddChangeListener(OnUpdate);
    }


    public IEnumerator OnUpdate(Dictionary<string, object> state)
    {

        BindingUtils.Bind(state, this);

        // Shows the 1-based position of the current mission ID in the mission data, so index 2
        // gives "DAY 3". An ID that is not found gives IndexOf -1, which shows "DAY 0".
        txtmissionname.UILabel().text = "DAY " + (StaticDataManager.Instance.MissionInfo.Data.Select(e => e.ID).ToList().IndexOf(GameContextModel.Instance.current_mission_ID) + 1);
        txttaskname1.UILabel().text = task1.description;
        txttaskname2.UILabel().text = task2.description;
        txttaskname3.UILabel().text = task3.description;
        // Shows the store's capped progress over the target, such as "5/5".
        txttaskvalue1.UILabel().text = taskNum1 + "/" + task1.num;
        txttaskvalue2.UILabel().text = taskNum2 + "/" + task2.num;
        txttaskvalue3.UILabel().text = taskNum3 + "/" + task3.num;

        // Each star uses star03 when the task's condition evaluates true through compile, and
        // star04 otherwise.
        star1.UISprite().spriteName = AIContext.Instance.compile(task1.condition) ? "star03" : "star04";
        star2.UISprite().spriteName = AIContext.Instance.compile(task2.condition) ? "star03" : "star04";
        star3.UISprite().spriteName = AIContext.Instance.compile(task3.condition) ? "star03" : "star04";

        yield return 0;
    }


    public override GameObject GetRoot()
    {
        return root;
    }
}
