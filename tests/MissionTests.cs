using System;
using System.Linq;
using Xunit;

public class MissionTests
{
    /// From the menu, through the mission map and the loading screen, into the mission of that icon.
    internal static void Start(Launch game, string icon = "map02/C_2/icon", bool tap = true)
    {
        game.Do("tap CombinedMenu/Touch_Map", "wait 3", "tap " + icon, "wait 2", "tap panel01/start01", "wait 4");
        if (tap) game.Do("tap loading", "wait 3");
    }

    /// A veteran start, with the mission named by unlock opened on the map, then into the mission of that icon
    /// (or only onto its loading screen when tap is false).
    internal static Launch InMission(string icon = "map02/C_2/icon", string unlock = null, bool tap = true)
    {
        var game = MenuTests.Veteran();
        if (unlock != null) game.Static("GameContextModel", "Instance").mission_new_mission = unlock;
        Start(game, icon, tap);
        return game;
    }

    [Fact]
    public void AMissionStartsFromTheMapAndShowsItsHud()
    {
        var game = InMission(tap: false);
        var loading = game.Do("show UIRootLoading");
        Assert.Contains("TAP TO START", loading);
        Assert.Contains("txttarget \"Kill all the enemies\"", loading);
        Assert.Contains("txtmode \"OFFENSE\"", loading);
        Assert.Equal("Main", (string)game.Static("UnityEngine.Application", "loadedLevelName"));
        var shown = game.Do("tap loading", "wait 3", "show");
        Assert.DoesNotContain("txttarget", shown);
        Assert.Contains("UI_shooting01/txtobjective \"Kill all the enemies\"", shown);
        Assert.Contains("txtcount01 \"12/12\"", shown);
        Assert.Contains("txtsupportcount01 \"3\"", shown);
        Assert.Matches("txttime01 \"\\d\\d:\\d\\d\"", shown);
        Assert.Equal("MissionInfo_01", (string)game.Static("AIContext", "Instance").MissionID);
        Assert.False(game.Logged("Exception"));

        loading = InMission("map02/D_4/icon", "MissionInfo_02", false).Do("show UIRootLoading");
        Assert.Contains("txttarget \"Collect All items\"", loading);
        Assert.Contains("txtmode \"COLLECT\"", loading);

        // The back key pressed as the mission starts finds no screen to go back to and is ignored.
        game = MenuTests.Veteran();
        game.Do("tap CombinedMenu/Touch_Map", "wait 3", "tap map02/C_2/icon", "wait 2", "tap panel01/start01", "key Escape", "wait 4");
        Assert.Contains("TAP TO START", game.Do("show UIRootLoading"));
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void OpeningTheMissionSceneDirectlyStartsWithoutATap()
    {
        var game = new Launch();
        var context = game.Static("GameContextModel", "Instance");
        context.tut_all_is_finish = true;
        context.tut_main_is_finish = true;
        context.current_mission_ID = "MissionInfo_04";
        game.Type("UnityEngine.Engine").GetMethod("LoadScene").Invoke(null, new object[] { "Main" });
        game.Do("wait 0.2");
        game.Add("flux", "FluxShooting");
        var shown = game.Do("wait 3", "show");
        Assert.Contains("UI_shooting01/txtobjective \"Kill all the enemies\"", shown);
        Assert.Equal("MissionInfo_04", (string)game.Static("AIContext", "Instance").MissionID);
        Assert.True((bool)game.Static("AIContext", "Instance").BeginGame);
    }
}
