/*
 * Tests of the UF dispatcher and its middleware chain, the screen router filter, the back history,
 * a store's listener binding and the saving of the game context. Actions are built by type name
 * and dispatched. They pass through whatever middleware Chain installed. LogMiddleware writes
 * "tag:action:name" lines to the engine log, and Passed reads these back to see which actions got
 * through and in what order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class FrameworkTests
{
    static void Chain(Launch game, params object[] middlewares)
    {
        // ApplyMiddleware takes a typed UF.UFMiddleware array. A plain object array would not
        // match the reflective call's parameter, so the items are copied into an array of that
        // element type.
        var chain = Array.CreateInstance(game.Type("UF.UFMiddleware"), middlewares.Length);
        for (int i = 0; i < middlewares.Length; i++) chain.SetValue(middlewares[i], i);
        game.Type("UF.UFDispatcher").GetMethod("ApplyMiddleware").Invoke(null, new object[] { chain });
    }

    static List<string> Passed(Launch game, string tag)
    {
        // The tag plus ":action:" (8 characters) is cut off, so "chain:action:First" becomes
        // "First".
        return ((List<string>)game.Static("UnityEngine.Engine", "Log")).Where(l => l.StartsWith(tag + ":action:")).Select(l => l.Substring(tag.Length + 8)).ToList();
    }

    [Fact]
    public void ActionsWaitTheirTurnHighPriorityFirst()
    {
        var game = new Launch();
        Chain(game, game.New("LogMiddleware", "chain"));
        // Dispatch only queues an action. Nothing passes before time advances. Then the
        // high-priority actions go first, and each priority class keeps its dispatch order.
        game.New("UF.UFAction", "First").Dispatch();
        game.New("UF.UFAction", "Second").Dispatch();
        game.New("UF.UFAction", "Urgent").PriorityHigh().Dispatch();
        game.New("UF.UFAction", "Urgent2").PriorityHigh().Dispatch();
        Assert.Empty(Passed(game, "chain"));
        game.Host.Wait(0.1f);
        Assert.Equal(new[] { "Urgent", "Urgent2", "First", "Second" }, Passed(game, "chain"));
    }

    [Fact]
    public void FilterDropsASecondScreenActionWithinATenthOfASecond()
    {
        var game = new Launch();
        game.Add("timing", "UIRouterFilterTiming");
        Chain(game, game.New("UIRouterFilterMiddleware"), game.New("LogMiddleware", "passed"));
        // Within one tenth of a second the first ShowDialog is dropped after ShowWindow, while
        // StartGame passes. NotFilter lets the later ShowDialog through. Once the window has
        // passed, a back action passes again.
        game.New("UF.UFAction", "Action_ShowWindow").Dispatch();
        game.New("UF.UFAction", "Action_ShowDialog").Dispatch();
        game.New("UF.UFAction", "Action_StartGame").Dispatch();
        game.New("UF.UFAction", "Action_ShowDialog").NotFilter().Dispatch();
        game.Host.Wait(0.05f);
        Assert.Equal(new[] { "Action_ShowWindow", "Action_StartGame", "Action_ShowDialog" }, Passed(game, "passed"));
        game.Host.Wait(0.1f);
        game.New("UF.UFAction", "Action_HistroyBack").Dispatch();
        game.Host.Wait(0.05f);
        Assert.Equal("Action_HistroyBack", Passed(game, "passed").Last());
    }

    [Fact]
    public void BackReturnsToADialogOverItsWindowAfterALaterWindowReplacedThem()
    {
        var game = MenuTests.Veteran();
        // Settings opens over the main menu, and the shop window then replaces both. Its back
        // button returns to the main menu with settings on top, and timeScale reads 0 afterwards.
        game.Do("tap UI_main01/setting_button", "wait 2");
        game.New("UF.UFAction", "Action_ShowWindow").AddProp("currentShow", "UI_shop01").Dispatch();
        var shown = game.Do("wait 2", "tap UI_shop01/back_button", "wait 2", "show UIRoot");
        Assert.Contains("screens UI_main01 UI_setting01\n", shown.Replace("\r", ""));
        Assert.Equal(0f, (float)game.Static("UnityEngine.Time", "timeScale"));
    }

    [Fact]
    public void StoreStateBindsIntoItsListenersOnce()
    {
        var game = new Launch();
        var states = new List<Dictionary<string, object>>();
        Func<Dictionary<string, object>, IEnumerator> listener = s => { states.Add(new Dictionary<string, object>(s)); return Enumerable.Empty<object>().GetEnumerator(); };
        var store = game.Static("ShopInfoStore", "Instance");
        // Registering twice and adding the same listener twice leave a single binding. The second
        // add returns the same token, and only one state arrives.
        store.Registered();
        store.Registered();
        string token = store.AddChangeListener(listener);
        Assert.Equal(token, (string)store.AddChangeListener(listener));
        // The first field of the comma-separated ShopItem, "20~60", comes out as bucks, and the
        // fifth, 3, comes out as part2rank.
        game.New("UF.UFAction", "Action_HandleViewInside_UI_shopinfo01").AddProp("ShopItem", "20~60,1,1,2,3,1").Dispatch();
        game.Host.Wait(0.1f);
        var state = Assert.Single(states);
        Assert.Equal("20~60", state["bucks"]);
        Assert.Equal(3, state["part2rank"]);
        // Removing with a null token is expected to change nothing. Removing with the real token
        // stops later states, so the count stays at one.
        store.RemoveChangeListener(null);
        store.RemoveChangeListener(token);
        game.New("UF.UFAction", "Action_HandleViewInside_UI_shopinfo01").AddProp("ShopItem", "1,1,1,1,1,1").Dispatch();
        game.Host.Wait(0.1f);
        Assert.Single(states);
    }

    [Fact]
    public void ContextChangesAreSavedAndReadBackAfterARestart()
    {
        var game = new Launch();
        var context = game.Static("GameContextModel", "Instance");
        Assert.Equal(1, (int)context.player_level);
        context.golds = 321;
        context.hero_gun2_ID = "shotgun_01";
        context.tut_box = false;
        game.Host.Wait(0.1f);
        // After a short wait CanSave reads false. The restart then reads back the changed values,
        // while current_mission_ID keeps MissionInfo_01.
        Assert.False((bool)game.Static("GameContextModel", "CanSave"));

        var again = game.Restart().Static("GameContextModel", "Instance");
        Assert.Equal(321, (int)again.golds);
        Assert.Equal("shotgun_01", (string)again.hero_gun2_ID);
        Assert.False((bool)again.tut_box);
        Assert.Equal("MissionInfo_01", (string)again.current_mission_ID);
    }
}
