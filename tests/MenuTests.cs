/*
 * Checks the menu hub by driving the program through Launch with script commands such as tap,
 * wait, key, drag and show, and matching the printed screen text. Each test also reads live
 * objects and static values through Launch. Veteran builds the usual starting state: it sets the
 * tutorial flags while the loading screen is still up, waits through loading, then sets the daily
 * field. It is internal and is also the starting point for the mission, objective and play tests.
 */
using System;
using System.Linq;
using Xunit;

public class MenuTests
{
    /// A first start past its tutorial, with today's bonus claimed: the menu's own taps are taken.
    internal static Launch Veteran()
    {
        var game = new Launch();
        // The flags are set before the first wait, while the loading screen is still showing. The
        // first test below sees UI_loading01 before any wait.
        var context = game.Static("GameContextModel", "Instance");
        context.tut_main_is_finish = true;
        context.tut_start_shop_is_finish = true;
        context.tut_all_is_finish = true;
        game.Do("wait 7");
        // This is set after the hub is up. The summary above ties it to today's bonus being
        // claimed, so the taps in the tests that follow reach the hub's own buttons.
        context.daily_days = "2,0,0,0,0,0,0";
        return game;
    }

    [Fact]
    public void TheProgramStartsOnTheMainHub()
    {
        var game = new Launch();
        // Without a wait, show still lists the loading screen. Only the six-second wait reaches
        // the hub.
        Assert.Contains("screens UI_loading01", game.Do("show"));
        var shown = game.Do("wait 6", "show UIRoot");
        // Dropping carriage returns lets the trailing newline match on any platform. The newline
        // proves UI_main01 is the only screen listed.
        Assert.Contains("screens UI_main01\n", shown.Replace("\r", ""));
        Assert.Contains("UIRoot/UI_main01/txtgolds \"0\"", shown);
        Assert.Contains("UIRoot/UI_main01/txtbucks \"0\"", shown);
        Assert.Contains("UIRoot/UI_main01/txtplayerlv \"Lv.1\"", shown);
        Assert.Equal("Menu_Low", (string)game.Static("UnityEngine.Application", "loadedLevelName"));
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void StaticDataHoldsEveryTable()
    {
        var game = Veteran();
        var data = game.Static("StaticDataManager", "Instance");
        // Each table is read by reflection as a field of the data manager. Its Data is counted as
        // an ICollection, and the table name is the failure message, so a failed assertion names
        // the empty table.
        foreach (var table in new[] { "CharInfo", "EnemyInfo", "ItemInfo", "MissionInfo", "RewardInfo", "SpawnInfo", "TaskInfo", "Skill", "Impact", "Action", "Effect", "Weapon", "Currency", "DailyRewardInfo", "Achievement", "Levelup" })
            Assert.True(((System.Collections.ICollection)data.GetType().GetField(table).GetValue(data).Data).Count > 0, table);
        Assert.Equal(60, (int)data.Levelup.Data.Count);
    }

    [Fact]
    public void DialogStacksOverTheWindowAndBackReturns()
    {
        var game = Veteran();
        var shown = game.Do("tap UI_main01/setting_button", "wait 2", "show UIRoot");
        // The setting dialog is listed after UI_main01, stacked over it, and game time stops while
        // it is open. Escape closes it and sets the time scale back to 1. The shop instead
        // replaces the hub outright.
        Assert.Contains("screens UI_main01 UI_setting01\n", shown.Replace("\r", ""));
        Assert.Equal(0f, (float)game.Static("UnityEngine.Time", "timeScale"));
        shown = game.Do("key Escape", "wait 2", "show UIRoot");
        Assert.Contains("screens UI_main01\n", shown.Replace("\r", ""));
        Assert.Equal(1f, (float)game.Static("UnityEngine.Time", "timeScale"));
        shown = game.Do("tap UI_main01/shopbtn", "wait 2", "show UIRoot");
        Assert.Contains("screens UI_shop01\n", shown.Replace("\r", ""));
    }

    [Fact]
    public void HubFollowsTheContext()
    {
        var game = Veteran();
        var context = game.Static("GameContextModel", "Instance");
        context.golds = 12;
        context.bucks = 340;
        context.exp_current = 50;
        context.st_enemy_killed_total = 1000;
        // The values are written after the hub is drawn. Opening and closing the shop makes the
        // hub show them, and the assertions below read them after that round trip.
        game.Do("tap UI_main01/shopbtn", "wait 2", "key Escape", "wait 2");
        var shown = game.Do("show UIRoot/UI_main01");
        Assert.Contains("txtgolds \"12\"", shown);
        Assert.Contains("txtbucks \"340\"", shown);
        // exp_current 50 is expected to fill the bar to exactly half.
        Assert.Equal(0.5f, (float)game.Host.Find("UI_main01/exp").GetComponent(game.Type("UISprite")).fillAmount);
        // The limited-offer clock must read 47 or 48 hours, then minutes and seconds in 00 to 59.
        Assert.Matches("txtlimited \"4[78]:[0-5][0-9]:[0-5][0-9]\"", shown);
        Assert.True(game.Host.Find("achredpoint").activeSelf);
        var redPoints = game.Host.Find("UIRoot/Other").GetComponentsInChildren(game.Type("UIAnchor"));
        // There are two anchored red points under Other. Once is_moregame_clicked is set, one
        // remains within a tenth of a second.
        Assert.Equal(2, redPoints.Length);
        context.is_moregame_clicked = true;
        game.Do("wait 0.1");
        Assert.Single(game.Host.Find("UIRoot/Other").GetComponentsInChildren(game.Type("UIAnchor")));
    }

    [Fact]
    public void MenuObjectsOpenTheirScreensAndTheCameraComesBack()
    {
        var game = Veteran();
        var camera = game.Host.Find("MainCamera").transform;
        var home = game.Host.Find("MainPoint").transform.position;
        var shown = game.Do("tap CombinedMenu/Touch_Gun", "wait 3", "show UIRoot");
        Assert.Contains("screens UI_weapon01\n", shown.Replace("\r", ""));
        Assert.NotEqual(home, camera.position);
        game.Do("key Escape", "wait 3");
        game.Do("wait 2");
        Assert.Contains("screens UI_main01\n", game.Do("show UIRoot").Replace("\r", ""));
        // The camera left MainPoint for the weapon screen. Five seconds after Escape it must be
        // back within 0.01 units.
        Assert.True((float)(home - camera.position).magnitude < 0.01f);
        var before = camera.eulerAngles;
        game.Do("drag UIRoot 200 0");
        var turned = camera.eulerAngles;
        Assert.NotEqual(before.y, turned.y);
        game.Do("drag UIRoot 0 -200");
        Assert.Equal((float)turned.y, (float)camera.eulerAngles.y, 2);
        // eulerAngles reports pitch in 0 to 360, so a slight downward tilt of 1 to 10 degrees
        // reads as 350 to 359. The vertical drag must change pitch but keep the yaw set by the
        // horizontal drag.
        Assert.InRange((float)camera.eulerAngles.x, 350f, 359f);
    }

    [Fact]
    public void CashDialogListsThePacksOfTheAskedCurrency()
    {
        var game = Veteran();
        var shown = game.Do("tap UI_main01/addbucks", "wait 2", "show UIRoot/UI_cash01");
        foreach (var count in new[] { "200", "500", "1200", "2500", "6500", "14000" }) Assert.Contains("txtmoney01 \"" + count + "\"", shown);
    }
}
