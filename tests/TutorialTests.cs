/*
 * Drives the game through its tutorial by scripted taps, waits and direct writes to game state,
 * and checks the hint text on screen and the tutorial flags held by the GameContextModel instance.
 * FirstMission plays the first mission up to its result screen and returns the running game, and
 * both tests continue from that point. The helpers reach game objects through reflection: KillAll
 * sets every monster's hp to zero, WalkTo moves the hero onto a target, and Message reads the text
 * under UIRoot/Other. After each Restart the tests fetch context again, so the flags they check
 * are the ones the new launch loaded.
 */
using System;
using System.Linq;
using Xunit;

public class TutorialTests
{
    static void KillAll(Launch game)
    {
        // ToList copies the monster list first, so the loop works over a snapshot taken before any
        // hp is set to zero.
        foreach (dynamic m in ((System.Collections.IEnumerable)game.Static("AIContext", "Instance").Monsters).Cast<object>().ToList())
            m.GetComponent(game.Type("BattleAgent")).BaseData.Hp = 0;
    }

    static void WalkTo(Launch game, dynamic place)
    {
        // The hero is placed directly on the target's position rather than walked there; the waits
        // that follow give the game frames to react.
        game.Static("AIContext", "Instance").Hero.transform.position = place.transform.position;
    }

    static string Message(Launch game) { return game.Do("show UIRoot/Other"); }

    static Array FindAll(Launch game, string type)
    {
        // FindObjectsOfType(Type) is called through reflection because the type is only available
        // from the loaded game; it returns every loaded object of the named type.
        return (Array)((Type)game.Type("UnityEngine.Object")).GetMethod("FindObjectsOfType", new[] { typeof(Type) }).Invoke(null, new object[] { game.Type(type) });
    }

    /// A first start, through the tutorial's first mission (MissionInfo_01) to its result screen.
    static Launch FirstMission()
    {
        var game = new Launch();
        game.Do("wait 7", "tap CombinedMenu/Touch_Map", "wait 4", "tap loading", "wait 3");
        var context = game.Static("GameContextModel", "Instance");
        Assert.Equal("MissionInfo_01", (string)game.Static("AIContext", "Instance").MissionID);
        Assert.Contains("Drag the left stick to move.", Message(game));
        // Pressing and releasing move01 clears the left-stick step, which Tut_IsLeft confirms
        // after the wait.
        game.Do("press move01", "release move01", "wait 3");
        Assert.True((bool)context.Tut_IsLeft);
        Assert.Contains("Drag the right stick to aim and fire.", Message(game));
        game.Do("press move02", "release move02", "wait 1");
        // With no monsters left, the aim step ends and the game moves on to the weapon hint.
        KillAll(game);
        game.Do("wait 3");
        Assert.Contains("Tap the gun to change weapons.", Message(game));
        game.Do("tap changebullets", "wait 3");
        Assert.True((bool)context.Tut_IsChangeGun);
        // The first launch owns one gun: the step teaches the button; the second gun comes from the starter crate.
        Assert.Equal("handgun_01", (string)context.current_gun);
        KillAll(game);
        game.Do("wait 3");
        Assert.Contains("Tap the heal to get your health back.", Message(game));
        game.Do("tap skillbt01", "wait 1");
        Assert.True((bool)context.Tut_IsSupport);
        Assert.Contains("Go through the gate.", Message(game));
        // This is the gate step: the hero is placed on TriggerPoint, the remaining monsters are
        // killed, and the long wait lets the result screen appear.
        WalkTo(game, game.Host.Find("TriggerPoint"));
        game.Do("wait 5");
        KillAll(game);
        game.Do("wait 15");
        return game;
    }

    [Fact]
    public void TheThreeTutorialMissionsTeachTheirStepsAndEndOnTheTutorialResult()
    {
        var game = FirstMission();
        var context = game.Static("GameContextModel", "Instance");
        Assert.Contains("UI_failandsuccess01/missiontitle/txttitle \"MISSION COMPLETE\"", game.Do("show"));
        Assert.True((bool)game.Host.Find("goshop(Clone)").activeInHierarchy);
        Assert.True((bool)context.tut_main_is_finish);
        // The flags are checked again after Restart, so they must have been saved and not only set
        // in memory.
        game = game.Restart();
        context = game.Static("GameContextModel", "Instance");
        Assert.True((bool)context.tut_main_is_finish);
        Assert.Equal(1, (int)context.st_finish_tutorial);

        // The menu's steps are done and the first real mission won: the map offers the collect mission.
        foreach (var flag in new[] { "tut_start_shop_is_finish", "tut_shop_is_finish", "tut_weapon_replace_is_finish", "tut_support_replace_is_finish", "tut_start_mission_is_finish", "tut_choose_mission_is_finish", "tut_check_mission_is_finish", "tut_skill_is_finish" })
            game.Type("GameContextModel").GetProperty(flag).SetValue(context, true);
        // mission_stars grows by one entry per finished mission, "3" here and "3,3" before the
        // third, and mission_new_mission names the mission to be started next.
        context.mission_stars = "3";
        context.mission_new_mission = "MissionInfo_02";
        context.daily_days = "2,0,0,0,0,0,0";
        game.Do("wait 7", "show UIRoot", "tap CombinedMenu/Touch_Map", "wait 3", "show UIRoot", "tap map02/D_4/icon", "wait 2", "tap panel01/start01", "wait 4", "tap loading", "wait 1");
        Assert.Equal("MissionInfo_02", (string)game.Static("AIContext", "Instance").MissionID);
        Assert.Contains("Open the chests and collect the items.", Message(game));
        game.Do("wait 3");
        // The chest whose Index is 0 is the walk target, and the arrow must already be showing
        // before the hero moves.
        dynamic chest = FindAll(game, "TrashManager").Cast<dynamic>().First(t => (int)t.Index == 0);
        Assert.True((bool)game.Host.Find("arrow(Clone)").activeInHierarchy);
        WalkTo(game, chest);
        game.Do("wait 5");
        // Reaching the chest and waiting five seconds is all the collect step needs for its flag
        // to be set.
        Assert.True((bool)context.tut_collect_is_finish);
        game = game.Restart();
        context = game.Static("GameContextModel", "Instance");
        Assert.True((bool)context.tut_collect_is_finish);

        context.mission_stars = "3,3";
        context.mission_new_mission = "MissionInfo_03";
        context.daily_days = "2,0,0,0,0,0,0";
        game.Do("wait 7", "tap CombinedMenu/Touch_Map", "wait 3", "tap map02/C_6/icon", "wait 2", "tap panel01/start01", "wait 4", "tap loading", "wait 1");
        Assert.Equal("MissionInfo_03", (string)game.Static("AIContext", "Instance").MissionID);
        Assert.Contains("Protect the robot", Message(game));
        // The stop button's collider stays disabled while the robot hint is shown; once the hint
        // box is gone after six seconds, the collider is enabled again.
        Assert.False((bool)game.Host.Find("panel01/stop01").collider.enabled);
        game.Do("wait 6");
        Assert.DoesNotContain("tutmsgbox", Message(game));
        Assert.True((bool)game.Host.Find("panel01/stop01").collider.enabled);
    }
    [Fact]
    public void TheMenuTutorialLeadsThroughShopCrateLoadoutMissionAndSkill()
    {
        var game = FirstMission();
        var context = game.Static("GameContextModel", "Instance");
        game.Do("tap goshop(Clone)", "wait 6");
        // Tapping goshop from the result screen loads the Menu level, where the rest of this test
        // runs.
        Assert.Equal("Menu", (string)game.Static("UnityEngine.Application", "loadedLevelName"));

        game.Do("tap Other/shopbtn(Clone)", "wait 3");
        // Opening the shop sets both shop flags at once.
        Assert.True((bool)context.tut_start_shop_is_finish);
        Assert.True((bool)context.tut_shop_is_finish);
        Assert.Contains("crate1/txtpacks \"Starter Crate\"", game.Do("show UIRoot/UI_shop01"));

        game.Do("tap crate1/statebutton", "wait 1");
        // A real 5.2-second pause on the clock separates the two taps on the crate's state button,
        // in addition to the in-game waits.
        System.Threading.Thread.Sleep(5200);
        game.Do("wait 2", "tap crate1/statebutton", "wait 7", "tap UI_box01/_bg", "wait 4.5", "tap UI_box01/_bg", "wait 4.5", "tap UI_box01/_bg", "wait 2");
        Assert.False((bool)context.tut_box);
        // Opening the starter crate adds the second gun, so only now does the player own two.
        Assert.Equal("handgun_01,machinegun_01", (string)context.list_own_guns);
        game.Do("key Escape", "wait 3");

        game.Do("tap day01/claim", "wait 2");
        Assert.True((bool)game.Host.Find("Other/arrow(Clone)").activeInHierarchy);
        game.Do("tap CombinedMenu/Touch_Gun", "wait 3");
        Assert.True((bool)game.Host.Find("Other/finger(Clone)").activeInHierarchy);
        Assert.True((bool)context.tut_weapon_replace_is_finish);
        // Dragging the first weapon list entry onto the second gun slot must equip machinegun_01
        // there.
        ShopTests.DragOnto(game, "weaponListView/0", "showman/gunbox02");
        Assert.Equal("machinegun_01", (string)context.hero_gun2_ID);
        game.Do("tap gunlist/supportlisttitlebg", "wait 2");
        Assert.True((bool)context.tut_tap_to_support_is_finish);
        // The third support entry lands in the second support slot as support_03.
        ShopTests.DragOnto(game, "supportListView/2", "showman/supportbox02");
        Assert.True((bool)context.tut_support_replace_is_finish);
        Assert.Equal("support_03", (string)context.hero_support2_ID);

        game.Do("key Escape", "wait 3", "tap CombinedMenu/Touch_Skill", "wait 3");
        Assert.Contains("Spend your skill point.", Message(game));
        game.Do("tap Other/icon01(Clone)", "wait 2");
        Assert.True((bool)context.tut_skill_is_finish);

        game.Do("key Escape", "wait 3", "tap CombinedMenu/Touch_Map", "wait 3");
        Assert.True((bool)context.tut_start_mission_is_finish);
        Assert.Contains("Choose the next mission.", Message(game));
        game.Do("tap map02/C_2/icon", "wait 2");
        Assert.True((bool)context.tut_choose_mission_is_finish);
        Assert.Contains("Check the mission and start it.", Message(game));
        game.Do("tap panel01/start01", "wait 4");
        Assert.True((bool)context.tut_check_mission_is_finish);

        context = game.Restart().Static("GameContextModel", "Instance");
        foreach (var flag in new[] { "tut_main_is_finish", "tut_start_shop_is_finish", "tut_shop_is_finish", "tut_weapon_replace_is_finish", "tut_tap_to_support_is_finish", "tut_support_replace_is_finish", "tut_skill_is_finish", "tut_start_mission_is_finish", "tut_choose_mission_is_finish", "tut_check_mission_is_finish" })
            Assert.True((bool)((Type)context.GetType()).GetProperty(flag).GetValue(context), flag);
        Assert.False((bool)context.tut_box);
    }
}
