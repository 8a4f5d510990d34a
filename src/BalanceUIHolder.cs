/*
 * Drives the end-of-mission result screen. Init looks up the screen's child objects under UIRoot,
 * wires each button to a loading action, and registers BalanceOnUpdate as a change listener on the
 * BalanceStore. Each store change binds the [Binding] fields from the state dictionary and sets
 * button visibility from result. When isFlash is set, it runs a frame-by-frame sequence: title
 * bars, mission title, panel slide, stars for met tasks, experience bar fill, cash and bag
 * counters through handle_cash and handle_bag, then the buttons slide in and dialogs open. Within
 * this class, experience and bucks are only credited to GameContextModel inside that isFlash
 * sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BalanceUIHolder : UFUIHolder<BalanceUIHolder>
{
    private GameObject root;
    private GameObject back;
    private GameObject retry;
    private GameObject restart;
    private GameObject upgrade;
    private GameObject ok;
    private GameObject missiontitlebg01;
    private GameObject missiontitlebg02;
    private GameObject txttitle;
    private GameObject missiontitle;
    private GameObject goshop;

    private GameObject common;
    /// <summary>
    /// Assigned in Init like the private lookups; the last step of the isFlash sequence slides this
    /// object's anchor up into view.
    /// </summary>
    public GameObject buttons;

    private GameObject star01;
    private GameObject star02;
    private GameObject star03;
    private GameObject txttaskname01;
    private GameObject txttaskname02;
    private GameObject txttaskname03;

    private GameObject bag;
    private GameObject cash;
    private GameObject txtcashvalue;
    private GameObject txtbagvalue;

    private GameObject exp01;
    private GameObject txtexpvalue;

    private GameObject bagmask;
    private GameObject cashmask;
    private GameObject titlemask;

    private GameObject Halo01;
    private GameObject Halo02;
    private GameObject Halo03;

    private GameObject flash;

    private GameObject missionlight01;
    private GameObject missionlight02;

    /// <summary>
    /// These fields are filled by BindingUtils.Bind from the store state at the start of every
    /// BalanceOnUpdate. The click handlers read currentMission and nextMission when clicked, so
    /// they use whatever the latest update bound.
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
    private bool isFlash;
    [Binding]
    private TaskInfoModel task1;
    [Binding]
    private TaskInfoModel task2;
    [Binding]
    private TaskInfoModel task3;
    [Binding]
    private int taskNum1;
    [Binding]
    private int taskNum2;
    [Binding]
    private int taskNum3;
    [Binding]
    private int boxCount;
    [Binding]
    private bool isPackageFull;

    public override void Init()
    {
        // root has to be assigned first, because every GetRoot() call below just returns this
        // field.
        root = GameObject.Find("UIRoot").FindChild("UI_failandsuccess01");
        back = GetRoot().FindChild("back");
        retry = GetRoot().FindChild("retry");
        restart = GetRoot().FindChild("restart");
        ok = GetRoot().FindChild("ok_button");

        common = GetRoot().FindChild("common");
        upgrade = GetRoot().FindChild("upgrade");
        missiontitlebg01 = GetRoot().FindChild("missiontitlebg01");
        missiontitlebg02 = GetRoot().FindChild("missiontitlebg02");
        txttitle = GetRoot().FindChild("txttitle");
        missiontitle = GetRoot().FindChild("missiontitle");
        star01 = GetRoot().FindChild("star01");
        star02 = GetRoot().FindChild("star02");
        star03 = GetRoot().FindChild("star03");
        txttaskname01 = GetRoot().FindChild("txttaskname01");
        txttaskname02 = GetRoot().FindChild("txttaskname02");
        txttaskname03 = GetRoot().FindChild("txttaskname03");
        buttons = GetRoot().FindChild("buttons");

        bag = GetRoot().FindChild("bag");
        cash = GetRoot().FindChild("cash");
        txtcashvalue = GetRoot().FindChild("txtcashvalue");
        txtbagvalue = GetRoot().FindChild("txtbagvalue");

        txtexpvalue = GetRoot().FindChild("txtexpvalue");
        exp01 = GetRoot().FindChild("exp01");

        bagmask = GetRoot().FindChild("bagmask");
        cashmask = GetRoot().FindChild("cashmask");
        titlemask = GetRoot().FindChild("titlemask");

        Halo01 = GetRoot().FindChild("Halo01");
        Halo02 = GetRoot().FindChild("Halo02");
        Halo03 = GetRoot().FindChild("Halo03");

        flash = GetRoot().FindChild("flash");
        goshop = GetRoot().FindChild("goshop");

        missionlight01 = GetRoot().FindChild("missionlight01");
        missionlight02 = GetRoot().FindChild("missionlight02");

        // Starts hidden; BalanceOnUpdate only shows it while the title bars stretch open.
        titlemask.Hide();

        // Back returns to the Menu scene and opens the mission screen, dispatching
        // Action_FlashMissionMaps before the loading actions.
        UIEventListener.Get(back).onClick = delegate(GameObject go)
        {
            new UFAction("Action_FlashMissionMaps").PriorityHigh().Dispatch();
            new UFAction("Action_BeforeLoading").PriorityHigh().Dispatch();
            new UFAction("Action_Loading").AddProp("showAfterLoading", "UI_mission01").AddProp("sceneName", "Menu").AddProp("useTap", false).AddProp("isInGame", false).PriorityHigh().Dispatch();
        };

        UIEventListener.Get(goshop).onClick = delegate(GameObject go)
        {
            new UFAction("Action_BeforeLoading").PriorityHigh().Dispatch();
            new UFAction("Action_Loading").AddProp("showAfterLoading", "UI_shop01").AddProp("sceneName", "Menu").AddProp("useTap", false).AddProp("isInGame", false).PriorityHigh().Dispatch();
        };

        UIEventListener.Get(upgrade).onClick = delegate(GameObject go)
        {
            new UFAction("Action_BeforeLoading").PriorityHigh().Dispatch();
            new UFAction("Action_Loading").AddProp("showAfterLoading", "UI_weapon01").AddProp("sceneName", "Menu").AddProp("useTap", false).AddProp("isInGame", false).PriorityHigh().Dispatch();
        };

        // Restart and retry do the same thing: they store currentMission's ID as the mission to
        // play, then load the Main scene in game mode.
        UIEventListener.Get(restart).onClick = delegate(GameObject go)
        {
            GameContextModel.Instance.current_mission_ID = currentMission.ID;
            new UFAction("Action_BeforeLoading").PriorityHigh().Dispatch();
            new UFAction("Action_Loading").AddProp("showAfterLoading", "UI_shooting01").AddProp("sceneName", "Main").AddProp("useTap", true).AddProp("isInGame", true).PriorityHigh().Dispatch();
        };

        UIEventListener.Get(retry).onClick = delegate(GameObject go)
        {
            GameContextModel.Instance.current_mission_ID = currentMission.ID;
            new UFAction("Action_BeforeLoading").PriorityHigh().Dispatch();
            new UFAction("Action_Loading").AddProp("showAfterLoading", "UI_shooting01").AddProp("sceneName", "Main").AddProp("useTap", true).AddProp("isInGame", true).PriorityHigh().Dispatch();
        };

        // If currentMission is the last entry in the static mission list, OK goes back to the
        // mission map; otherwise it starts nextMission. If currentMission is absent, IndexOf gives
        // -1, which matches Count - 1 only for an empty list, so the else branch runs.
        UIEventListener.Get(ok).onClick = delegate(GameObject go)
        {
            if (StaticDataManager.Instance.MissionInfo.Data.IndexOf(currentMission) == StaticDataManager.Instance.MissionInfo.Data.Count - 1)
            {
                new UFAction("Action_FlashMissionMaps").PriorityHigh().Dispatch();
                new UFAction("Action_BeforeLoading").PriorityHigh().Dispatch();
                new UFAction("Action_Loading").AddProp("showAfterLoading", "UI_mission01").AddProp("sceneName", "Menu").AddProp("useTap", false).AddProp("isInGame", false).PriorityHigh().Dispatch();
            }
            else
            {
                GameContextModel.Instance.current_mission_ID = nextMission.ID;
                new UFAction("Action_BeforeLoading").PriorityHigh().Dispatch();
                new UFAction("Action_Loading").AddProp("showAfterLoading", "UI_shooting01").AddProp("sceneName", "Main").AddProp("useTap", true).AddProp("isInGame", true).PriorityHigh().Dispatch();
            }
        };

        // Registered last, so all lookups and handlers exist before any store update can arrive.
        UFStore<BalanceStore>.Instance.AddChangeListener(BalanceOnUpdate);
    }

    public IEnumerator BalanceOnUpdate(Dictionary<string, object> state)
    {
        // Binding must come first; every branch below reads the freshly bound fields.
        BindingUtils.Bind(state, this);

        // Success shows back, ok and restart; failure shows back, upgrade and retry. The mission
        // lights are only lit on success.
        if (result)
        {
            back.Show();
            ok.Show();
            restart.Show();
            retry.Hide();
            upgrade.Hide();
            missionlight01.Show();
            missionlight02.Show();
        }
        else
        {
            back.Show();
            ok.Hide();
            restart.Hide();
            upgrade.Show();
            retry.Show();
            missionlight01.Hide();
            missionlight02.Hide();
        }

        // At the low run level, upgrade stays hidden even after a failure.
        if (AIContext.Instance.runLevel == RunLevel.Low)
        {
            upgrade.Hide();
        }

        if (isFlash)
        {
            txttitle.Hide();
            bag.Hide();
            cash.Hide();
            bagmask.Hide();
            cashmask.Hide();
            goshop.Hide();

            // The title bars are collapsed to zero size so the first loop can grow them from
            // nothing.
            missiontitlebg01.GetCachedComponent<UIStretch>().relativeSize = new Vector2(0f, 0f);
            missiontitlebg02.GetCachedComponent<UIStretch>().relativeSize = new Vector2(0f, 0f);

            missiontitlebg01.Hide();
            missiontitlebg02.Hide();

            float t = 0f;

            titlemask.Show();
            flash.Hide();

            txtexpvalue.UILabel().text = string.Empty;

            // current_rate is read before AddExp runs further down, so it is the bar's starting
            // fill. The flash anchor's x is set to the same fraction so the flash sits at the edge
            // of the fill.
            float current_rate = GameContextModel.Instance.GetExpRate();
            exp01.UISprite().fillAmount = current_rate;
            flash.GetCachedComponent<UIAnchor>().relativeOffset.x = current_rate;

            txttaskname01.UILabel().text = task1.description;
            txttaskname02.UILabel().text = task2.description;
            txttaskname03.UILabel().text = task3.description;

            if (result)
            {
                txttitle.UILabel().text = "MISSION COMPLETE";
                txttitle.UILabel().color = Color.yellow;
                missiontitlebg01.UISprite().color = Color.yellow;
                missiontitlebg02.UISprite().color = Color.yellow;
            }
            else
            {
                txttitle.UILabel().text = "MISSION FAILED";
                txttitle.UILabel().color = Color.red;

                missiontitlebg01.UISprite().color = Color.red;
                missiontitlebg02.UISprite().color = Color.red;

                retry.Show();
                restart.Hide();
                ok.Hide();
                back.Show();
            }

            // t is increased before use, so the first frame uses 0.05, and the loop lasts about 20
            // frames, one per yield. Mathf.Lerp clamps t to 0..1, so a final pass with t just
            // above 1 from float accumulation holds the end size.
            while (t <= 1f)
            {
                t += 0.05f;
                titlemask.GetCachedComponent<UIStretch>().relativeSize = new Vector2(Mathf.Lerp(0f, 1f, t), 0.01f);
                missiontitlebg01.GetCachedComponent<UIStretch>().relativeSize = new Vector2(Mathf.Lerp(0f, 0.5f, t), 0.01f);
                missiontitlebg02.GetCachedComponent<UIStretch>().relativeSize = new Vector2(Mathf.Lerp(0f, 0.5f, t), 0.01f);

                yield return null;
            }

            missiontitlebg01.Show();
            missiontitlebg02.Show();

            titlemask.Hide();

            t = 0f;

            // The two bars split apart vertically, bg01 up to 0.08 and bg02 down to -0.08, over
            // about 10 frames.
            while (t <= 1f)
            {
                t += 0.1f;
                missiontitlebg01.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(0f, Mathf.Lerp(0f, 0.08f, t));
                missiontitlebg02.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(0f, Mathf.Lerp(0f, -0.08f, t));
                yield return null;
            }

            txttitle.Show();

            yield return new SimpleWaitForSeconds(0.1f);

            t = 0f;
            while (t <= 1f)
            {
                t += 0.1f;
                missiontitle.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(0f, Mathf.Lerp(0f, 0.3f, t));
                yield return null;
            }

            yield return new SimpleWaitForSeconds(0.1f);

            // The common panel slides up from an offset of -0.8 to 0.
            t = 0f;
            while (t <= 1f)
            {
                t += 0.1f;
                common.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(0f, Mathf.Lerp(-0.8f, 0f, t));
                yield return null;
            }

            // Stars are only earned on success. Each task whose condition AIContext.compile
            // accepts gets its star in order, each after a 0.1 second pause.
            if (result)
            {

                if (AIContext.Instance.compile(task1.condition))
                {
                    yield return new SimpleWaitForSeconds(0.1f);

                    t = 0f;
                    // The size is captured once before the loop, so each frame scales the same
                    // base by the curve value instead of compounding the previous frame's size. A
                    // curve value of 1 gives the original size.
                    Vector2 starSize = star01.GetCachedComponent<UIStretch>().relativeSize;
                    while (t <= 1f)
                    {
                        t += 0.1f;
                        star01.UISprite().spriteName = "star03";
                        AnimationCurve curve = star01.GetCachedComponent<UIProperty>().animationCurve;
                        star01.GetCachedComponent<UIStretch>().relativeSize = new Vector2(curve.Evaluate(t) * starSize.x, curve.Evaluate(t) * starSize.y);
                        yield return null;
                    }

                    // The halo plays once, after the star's scale animation has finished.
                    Halo01.GetCachedComponent<UnscaledTimeParticle>().PlayOnce();
                }

                if (AIContext.Instance.compile(task2.condition))
                {
                    yield return new SimpleWaitForSeconds(0.1f);

                    t = 0f;
                    Vector2 starSize = star02.GetCachedComponent<UIStretch>().relativeSize;
                    while (t <= 1f)
                    {
                        t += 0.1f;
                        star02.UISprite().spriteName = "star03";
                        AnimationCurve curve = star02.GetCachedComponent<UIProperty>().animationCurve;
                        star02.GetCachedComponent<UIStretch>().relativeSize = new Vector2(curve.Evaluate(t) * starSize.x, curve.Evaluate(t) * starSize.y);
                        yield return null;
                    }

                    Halo02.GetCachedComponent<UnscaledTimeParticle>().PlayOnce();
                }

                if (AIContext.Instance.compile(task3.condition))
                {
                    yield return new SimpleWaitForSeconds(0.1f);

                    t = 0f;
                    Vector2 starSize = star03.GetCachedComponent<UIStretch>().relativeSize;
                    while (t <= 1f)
                    {
                        t += 0.1f;
                        star03.UISprite().spriteName = "star03";
                        AnimationCurve curve = star03.GetCachedComponent<UIProperty>().animationCurve;
                        star03.GetCachedComponent<UIStretch>().relativeSize = new Vector2(curve.Evaluate(t) * starSize.x, curve.Evaluate(t) * starSize.y);
                        yield return null;
                    }

                    Halo03.GetCachedComponent<UnscaledTimeParticle>().PlayOnce();
                }
            }

            // levels holds AddExp's return value. The branches below treat 0 as staying on the
            // same bar, 1 as one wrap to a new bar, and more than 1 as jumping straight to the
            // final bar.
            int levels = 0;

            float xp_num = GameContextModel.Instance.exp_current;

            float shownExp = 0f;
            float fillStep = 0.02f;

            // One frame passes after the stars before the experience is actually added.
            yield return null;

            levels = GameContextModel.Instance.AddExp(exp);

            flash.Show();

            SoundManager.Instance.PlayLoop(SoundManager.Instance.fx_xp);

            // The bar moves from current_rate to the new rate in 0.02 steps, and expStep splits
            // exp across the same number of frames so the label reaches exp as the bar arrives.
            // Example: from 0.30 to 0.50 is 10 frames, so an exp of 50 adds 5 per frame. With exp
            // 0 and no bar movement, 0/0 is NaN and is replaced by 0.
            if (levels == 0)
            {
                int xp_num_limit = GameContextModel.Instance.exp_current;
                float limit_rate = GameContextModel.Instance.GetExpRate();

                float frames = (limit_rate - current_rate) / fillStep;

                float expStep = exp / frames;
                if (float.IsNaN(expStep)) expStep = 0f;

                while (true)
                {
                    xp_num += expStep;
                    shownExp += expStep;

                    // The clamp keeps the label from overshooting exp; it also covers an infinite
                    // expStep when frames is 0.
                    if (shownExp > exp) shownExp = exp;

                    txtexpvalue.UILabel().text = "+ " + shownExp.ToString("0");

                    if (xp_num > xp_num_limit) xp_num = xp_num_limit;

                    flash.GetCachedComponent<UIAnchor>().relativeOffset.x += fillStep;

                    exp01.UISprite().fillAmount += fillStep;

                    // Fill can step past the target by up to 0.02, so it is snapped back to
                    // limit_rate before leaving the loop.
                    if (exp01.UISprite().fillAmount >= limit_rate)
                    {
                        exp01.UISprite().fillAmount = limit_rate;
                        break;
                    }

                    yield return null;
                }
            }
            else if (levels == 1)
            {
                int xp_num_limit = GameContextModel.Instance.exp_current;
                float limit_rate = GameContextModel.Instance.GetExpRate();

                float frames = (limit_rate + (1f - current_rate)) / fillStep;

                float expStep = exp / frames;
                if (float.IsNaN(expStep)) expStep = 0f;

                while (true)
                {
                    xp_num += expStep;
                    shownExp += expStep;

                    if (shownExp > exp) shownExp = exp;

                    txtexpvalue.UILabel().text = "+ " + shownExp.ToString("0");
                    flash.GetCachedComponent<UIAnchor>().relativeOffset.x += fillStep;

                    exp01.UISprite().fillAmount += fillStep;

                    if (exp01.UISprite().fillAmount >= 1)
                    {
                        exp01.UISprite().fillAmount = 1;
                        break;
                    }

                    yield return null;
                }

                // The bar and flash reset to the left edge between the two legs.
                exp01.UISprite().fillAmount = 0;
                flash.GetCachedComponent<UIAnchor>().relativeOffset.x = 0;

                while (true)
                {
                    xp_num += expStep;

                    if (xp_num > xp_num_limit) xp_num = xp_num_limit;

                    shownExp += expStep;

                    if (shownExp > exp) shownExp = exp;

                    txtexpvalue.UILabel().text = "+ " + shownExp.ToString("0");
                    flash.GetCachedComponent<UIAnchor>().relativeOffset.x += fillStep;

                    exp01.UISprite().fillAmount += fillStep;

                    if (exp01.UISprite().fillAmount >= limit_rate)
                    {
                        exp01.UISprite().fillAmount = limit_rate;
                        break;
                    }

                    yield return null;
                }
            }
            else if (levels > 1)
            {
                exp01.UISprite().fillAmount = 0;
                flash.GetCachedComponent<UIAnchor>().relativeOffset.x = 0;
                int xp_num_limit = GameContextModel.Instance.exp_current;
                float limit_rate = GameContextModel.Instance.GetExpRate();
                float frames = (int)(limit_rate / fillStep);
                float expStep = exp / frames;
                if (float.IsNaN(expStep)) expStep = 0;

                while (true)
                {
                    xp_num += expStep;

                    if (xp_num > xp_num_limit) xp_num = xp_num_limit;
                    shownExp += expStep;
                    if (shownExp > exp) shownExp = exp;

                    txtexpvalue.UILabel().text = "+ " + shownExp.ToString("0");
                    flash.GetCachedComponent<UIAnchor>().relativeOffset.x += fillStep;

                    exp01.UISprite().fillAmount += fillStep;


                    if (exp01.UISprite().fillAmount >= limit_rate)
                    {
                        exp01.UISprite().fillAmount = limit_rate;
                        break;
                    }

                    yield return null;
                }
            }

            // The flash and the looping experience sound stop once the bar has settled.
            flash.Hide();
            SoundManager.Instance.StopLoop(SoundManager.Instance.fx_xp);

            // Cash is counted first and the sequence waits for it to finish. The bag counter
            // follows only on success.
            yield return UFDispatcher.RunCoroutine(handle_cash());

            if (result)
            {
                yield return UFDispatcher.RunCoroutine(handle_bag());
            }

            // The button row slides up from an offset of -1 into place over about 10 frames.
            t = 0f;
            while (t <= 1f)
            {
                t += 0.1f;
                buttons.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(0f, Mathf.Lerp(-1f, 0f, t));
                yield return null;
            }

            // Any level gained queues the level-up dialog after the result screen has finished
            // animating.
            if (levels > 0)
            {
                new UFAction("Action_ShowDialogWithAnim").AddProp("currentShow", "UI_levelup01").NotFilter().PriorityHigh().Dispatch();
            }

            // is_rate is set before dispatching, so the UI_enjoy01 dialog is shown at most once
            // while that flag stays true, and only at the normal run level.
            if (!GameContextModel.Instance.is_rate && AIContext.Instance.runLevel == RunLevel.Normal)
            {
                GameContextModel.Instance.is_rate = true;
                new UFAction("Action_ShowDialogWithAnim").AddProp("currentShow", "UI_enjoy01").NotFilter().PriorityHigh().Dispatch();
            }

            // The shop shortcut only appears at the normal run level, outside the tutorial, on
            // success with at least one box. Every other case hides it.
            if(AIContext.Instance.runLevel == RunLevel.Normal && !AIContext.Instance.IsTut)
            {
                if(boxCount > 0 && result)
                {
                    goshop.Show();
                }else
                {
                    goshop.Hide();
                }
            }
            else
            {
                goshop.Hide();
            }

        }
    }

    /// <summary>
    /// Reveals the box reward. The mask grows from zero to its stored size while fading in, then
    /// cross-fades out as the bag fades in, and the count then ticks up. When boxCount is 0 the
    /// objects are hidden, but the fades still run on them invisibly.
    /// </summary>
    private IEnumerator handle_bag()
    {
        bagmask.Show();
        bag.Show();

        if (boxCount == 0)
        {
            bag.Hide();
            bagmask.Hide();
        }


        bag.GetCachedComponent<UIWidget>().alpha = 0f;
        bagmask.UISprite().alpha = 0f;

        float t = 0f;

        // The mask's configured size is captured before the loop overwrites it. Lerp clamps at 1,
        // so the loop ends back at this size.
        Vector2 maskSize = bagmask.GetCachedComponent<UIStretch>().relativeSize;
        while (t <= 1f)
        {
            t += 0.1f;
            bagmask.UISprite().alpha = t;
            bagmask.GetCachedComponent<UIStretch>().relativeSize = new Vector2(Mathf.Lerp(0f, 1f, t) * maskSize.x, Mathf.Lerp(0f, 1f, t) * maskSize.y);
            yield return null;
        }

        t = 0f;
        while (t <= 1f)
        {
            t += 0.1f;
            bagmask.UISprite().alpha = 1f - t;
            bag.GetCachedComponent<UIWidget>().alpha = t;
            yield return null;
        }

        // The count rises by one per frame: boxCount 3 shows "X 1", "X 2" and "X 3" over three
        // frames. A count of 0 or less leaves the label empty.
        int bag_num = 0;
        int bag_num_limit = boxCount;
        txtbagvalue.UILabel().text = string.Empty;
        while (bag_num < bag_num_limit)
        {
            bag_num++;
            txtbagvalue.UILabel().text = "X " + bag_num;
            yield return null;
        }
    }


    /// <summary>
    /// Reveals the bucks reward with the same mask-then-fade pattern as handle_bag. The bucks are
    /// credited to GameContextModel before any animation, and the counter sound loops for the whole
    /// reveal.
    /// </summary>
    private IEnumerator handle_cash()
    {
        cashmask.Show();
        cash.Show();
        cash.GetCachedComponent<UIWidget>().alpha = 0f;
        cashmask.UISprite().alpha = 0f;

        GameContextModel.Instance.AddBucks(bucks);

        float t = 0f;

        SoundManager.Instance.PlayLoop(SoundManager.Instance.fx_number);

        Vector2 maskSize = cashmask.GetCachedComponent<UIStretch>().relativeSize;
        while (t <= 1f)
        {
            t += 0.1f;
            cashmask.UISprite().alpha = t;
            cashmask.GetCachedComponent<UIStretch>().relativeSize = new Vector2(Mathf.Lerp(0f, 1f, t) * maskSize.x, Mathf.Lerp(0f, 1f, t) * maskSize.y);
            yield return null;
        }

        t = 0f;
        while (t <= 1f)
        {
            t += 0.1f;
            cashmask.UISprite().alpha = 1f - t;
            cash.GetCachedComponent<UIWidget>().alpha = t;
            yield return null;
        }


        // Each frame adds a tenth of the total, at least 1, and the last step is clamped to the
        // total. Example: 250 counts in steps of 25 over 10 frames; 7 counts in steps of 1 over 7
        // frames.
        int cash_num = 0;
        int cash_num_limit = bucks;
        while (cash_num < cash_num_limit)
        {
            int step = cash_num_limit / 10;
            if (step <= 1)
                step = 1;

            cash_num = cash_num + step;
            if (cash_num > cash_num_limit)
                cash_num = cash_num_limit;
            txtcashvalue.UILabel().text = "X " + cash_num;
            yield return null;
        }

        // This final write covers bucks of 0 or less, where the loop never runs and the label
        // shows "X 0".
        txtcashvalue.UILabel().text = "X " + cash_num;

        SoundManager.Instance.StopLoop(SoundManager.Instance.fx_number);
    }

    /// <summary>
    /// Returns the object found in Init, so it is only valid after Init has run.
    /// </summary>
    public override GameObject GetRoot()
    {
        return root;
    }
}
