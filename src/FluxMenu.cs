/*
 * Startup wiring, run once. Awake maps each screen name to its holder and the scenes it belongs
 * to. It then registers every store, installs the middleware chain that includes the router, and
 * dispatches the first actions. The static run flag makes any later Awake return at once.
 */
using UnityEngine;
using System;

public class FluxMenu : MonoBehaviour
{
    /// <summary>
    /// Set on the first Awake, so screens, stores and middleware are not registered a second time.
    /// </summary>
    public static bool run = false;
    public static string Main = "Main";
    public static string Main_Low = "Main_Low";
    public static string Menu = "Menu";
    public static string Menu_Low = "Menu_Low";

    void Awake()
    {
        if (run)
        {
            return;
        }
        run = true;
        var router = UIRouter.Instance;
        // Menu screens are listed for both Menu scene variants. The scene list decides which
        // screens UIRouter.ReInit refreshes after a load.
        router.Router("UI_main01", UFUIHolder<MainUIHolder>.Instance, Menu, Menu_Low);
        router.Router("UI_mission01", UFUIHolder<MissionUIHolder>.Instance, Menu, Menu_Low);
		router.Router("UI_cash01", UFUIHolder<CashHolder>.Instance, Menu, Menu_Low);
		router.Router("UI_daliy01", UFUIHolder<DailyBonusHolder>.Instance, Menu, Menu_Low);
        router.Router("UI_exit1", UFUIHolder<Exit1UIHolder>.Instance, Menu, Menu_Low);
        router.Router("UI_exit2", UFUIHolder<Exit2UIHolder>.Instance, Menu, Menu_Low);
		router.Router("UI_setting01", UFUIHolder<SettingHolder>.Instance, Menu, Menu_Low);
        // These screens exist only above the Low level, and only in the Menu scene, not Menu_Low.
        if(GameLevel.Instance.gameLevelType != GameLevelType.Low)
        {
            router.Router("UI_skill01", UFUIHolder<SkillUIHolder>.Instance, Menu);
            router.Router("UI_weapon01", UFUIHolder<WeaponUIHolder>.Instance, Menu);
            router.Router("UI_achiev01", UFUIHolder<AchievementHolder>.Instance, Menu);
            router.Router("UI_shop01", UFUIHolder<ShopHolder>.Instance, Menu);
            router.Router("UI_shopinfo01", UFUIHolder<ShopInfoHolder>.Instance, Menu);
            router.Router("UI_box01", UFUIHolder<BoxHolder>.Instance, Menu);
            router.Router("UI_resetskill01", UFUIHolder<ResetSkillHolder>.Instance, Menu);
            router.Router("UI_limitedtimeoffer01", UFUIHolder<LimitedTimeOfferUIHolder>.Instance, Menu);
            router.Router("UI_weaponinfo", UFUIHolder<WeaponInfoUIHolder>.Instance, Menu);
            router.Router("UI_credit", UFUIHolder<CreditUIHolder>.Instance, Menu);
            router.Router("UI_shopupgrade", UFUIHolder<UpgradeShopUIHolder>.Instance, Menu);
            router.Router("UI_info", UFUIHolder<InfoUIHolder>.Instance, Menu);
        }
        // The loading screen is registered for all four scenes, so ReInit refreshes it after
        // loading into any of them.
        router.Router("UI_loading01", UFUIHolder<LoadingUIHolder>.Instance, Menu, Menu_Low, Main, Main_Low);
        // In-game screens belong to the Main scenes.
        router.Router("UI_shooting01", UFUIHolder<ShootingUIHolder>.GetInstance(false), Main, Main_Low);
		router.Router("UI_pause01", UFUIHolder<PauseUIHolder>.GetInstance(false), Main, Main_Low);
        router.Router("UI_failandsuccess01", UFUIHolder<BalanceUIHolder>.GetInstance(false), Main, Main_Low);
		router.Router("UI_levelup01", UFUIHolder<LevelUpUIHolder>.GetInstance(false), Main, Main_Low);
        router.Router("UI_enjoy01", UFUIHolder<RateUIHolder>.GetInstance(false), Main, Main_Low);

        // Stores are registered before the middleware is applied and before the first actions are
        // dispatched.
        UFStore<BloodsStore>.Instance.Registered();
        UFStore<MainStore>.Instance.Registered();
		UFStore<MissionStore>.Instance.Registered();
        UFStore<SkillStore>.Instance.Registered();
        UFStore<WeaponStore>.Instance.Registered();
		UFStore<SettingStore>.Instance.Registered();
		UFStore<AchievementStore>.Instance.Registered();
        UFStore<DailyBonusStore>.Instance.Registered();
        UFStore<CashStore>.Instance.Registered();
		UFStore<ShopStore>.Instance.Registered();
		UFStore<ShopInfoStore>.Instance.Registered();
		UFStore<BoxStore>.Instance.Registered();
		UFStore<ResetSkillStore>.Instance.Registered();
        UFStore<LimitedTimeOfferStore>.Instance.Registered();
		UFStore<WeaponInfoStore>.Instance.Registered();
		UFStore<CreditStore>.Instance.Registered();
		UFStore<InfoStore>.Instance.Registered();
		UFStore<ShootingStore>.Instance.Registered();
		UFStore<PauseStore>.Instance.Registered();
        UFStore<BalanceStore>.Instance.Registered();
        UFStore<LevelUpStore>.Instance.Registered();
        UFStore<RateStore>.Instance.Registered();
        UFStore<BloodsStore>.Instance.Registered();
        UFStore<Exit1Store>.Instance.Registered();
        UFStore<Exit2Store>.Instance.Registered();
        UFStore<UpgradeShopStore>.Instance.Registered();

        // TutManager is added after the router only while the tutorial is unfinished and the level
        // is not Low.
        if (GameContextModel.Instance.tut_all_is_finish || GameLevel.Instance.gameLevelType == GameLevelType.Low)
        {
            UFDispatcher.ApplyMiddleware(new UIRouterFilterMiddleware(), new MoneyCheck(), router);
        }
        else
        {
            UFDispatcher.ApplyMiddleware(new UIRouterFilterMiddleware(), new MoneyCheck(), router, new TutManager());
        }
        // An empty setup time marks the first launch. The time is recorded and the default
        // preferences are written once.
        if (string.IsNullOrEmpty(GameContextModel.Instance.game_setup_time))
        {
            GameContextModel.Instance.game_setup_time = System.DateTime.Now.ToString();
            PlayerPrefs.SetInt("crate_is_unlocking", 0);
            //set on,val=1
            PlayerPrefs.SetInt("notification_option", 1);
            PlayerPrefs.Save();
            GameContextModel.Instance.notification_option = true;
        }
        // Starts the game, then opens the main window, which leaves UI_main01 as the only layer.
        new UFAction("Action_StartGame").PriorityHigh().Dispatch();
        new UFAction("Action_ShowWindow")
            .AddProp("currentShow", "UI_main01")
            .PriorityHigh()
            .Dispatch();
    }
}
