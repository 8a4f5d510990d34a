/*
 * Drives the loading screen. Init finds its widgets and registers OnUpdate as a router listener,
 * so every router emit redraws the spinner, tap prompt and mission goal labels from the router
 * state. A tap on the loading area opens the screen named by showAfterLoading and starts the
 * scene. It works only after loading has finished with the tap prompt shown. The tap then disables
 * the area until EnableLoading turns its collider back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LoadingUIHolder : UFUIHolder<LoadingUIHolder> {
    /// <summary>
    /// The tap handler sets this to true, and from then on every tap returns early.
    /// </summary>
    public static bool IsTouch = false;
    private GameObject root;
    private GameObject txttaptostart;
    private GameObject loading;
    private GameObject txtmode;
    private GameObject txttarget;
    private GameObject loading_circle;
    /// <summary>
    /// These bound fields are filled from the router state on each OnUpdate.
    /// </summary>
    [Binding]
    private string showAfterLoading;
    [Binding]
    private bool isShowTips;
    [Binding]
    private bool isShowCurrentProgress;
    [Binding]
    private bool isShowTapToStart;
    [Binding]
    private string tips;
    [Binding]
    private string currentProgress;
    [Binding]
    private bool isInGame;
    [Binding]
    private bool useTap;

    public override void Init()
    {
        // Looks up the loading root and its widgets by fixed names, so UIRootLoading and these
        // children must exist in the scene.
        var parent = GameObject.Find("UIRootLoading");
        root = parent.FindChild("UI_loading01");
        txttaptostart = GetRoot().FindChild("txttaptostart");
        loading = GetRoot().FindChild("loading");
        txttarget = GetRoot().FindChild("txttarget");
        txtmode = GetRoot().FindChild("txtmode");
        loading_circle = GetRoot().FindChild("loading_circle");
        // The goal labels start invisible and appear only when OnUpdate shows the tap prompt.
        txttarget.UILabel().alpha = 0.0f;
        txtmode.UILabel().alpha = 0.0f;
        // Each guard below drops the tap: already tapped, still loading, scene not ready, tap mode
        // off, no target screen, or shooting screen already showing.
        UIEventListener.Get(loading).onClick = go => {
            Debug.Log("####@IsTouch1:" + IsTouch);
            if (IsTouch)
            {
                return;
            }
            if(GameContextModel.Instance.IsLoading)
            {
                return;
            }
            if(!ShootingStore.IsStartScene)
            {
                return;
            }
            if (!useTap)
            {
                return;
            }
            if (string.IsNullOrEmpty(showAfterLoading))
            {
                return;
            }
            if (UIRouter.Instance.currentShow == "UI_shooting01")
            {
                return;
            }
            Debug.Log("####@LoadingUIHolder:" + showAfterLoading);
            // Opens the target window, then starts the scene, both at high priority.
            new UFAction("Action_ShowWindow")
                .AddProp("currentShow", showAfterLoading)
                .PriorityHigh()
                .Dispatch();
            new UFAction("Action_StartScene").PriorityHigh().Dispatch();
            txttarget.UILabel().alpha = 0.0f;
            txtmode.UILabel().alpha = 0.0f;
            IsTouch = true;
            // Turning off the collider stops further clicks until EnableLoading runs.
            loading.collider.enabled = false;
            Debug.Log("####@IsTouch2:" + IsTouch);
        };
        UIRouter.Instance.AddChangeListener(OnUpdate);
    }

    /// <summary>
    /// Turns the tap collider back on when the instance and its loading object exist. IsTouch is
    /// left unchanged.
    /// </summary>
    public static void EnableLoading()
    {
        Debug.Log("####@EnableLoading");
        if (LoadingUIHolder.Instance != null && LoadingUIHolder.Instance.loading != null)
        {
            LoadingUIHolder.Instance.loading.collider.enabled = true;
        }
    }

    public IEnumerator OnUpdate(Dictionary<string, object> state){
        BindingUtils.Bind(state, this);
        // Mission goal text appears only for the shooting screen in the Main scenes, while the tap
        // prompt is up.
        if (showAfterLoading == "UI_shooting01" && ( Application.loadedLevelName == "Main" || Application.loadedLevelName == "Main_Low") && isShowTapToStart)
        {
            // Uses the mission whose ID matches the current one. A type not listed below keeps the
            // earlier label text but still makes the labels visible.
            var mission = StaticDataManager.Instance.MissionInfo.Data.Where(e => e.ID == GameContextModel.Instance.current_mission_ID).First();
            if (mission.type == "Offense")
            {
                txttarget.UILabel().text = GameContextModel.txt_offense;
                txtmode.UILabel().text = GameContextModel.txt_loading_offense;
            }
            else if (mission.type == "Collect")
            {
                txttarget.UILabel().text = string.Format(GameContextModel.txt_collect, "All");
                txtmode.UILabel().text = GameContextModel.txt_loading_collect;
            }
            else if (mission.type == "Defense")
            {
                txttarget.UILabel().text = GameContextModel.txt_defense;
                txtmode.UILabel().text = GameContextModel.txt_loading_defense;
            }
            else if (mission.type == "Boss")
            {
                txttarget.UILabel().text = GameContextModel.txt_boss;
                txtmode.UILabel().text = GameContextModel.txt_loading_boss;
            }
            txttarget.Show();
            txtmode.Show();
            txttarget.UILabel().alpha = 1.0f;
            txtmode.UILabel().alpha = 1.0f;
        }
        else
        {
            // In any other state, the tap area is turned back on and the goal labels are hidden.
            EnableLoading();
            txttarget.Hide();
            txtmode.Hide();
            txttarget.UILabel().alpha = 0.0f;
            txtmode.UILabel().alpha = 0.0f;
        }
        // The spinner and the tap prompt are always shown opposite each other.
        txttaptostart.SetActiveRecursively(isShowTapToStart);
        if (isShowTapToStart)
        {
            loading_circle.Hide();
        }
        else
        {
            loading_circle.Show();
        }
        yield return 0;
    }

    public override GameObject GetRoot(){
        return root;
    }
}
