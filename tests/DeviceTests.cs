/*
 * Tests of platform-facing behaviour, each run on a whole program start through Launch: settings
 * toggles, the quit dialogs, the back key, the store link, device-level detection and menu
 * pop-ups. A test drives the program with typed commands through Do and reads the printed screen
 * stack from "show UIRoot", where screens are listed bottom first. It reaches game state by
 * reflection with Static and Type. MenuTests.Veteran gives a start already past the tutorial.
 * Restart, or a new Launch on the same folder, checks what the first run saved to its data folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class DeviceTests
{
    /// <summary>
    /// Returns true only when some source in the sound manager's AS array is playing the
    /// m_startmenu clip. Any other clip, or a source that is stopped, does not count.
    /// </summary>
    static bool MenuMusicPlays(Launch game)
    {
        var sound = game.Static("SoundManager", "Instance");
        foreach (var source in sound.AS)
            if (source.isPlaying && source.clip == sound.m_startmenu) return true;
        return false;
    }

    /// <summary>
    /// Returns the static Calls list itself, not a copy of it, so clearing the result also clears
    /// the calls recorded so far.
    /// </summary>
    static List<string> AndroidCalls(Launch game)
    {
        return (List<string>)game.Type("UnityEngine.AndroidActivity").GetField("Calls").GetValue(null);
    }

    [Fact]
    public void SettingsSwitchAndStaySwitched()
    {
        // Menu music is expected to be on at the start, so the later false result shows that the
        // music toggle stopped it.
        var game = MenuTests.Veteran();
        Assert.True(MenuMusicPlays(game));
        // Each wait lets a screen transition finish before the next tap. Each tap on an option
        // flips one toggle.
        game.Do("tap UI_main01/setting_button", "wait 2", "tap UI_setting01/musicoption", "wait 1", "tap UI_setting01/soundoption", "wait 1", "tap UI_setting01/notificationoption", "wait 1");
        foreach (var option in new[] { "musicoption", "soundoption", "notificationoption" })
            Assert.Equal("offjmp", (string)game.Host.Find("UI_setting01/" + option).GetComponent(game.Type("UISprite")).spriteName);
        Assert.False(MenuMusicPlays(game));
        // Switching notifications is expected to reach the Android side as a ShowFeatureView call.
        Assert.Contains("ShowFeatureView", AndroidCalls(game));
        // The credit screen stacks above the settings screen. Closing it leaves only the two
        // screens below, and the trailing newline proves that nothing remains above UI_setting01.
        Assert.Contains("screens UI_main01 UI_setting01 UI_credit", game.Do("tap UI_setting01/credit", "wait 2", "show UIRoot"));
        Assert.Contains("screens UI_main01 UI_setting01\n", game.Do("tap UI_credit/close_button", "wait 2", "show UIRoot").Replace("\r", ""));

        // Restart quits and starts a new process-like launch on the same data folder, so the three
        // switches can only read false if the first run saved them.
        var again = game.Restart();
        var context = again.Static("GameContextModel", "Instance");
        Assert.False((bool)context.music_option);
        Assert.False((bool)context.sound_option);
        Assert.False((bool)context.notification_option);
        // Seven seconds gives the menu enough time to start its music if the saved switch were
        // ignored.
        again.Do("wait 7");
        Assert.False(MenuMusicPlays(again));
    }

    [Fact]
    public void QuitAsksFirstAndYesSavesAndEnds()
    {
        var game = MenuTests.Veteran();
        // With no interstitial ready, Escape on the main menu opens UI_exit2, and "no" closes it
        // again.
        Assert.Contains("UI_exit2", game.Do("key Escape", "wait 2", "show UIRoot"));
        Assert.Contains("screens UI_main01\n", game.Do("tap UI_exit2/no", "wait 2", "show UIRoot").Replace("\r", ""));
        // With InterstitialReady set, the next Escape opens UI_exit1 instead.
        game.Type("UnityEngine.AndroidActivity").GetField("InterstitialReady").SetValue(null, true);
        Assert.Contains("UI_exit1", game.Do("key Escape", "wait 2", "show UIRoot"));
        // Gold is changed just before quitting so that the new launch can show "yes" saved the
        // context before ending.
        game.Static("GameContextModel", "Instance").golds = 77;
        game.Do("tap UI_exit1/yes");
        Assert.True((bool)game.Host.Quitting);
        Assert.Contains("CallOnQuit", AndroidCalls(game));
        // This uses a new Launch rather than Restart because the host has already quit.
        Assert.Equal(77, (int)new Launch(game.Folder).Static("GameContextModel", "Instance").golds);
    }

    [Fact]
    public void BackKeyGoesBackPerScreen()
    {
        var game = MenuTests.Veteran();
        // The shop, the map and the limited-offer screen each go back to the main menu on Escape.
        // The map and limited-offer screens get longer waits for their transitions.
        Assert.Contains("screens UI_main01\n", game.Do("tap UI_main01/shopbtn", "wait 2", "key Escape", "wait 2", "show UIRoot").Replace("\r", ""));
        Assert.Contains("screens UI_main01\n", game.Do("tap CombinedMenu/Touch_Map", "wait 3", "key Escape", "wait 3", "show UIRoot").Replace("\r", ""));
        Assert.Contains("screens UI_main01\n", game.Do("tap UI_main01/limited", "wait 3", "key Escape", "wait 3", "show UIRoot").Replace("\r", ""));
        game.Do("tap CombinedMenu/Touch_Skill", "wait 3");
        // While the skill tutorial is unfinished, Escape leaves the skill screen open. Once
        // tut_skill_is_finish is set, the next Escape goes back to the main menu.
        Assert.Contains("screens UI_skill01\n", game.Do("key Escape", "wait 2", "show UIRoot").Replace("\r", ""));
        game.Static("GameContextModel", "Instance").tut_skill_is_finish = true;
        Assert.Contains("screens UI_main01\n", game.Do("key Escape", "wait 3", "show UIRoot").Replace("\r", ""));
    }

    [Fact]
    public void BackKeyPausesAndResumesAMission()
    {
        var game = MissionTests.InMission();
        // In a mission, Escape stacks the pause screen over the shooting screen and stops game
        // time with a timeScale of 0. A second Escape removes the pause screen and sets timeScale
        // back to 1.
        Assert.Contains("UI_shooting01 UI_pause01", game.Do("key Escape", "wait 2", "show UIRoot"));
        Assert.Equal(0f, (float)game.Static("UnityEngine.Time", "timeScale"));
        var shown = game.Do("key Escape", "wait 2", "show UIRoot");
        Assert.DoesNotContain("UI_pause01", shown);
        Assert.Contains("UI_shooting01", shown);
        Assert.Equal(1f, (float)game.Static("UnityEngine.Time", "timeScale"));
    }

    [Fact]
    public void MoreGamesReachesTheStorePageAndClearsItsRedPoint()
    {
        var game = MenuTests.Veteran();
        // The red point is counted through the UIAnchors under UIRoot/Other: there are two before
        // the tap and one after it, once is_moregame_clicked is set.
        Assert.Equal(2, game.Host.Find("UIRoot/Other").GetComponentsInChildren(game.Type("UIAnchor")).Length);
        game.Do("tap CombinedMenu/Touch_MoreGame", "wait 2");
        Assert.Contains("MoreGames", AndroidCalls(game));
        Assert.True((bool)game.Static("GameContextModel", "Instance").is_moregame_clicked);
        Assert.Single(game.Host.Find("UIRoot/Other").GetComponentsInChildren(game.Type("UIAnchor")));
        // The recorded calls are emptied so the next check proves that the exit dialog's moregames
        // button makes its own MoreGames call.
        AndroidCalls(game).Clear();
        game.Do("key Escape", "wait 2", "tap UI_exit2/moregames", "wait 2");
        Assert.Contains("MoreGames", AndroidCalls(game));
    }

    /// Starts past the tutorial on the device that DEVICE_OS and DEVICE_DPI name, as the program started with them would.
    static Launch OnDevice(string os, string dpi = null)
    {
        // The variables are set before the start reads them. The finally block clears them even if
        // the start throws, so later launches see no device.
        Environment.SetEnvironmentVariable("DEVICE_OS", os);
        Environment.SetEnvironmentVariable("DEVICE_DPI", dpi);
        try { return MenuTests.Veteran(); }
        finally { Environment.SetEnvironmentVariable("DEVICE_OS", null); Environment.SetEnvironmentVariable("DEVICE_DPI", null); }
    }

    [Fact]
    public void TheDevicePicksItsLevelAndALowDeviceLoadsTheLowScenesAndTheTestGunBox()
    {
        var game = MenuTests.Veteran();
        // With no device variables set, the level is Medium and GameLevelType is stored as 0. The
        // -1 default would show that the key was never written.
        Assert.Equal("Medium", game.Static("GameLevel", "Instance").gameLevelType.ToString());
        Assert.Equal(0, (int)game.Type("UnityEngine.PlayerPrefs").GetMethod("GetInt", new[] { typeof(string), typeof(int) }).Invoke(null, new object[] { "GameLevelType", -1 }));

        // An API-19 device at 320 dpi rates High, stays on the normal Menu scene and can still
        // open the shop.
        game = OnDevice("Android OS 4.4.2 / API-19", "320");
        Assert.Equal("High", game.Static("GameLevel", "Instance").gameLevelType.ToString());
        Assert.Equal("Menu", (string)game.Static("UnityEngine.Application", "loadedLevelName"));
        Assert.Contains("screens UI_shop01\n", game.Do("tap UI_main01/shopbtn", "wait 2", "show UIRoot").Replace("\r", ""));

        // An API-8 device with no dpi loads Menu_Low, where the main menu shows its lowpart
        // object.
        game = OnDevice("Android OS 2.2 / API-8");
        Assert.Equal("Menu_Low", (string)game.Static("UnityEngine.Application", "loadedLevelName"));
        Assert.Contains("screens UI_main01\n", game.Do("show UIRoot").Replace("\r", ""));
        Assert.True(game.Host.Find("UI_main01/lowpart").activeSelf);
        var context = game.Static("GameContextModel", "Instance");
        // MissionInfo_04 is named as the new mission before starting from map02's E_8 icon, and
        // the mission then loads Main_Low.
        context.mission_new_mission = "MissionInfo_04";
        MissionTests.Start(game, "map02/E_8/icon");
        Assert.Equal("Main_Low", (string)game.Static("UnityEngine.Application", "loadedLevelName"));
        var box = game.All("TestBoxManager").First();
        // The player's own gun is read before stepping on the box, so the end of the test can
        // check that it comes back.
        string gun = context.current_gun;
        // Putting the hero on the test gun box hands out gatling_01 with unlimited ammo, shown as
        // INF/INF. It is still held after another 15 seconds.
        game.Static("AIContext", "Instance").Hero.transform.position = box.transform.position;
        var shown = game.Do("wait 2", "show");
        Assert.Equal("gatling_01", (string)context.current_gun);
        Assert.Contains("INF/INF", shown);
        game.Do("wait 15");
        Assert.Equal("gatling_01", (string)context.current_gun);
        // The test gun handed out again while it is out still gives the player's own gun back at the end.
        game.New("UF.UFAction", "Action_UseTestGun").Dispatch();
        // After this wait the test gun time has run out, and the gun read before the box is back.
        game.Do("wait 17");
        Assert.Equal(gun, (string)context.current_gun);
        // No exception may be logged anywhere along the low-device path.
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void MoneyPopUpsHaloAndDebugSenderWorkOnTheMenu()
    {
        var game = MenuTests.Veteran();
        var button = game.Host.Find("UI_main01/addgolds");
        // Play and PlayLabel are static, hence the null target. Play takes the button to pop from,
        // the currency name and the amount. PlayLabel takes a support item name and its text.
        game.Type("MoneyIconBoxManager").GetMethod("Play").Invoke(null, new object[] { button, "golds", 5 });
        game.Type("MoneyIconBoxManager").GetMethod("PlayLabel").Invoke(null, new object[] { "support_01", "Heal +3" });
        // Half a second in, both pop-ups show their text and a Halo_01 clone exists. Two seconds
        // later all three are gone.
        var shown = game.Do("wait 0.5", "show UIRoot/Other");
        Assert.Contains("txtmoneycount \"+5\"", shown);
        Assert.Contains("txtsupport \"Heal +3\"", shown);
        Assert.NotNull(game.Host.Find("Halo_01(Clone)"));
        shown = game.Do("wait 2", "show UIRoot/Other");
        Assert.DoesNotContain("+5", shown);
        Assert.DoesNotContain("Heal", shown);
        Assert.Null(game.Host.Find("Halo_01(Clone)"));

        var sender = game.Add("debug", "_Debug");
        // The _Debug component's UI field names the screen that Send should show. After Send,
        // UI_setting01 is the only screen.
        sender.UI = game.Host.Find("UIRoot/Other").transform.parent.Find("UI_setting01").gameObject;
        sender.gameObject.SendMessage("Send");
        Assert.Contains("screens UI_setting01\n", game.Do("wait 2", "show UIRoot").Replace("\r", ""));
    }
}
