/*
 * Drives a launched game through the end of a mission and checks the pause menu, the win and loss
 * balance screens, the progress saved, the level-up dialog and the rate prompt. Each test starts
 * from MissionTests.InMission, reads or sets live singletons through game.Static and sends
 * scripted input through game.Do, whose final "show" returns the screen dump the assertions
 * search. Win and Lose end a mission by setting agents' hit points to zero and waiting for the
 * balance screen, and Screens picks the newest list of open screens out of that dump. Saved
 * progress is read from GameContextModel, either directly or after game.Restart.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ResultTests
{
    /// <summary>
    /// Looks up the component of the type named BattleAgent on a game object through dynamic
    /// dispatch, so callers can reach its BaseData; callers pass the hero or the entries of
    /// AIContext's Monsters.
    /// </summary>
    static dynamic Agent(Launch game, dynamic go) { return go.GetComponent(game.Type("BattleAgent")); }

    /// Kills every enemy of the mission through its BattleAgent's death path and waits for the balance screen.
    static string Win(Launch game)
    {
        var ai = game.Static("AIContext", "Instance");
        // Runs at most 20 rounds: each round zeroes the hit points of the monsters present at that
        // moment and then waits a second. The loop stops as soon as group_all_killed turns true,
        // so monsters that appear after one round are caught by the next.
        for (int i = 0; i < 20 && !(bool)game.Static("GameContextModel", "Instance").group_all_killed; i++)
        {
            // ToList takes a snapshot of Monsters first, so the loop walks that copy rather than
            // the live collection.
            foreach (var m in ((IEnumerable)ai.Monsters).Cast<dynamic>().ToList()) Agent(game, m).BaseData.Hp = 0;
            game.Do("wait 1");
        }
        // Twelve seconds give the game time to move from the fight to the balance screen, and the
        // returned dump is what callers assert on.
        return game.Do("wait 12", "show");
    }

    static string Lose(Launch game)
    {
        // A loss comes from zeroing the hero's hit points alone, followed by the same 12 second
        // wait that Win uses.
        Agent(game, game.Static("AIContext", "Instance").Hero).BaseData.Hp = 0;
        return game.Do("wait 12", "show");
    }

    /// <summary>
    /// Strips carriage returns, then takes the last line that starts with "screens " and has more
    /// after it, so when one output holds several dumps the newest wins; Last throws if there is
    /// none. The whole line comes back, for example "screens UI_shooting01 UI_pause01", which is
    /// why tests match it with EndsWith or Contains.
    /// </summary>
    static string Screens(string shown) { return shown.Replace("\r", "").Split('\n').Last(l => l.StartsWith("screens ") && l.Length > 8); }

    /// <summary>
    /// The rate test searches this static list of strings for names such as Rate and
    /// CloseFeatureView.
    /// </summary>
    static List<string> Calls(Launch game) { return (List<string>)game.Static("UnityEngine.AndroidActivity", "Calls"); }

    [Fact]
    public void PauseResumesRestartsAndGoesBackToTheMap()
    {
        var game = MissionTests.InMission();
        // Pausing stacks UI_pause01 over UI_shooting01 and sets Time.timeScale to 0, and at the
        // start the pause screen lists the mission's tasks with progress 0/5.
        var shown = game.Do("tap stop01", "wait 1", "show");
        Assert.EndsWith("UI_shooting01 UI_pause01", Screens(shown));
        Assert.Contains("UI_pause01/task01/txttaskname \"Complete the mission\"", shown);
        Assert.Contains("UI_pause01/task02/txttaskvalue \"0/5\"", shown);
        Assert.Equal(0f, (float)game.Static("UnityEngine.Time", "timeScale"));
        // Resume takes the pause screen away and puts timeScale back to 1.
        shown = game.Do("tap resume_button", "wait 1", "show");
        Assert.EndsWith("UI_shooting01", Screens(shown));
        Assert.Equal(1f, (float)game.Static("UnityEngine.Time", "timeScale"));

        // Restart reloads the Main scene, whose loading screen waits for a tap before the same
        // mission, MissionInfo_01, runs again.
        shown = game.Do("tap stop01", "wait 1", "tap restart_button", "wait 4", "show");
        Assert.Contains("TAP TO START", shown);
        Assert.Equal("Main", (string)game.Static("UnityEngine.Application", "loadedLevelName"));
        shown = game.Do("tap loading", "wait 3", "show");
        Assert.EndsWith("UI_shooting01", Screens(shown));
        Assert.Equal("MissionInfo_01", (string)game.Static("AIContext", "Instance").MissionID);

        // Back leaves for a scene whose name starts with Menu and shows the mission list.
        shown = game.Do("tap stop01", "wait 1", "tap back_button", "wait 4", "show");
        Assert.EndsWith("UI_mission01", Screens(shown));
        Assert.StartsWith("Menu", (string)game.Static("UnityEngine.Application", "loadedLevelName"));
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void AWinShowsAndSavesStarsRewardsAndUnlocksTheNextMission()
    {
        var game = MissionTests.InMission();
        var ai = game.Static("AIContext", "Instance");
        var shown = Win(game);
        // CurrentBucks and CurrentXp are read after the win because the balance screen must show
        // exactly these earnings.
        int bucks = ai.CurrentBucks, xp = ai.CurrentXp;
        Assert.Contains("UI_failandsuccess01", Screens(shown));
        Assert.Contains("txttitle \"MISSION COMPLETE\"", shown);
        Assert.Contains("txtcashvalue \"X " + bucks + "\"", shown);
        Assert.Contains("txtexpvalue \"+ " + xp + "\"", shown);
        Assert.Contains("txtbagvalue \"X 1\"", shown);
        Assert.True(game.Logged("Flurry Bucks_Out: Mission_Completed, " + bucks));
        Assert.True(game.Logged("Flurry Level_Complete_First: MissionInfo_01"));
        // All three star slots must show the star03 sprite for a full win.
        foreach (var star in new[] { "star01", "star02", "star03" })
            Assert.Equal("star03", (string)game.Host.Find("UI_failandsuccess01/common/" + star).GetComponent(game.Type("UISprite")).spriteName);
        // After a restart the saved values are checked: three stars, the finished tasks as
        // Task@Mission pairs, the next mission unlocked, one crate in the first of five slots, and
        // level 2, whose step uses 100 xp, so 130 xp earned would leave 30.
        game = game.Restart();
        var context = game.Static("GameContextModel", "Instance");
        Assert.Equal("3", (string)context.mission_stars);
        Assert.Equal("TaskInfo_01@MissionInfo_01,TaskInfo_07@MissionInfo_01,TaskInfo_04@MissionInfo_01", (string)context.mission_finish_tasks);
        Assert.Equal("MissionInfo_02", (string)context.mission_new_mission);
        Assert.Equal("1,0,0,0,0", (string)context.crates_storage_count);
        Assert.Equal("", (string)context.og_box_list);
        Assert.Contains("MissionInfo_01", (string)context.list_mission_completed);
        Assert.Equal(bucks, (int)context.bucks);
        Assert.Equal(2, (int)context.player_level);
        Assert.Equal(xp - 100, (int)context.exp_current);
    }

    [Fact]
    public void AReplayKeepsTheBestStarsAndPaysHalfTheBucks()
    {
        var game = MissionTests.InMission();
        Win(game);
        var context = game.Static("GameContextModel", "Instance");
        // This balance after the first win is the base that the replay's payment is added to.
        int bucks = context.bucks;
        // The balance screen's restart button replays the same mission once the loading screen is
        // tapped.
        game.Do("tap UI_failandsuccess01/buttons/restart", "wait 4", "tap loading", "wait 3");
        var ai = game.Static("AIContext", "Instance");
        var hero = Agent(game, ai.Hero).BaseData;
        // With the hero at a quarter of HpLimit the replay ends with fewer stars, which the check
        // on the third star sprite confirms.
        hero.Hp = hero.HpLimit / 4;
        var shown = Win(game);
        Assert.Equal("MissionInfo_01", (string)ai.MissionID);
        Assert.NotEqual("star03", (string)game.Host.Find("UI_failandsuccess01/common/star03").GetComponent(game.Type("UISprite")).spriteName);
        // A replay pays half of CurrentBucks, cut down by the int cast: 75 earned gives (int)37.5,
        // so 37 is shown and added.
        Assert.Contains("txtcashvalue \"X " + (int)(ai.CurrentBucks * 0.5f) + "\"", shown);
        Assert.Equal(bucks + (int)(ai.CurrentBucks * 0.5f), (int)context.bucks);
        // The saved stars stay at 3, the best result so far, while the stored crates still grow
        // from 1 to 2.
        Assert.Equal("3", (string)context.mission_stars);
        Assert.Equal("MissionInfo_02", (string)context.mission_new_mission);
        Assert.Equal("2,0,0,0,0", (string)context.crates_storage_count);
    }

    [Fact]
    public void ALossShowsTheFailureScreenAndSavesNoProgress()
    {
        var game = MissionTests.InMission();
        var ai = game.Static("AIContext", "Instance");
        // All monsters are killed before the hero dies, so CurrentBucks holds a positive amount;
        // the CurrentBucks > 0 check keeps the 20% checks from passing on zero.
        foreach (var m in ((IEnumerable)ai.Monsters).Cast<dynamic>().ToList()) Agent(game, m).BaseData.Hp = 0;
        game.Do("wait 1");
        var shown = Lose(game);
        Assert.Contains("txttitle \"MISSION FAILED\"", shown);
        Assert.True((int)ai.CurrentBucks > 0);
        // A loss pays 20% of the bucks and the xp, truncated: 42 bucks give (int)8.4, so 8.
        Assert.Contains("txtcashvalue \"X " + (int)(ai.CurrentBucks * 0.2f) + "\"", shown);
        Assert.Contains("txtexpvalue \"+ " + (int)(ai.CurrentXp * 0.2f) + "\"", shown);
        // The loss screen's retry button is active and no ok_button object exists at all.
        Assert.True((bool)game.Host.Find("UI_failandsuccess01/buttons/retry").activeSelf);
        Assert.Null(game.Host.Find("UI_failandsuccess01/buttons/ok_button"));
        var context = game.Static("GameContextModel", "Instance");
        // Only the 20% share is credited, while the stars and the completed list stay empty and
        // MissionInfo_01 stays the next mission.
        Assert.Equal((int)(ai.CurrentBucks * 0.2f), (int)context.bucks);
        Assert.Equal("", (string)context.mission_stars);
        Assert.Equal("", (string)context.list_mission_completed);
        Assert.Equal("MissionInfo_01", (string)context.mission_new_mission);
    }

    [Fact]
    public void ALevelGainedOpensTheLevelUpDialogAndPaysItsGolds()
    {
        var game = MissionTests.InMission();
        var shown = Win(game);
        // The first win lifts the player to level 2, opens UI_levelup01 and credits its 7 golds at
        // once.
        Assert.Contains("UI_levelup01", Screens(shown));
        Assert.Contains("UI_levelup01/txtlvvalue \"2\"", shown);
        Assert.Contains("UI_levelup01/txtmoneyvalue \"+7\"", shown);
        Assert.Equal(7, (int)game.Static("GameContextModel", "Instance").golds);
        // Closing the dialog and receiving leave golds at 7, so the reward is not paid a second
        // time.
        shown = game.Do("tap close", "wait 1", "tap receive_button", "wait 3", "show");
        Assert.EndsWith("UI_failandsuccess01", Screens(shown));
        Assert.Equal(7, (int)game.Static("GameContextModel", "Instance").golds);
    }

    [Fact]
    public void TheRatePromptComesOnceAndRateOpensTheStorePage()
    {
        var game = MissionTests.InMission();
        // With player_level set to 60 the win also opens UI_enjoy01 over the balance screen, and
        // the last FeatureView call recorded is CloseFeatureView.
        game.Static("GameContextModel", "Instance").player_level = 60;
        var shown = Win(game);
        Assert.EndsWith("UI_failandsuccess01 UI_enjoy01", Screens(shown));
        Assert.Equal("CloseFeatureView", Calls(game).Last(c => c.EndsWith("FeatureView")));
        // Tapping rate records a Rate call and closes the prompt.
        shown = game.Do("tap rate", "wait 2", "show");
        Assert.Contains("Rate", Calls(game));
        Assert.EndsWith("UI_failandsuccess01", Screens(shown));
        // A second win in the same session shows no prompt, and is_rate is still true after a
        // restart.
        game.Do("tap UI_failandsuccess01/buttons/restart", "wait 4", "tap loading", "wait 3");
        Assert.DoesNotContain("UI_enjoy01", Screens(Win(game)));
        Assert.True((bool)game.Restart().Static("GameContextModel", "Instance").is_rate);
    }

    [Theory]
    [InlineData(true, "back", "Menu", "UI_mission01")]
    [InlineData(true, "goshop", "Menu", "UI_shop01")]
    [InlineData(true, "ok_button", "Main", null)]
    [InlineData(false, "upgrade", "Menu", "UI_weapon01")]
    [InlineData(false, "retry", "Main", null)]
    public void TheBalanceScreenLeadsOn(bool win, string button, string scene, string screen)
    {
        var game = MissionTests.InMission();
        var context = game.Static("GameContextModel", "Instance");
        context.player_level = 60;
        // With is_rate already true, UI_enjoy01 does not open over the balance screen's buttons.
        context.is_rate = true;
        if (win) Win(game); else Lose(game);
        var shown = game.Do("tap UI_failandsuccess01/buttons/" + button, "wait 5", "show");
        Assert.StartsWith(scene, (string)game.Static("UnityEngine.Application", "loadedLevelName"));
        // Buttons that lead to Menu end on the named screen there; those that reload Main show the
        // loading screen, then ok_button starts MissionInfo_02 and retry starts MissionInfo_01
        // again.
        if (scene == "Menu") Assert.EndsWith(screen, Screens(shown));
        else
        {
            Assert.Contains("TAP TO START", shown);
            Assert.EndsWith("UI_shooting01", Screens(game.Do("tap loading", "wait 3", "show")));
            Assert.Equal(button == "ok_button" ? "MissionInfo_02" : "MissionInfo_01", (string)game.Static("AIContext", "Instance").MissionID);
        }
        Assert.False(game.Logged("Exception"));
    }
}
