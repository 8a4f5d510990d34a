/*
 * Plays the whole menu game through MenuTests.Veteran. Do runs scripted taps, waits, keys, drags
 * and "show" dumps of the UI tree, and returns the text. Static gives the GameContextModel
 * instance as a dynamic so counters can be seeded and read, and Type and New reach other types by
 * name. Each test seeds the context, walks the screens, then checks counters and the labels that
 * were drawn.
 */
using System;
using System.Linq;
using Xunit;

public class MenuStoreTests
{
    [Fact]
    public void BoughtPacksAreCreditedOnlyWhenBillingPays()
    {
        var game = MenuTests.Veteran();
        var context = game.Static("GameContextModel", "Instance");
        var android = game.Type("UnityEngine.AndroidActivity");
        // With no Billing hook set, tapping buy only records a purchase call, and no bucks are
        // credited.
        game.Do("tap UI_main01/addbucks", "wait 2", "tap UI_cash01/item01/moneybt", "wait 1");
        Assert.Contains("purchase", (System.Collections.Generic.List<string>)android.GetField("Calls").GetValue(null));
        Assert.Equal(0, (int)context.bucks);

        var send = android.GetMethod("UnitySendMessage");
        // The hook answers each purchase by sending PurchaseSuccess with the sku to UnityHandler;
        // item02 then credits 500 bucks.
        android.GetField("Billing").SetValue(null, new Action<int>(sku => send.Invoke(null, new object[] { "UnityHandler", "PurchaseSuccess", sku.ToString() })));
        game.Do("tap UI_cash01/item02/moneybt", "wait 1");
        Assert.Equal(500, (int)context.bucks);
        Assert.Contains("txtbucks \"500\"", game.Do("key Escape", "wait 2", "show UIRoot/UI_main01"));
    }

    [Fact]
    public void DailyBonusPaysTodayAndAdvancesWithTheServerTime()
    {
        var game = MenuTests.Veteran();
        var context = game.Static("GameContextModel", "Instance");
        // One entry per day: the test expects 1 to mark a day as claimable and 2 as claimed, and
        // day one pays 5 golds.
        context.daily_days = "1,0,0,0,0,0,0";
        game.Do("tap UI_main01/daily", "wait 2", "tap UI_daliy01/day01/claim", "wait 2");
        Assert.Equal(5, (int)context.golds);
        Assert.Equal("2,0,0,0,0,0,0", (string)context.daily_days);
        Assert.Contains("screens UI_main01\n", game.Do("show UIRoot").Replace("\r", ""));

        // A last check yesterday with a six-day streak means the start-game action must mark day
        // seven claimable and count one full week.
        context.daily_prev_check_time = DateTime.Today.AddDays(-1).ToString();
        context.daily_continuous = 6;
        context.daily_days = "2,2,2,2,2,2,0";
        game.New("UF.UFAction", "Action_StartGame").Dispatch();
        game.Do("wait 1");
        Assert.Equal("2,2,2,2,2,2,1", (string)context.daily_days);
        Assert.Equal(1, (int)context.st_continuously_7);
        game.Do("tap UI_main01/daily", "wait 2", "tap UI_daliy01/day07/claim", "wait 2");
        // Claiming day seven opens UI_box01, and the day is recorded as claimed only after the box
        // has run for a while.
        Assert.Contains("screens UI_box01\n", game.Do("show UIRoot").Replace("\r", ""));
        game.Do("wait 6");
        Assert.Equal("2,2,2,2,2,2,2", (string)context.daily_days);
    }

    [Fact]
    public void ReachedAchievementsPopUpAndAreClaimed()
    {
        var game = MenuTests.Veteran();
        var context = game.Static("GameContextModel", "Instance");
        // Twelve kills reach Slayer 1, so CheckAchievement shows its popup under Other.
        context.st_enemy_killed_total = 12;
        context.CheckAchievement();
        game.Do("wait 0.5");
        Assert.Contains("txtname \"Slayer 1\"", game.Do("show UIRoot/Other"));
        context.st_weapon_upgrade = 1;
        var shown = game.Do("wait 4", "tap UI_main01/achievement", "wait 2", "show UIRoot/UI_achiev01");
        Assert.Contains("ListView/1/txtname \"Slayer 1\"", shown);
        Assert.Contains("ListView/2/txtname \"Gunsmith 1\"", shown);
        Assert.Contains("ListView/16/txtname \"Tycoon 1\"", shown);
        Assert.Contains("ListView/16/statusbarbg/txtstatuscount \"0/1000\"", shown);
        // The first tap records Ach_01 and pays 5 golds. A second tap on the same row pays 100
        // bucks, which raises Tycoon's progress to 100/1000.
        game.Do("tap UI_achiev01/ListView/1/claim", "wait 2");
        Assert.Contains("Ach_01", (string)context.list_ach_completes);
        Assert.Equal(5, (int)context.golds);
        game.Do("tap UI_achiev01/ListView/1/claim", "wait 2");
        Assert.Equal(100, (int)context.bucks);
        Assert.Contains("ListView/16/statusbarbg/txtstatuscount \"100/1000\"", game.Do("show UIRoot/UI_achiev01"));
        // An achievement already claimed must not pop up again.
        context.CheckAchievement();
        game.Do("wait 0.5");
        Assert.DoesNotContain("Slayer 1", game.Do("show UIRoot/Other"));

        // 61 seconds of play add one to st_time_played.
        game.Do("wait 61");
        Assert.Equal(1, (int)context.st_time_played);
    }

    [Fact]
    public void SkillPointsAreSpentAndResetForBucks()
    {
        var game = MenuTests.Veteran();
        var context = game.Static("GameContextModel", "Instance");
        context.player_level = 2;
        // Level 2 gives two skill points; one point in def01 raises crit by 0.02.
        var shown = game.Do("tap CombinedMenu/Touch_Skill", "wait 3", "tap UI_skill01/def01", "wait 1", "tap UI_skill01/addskillpoint", "wait 1", "show UIRoot/UI_skill01");
        Assert.Contains("txtpointsremaining \"1\"", shown);
        Assert.Contains("def01/txtpoint01 \"1/5\"", shown);
        Assert.Equal(0.02f, (float)context.skill_crit_increase, 4);

        // The reset needs bucks, so with none it opens the cash screen and the skill stays as it
        // was.
        game.Do("tap UI_skill01/reset", "wait 2", "tap UI_resetskill01/reset", "wait 2");
        Assert.Contains("screens UI_cash01", game.Do("show UIRoot"));
        Assert.Equal(0.02f, (float)context.skill_crit_increase, 4);

        context.bucks = 80;
        // With 80 bucks the reset costs 50, leaving 30; it zeroes the crit bonus and refunds both
        // points.
        game.Do("key Escape", "wait 2", "tap UI_skill01/reset", "wait 2", "tap UI_resetskill01/reset", "wait 2");
        Assert.Equal(30, (int)context.bucks);
        Assert.Equal(0f, (float)context.skill_crit_increase);
        Assert.Contains("txtpointsremaining \"2\"", game.Do("show UIRoot/UI_skill01"));
    }

    [Fact]
    public void ChosenMissionStartsTheLoading()
    {
        var game = MenuTests.Veteran();
        var context = game.Static("GameContextModel", "Instance");
        context.mission_new_mission = "MissionInfo_02";
        context.mission_stars = "3";
        // Picking a map icon opens the mission screen titled DAY 2 and stores the chosen mission
        // id.
        var shown = game.Do("tap CombinedMenu/Touch_Map", "wait 3", "tap map02/D_4/icon", "wait 2", "show UIRoot/UI_mission01");
        Assert.Contains("txtmissionname \"DAY 2\"", shown);
        Assert.Equal("MissionInfo_02", (string)context.current_mission_ID);
        // A leftward drag on mapTouch takes the mission details off the screen.
        game.Do("drag UI_mission01/mapTouch -5 0", "wait 1");
        Assert.DoesNotContain("txtmissionname", game.Do("show UIRoot/UI_mission01"));
    }
}
