/*
 * Checks mission objectives, hazards, supports, bosses and indicators on a running mission. Most
 * tests enter through MenuTests.Veteran and MissionTests.Start, often with a newer mission
 * unlocked, and then read the AIContext and GameContextModel singletons through Ctx and Gcm.
 * Events are forced directly: an agent's Hp is set to 0 or below, or the hero or an enemy is moved
 * onto a spot. The test then polls with bounded waits until a state flag flips. Most tests end by
 * asserting that nothing containing "Exception" reached the log.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ObjectiveTests
{
    static dynamic Ctx(Launch g) { return g.Static("AIContext", "Instance"); }
    static dynamic Gcm(Launch g) { return g.Static("GameContextModel", "Instance"); }
    static dynamic V3(Launch g, float x, float y, float z) { return g.New("UnityEngine.Vector3", x, y, z); }
    static dynamic Agent(Launch g, dynamic go) { return go.GetComponent(g.Type("BattleAgent")); }
    /// <summary>
    /// Copies the AIContext monster list into an array at call time. Killing enemies while looping
    /// over a fresh copy does not touch the list being walked.
    /// </summary>
    static dynamic[] Monsters(Launch g) { return ((System.Collections.IEnumerable)Ctx(g).Monsters).Cast<object>().Select(o => (dynamic)o).ToArray(); }
    /// From the menu into the mission named id (unlocked as the newest).
    static Launch Mission(string id, string icon)
    {
        var game = MenuTests.Veteran();
        // The id is written as the newest mission before Start taps the map, so the icon named for
        // that mission can be reached.
        Gcm(game).mission_new_mission = id;
        MissionTests.Start(game, icon);
        return game;
    }

    /// <summary>
    /// Reads the mission clock as mm:ss and turns it into seconds. For example, "04:55" gives 4 *
    /// 60 + 55 = 295. A missing clock fails with the whole screen text as the message.
    /// </summary>
    static int Seconds(string shown) { var m = Regex.Match(shown, "txttime01 \"(\\d\\d):(\\d\\d)\""); Assert.True(m.Success, shown); return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value); }

    [Fact]
    public void TheTimerCountsDownAndTheHeroDyingLosesTheMission()
    {
        var game = Mission("MissionInfo_02", "map02/D_4/icon");
        int s1 = Seconds(game.Do("show")), s2 = Seconds(game.Do("wait 3", "show"));
        // Two readings three seconds apart must differ by 2 to 4 seconds, which allows for
        // rounding at a second boundary. The first reading must be within ten seconds of 300.
        Assert.InRange(s1 - s2, 2, 4);
        Assert.InRange(s1, 290, 300);

        var hero = Agent(game, Ctx(game).Hero);
        hero.BaseData.Hp = 1;
        var enemy = Monsters(game).First();
        // The enemy is put back 1 m from the hero every half second, for at most ten seconds.
        // Either may have moved in between, and the loop stops as soon as HeroDead is set.
        for (int i = 0; i < 20 && !(bool)Ctx(game).HeroDead; i++)
        {
            enemy.transform.position = Ctx(game).Hero.transform.position + V3(game, 1, 0, 0);
            game.Do("wait 0.5");
        }
        Assert.True((bool)Ctx(game).HeroDead);
        Assert.Contains("UI_failandsuccess01", game.Do("wait 8", "show"));
        // og_result false records the loss that the result screen shows.
        Assert.False((bool)Gcm(game).og_result);
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void AnOpenedChestSendsItsItemToTheCollectCounterAndAClearedPartOpensTheDoor()
    {
        var game = Mission("MissionInfo_02", "map02/D_4/icon");
        Assert.Contains("txtcollectcount \"0/2\"", game.Do("show"));
        // Chests are found by their TrashManager Index. Index 0 is the chest of the first part,
        // and standing on it for five seconds opens it.
        var chest = game.All("TrashManager").First(t => (int)t.Index == 0);
        Ctx(game).Hero.transform.position = chest.transform.position;
        game.Do("wait 5");
        Assert.True((bool)Gcm(game).trash_n_opened[0]);
        Assert.Contains("txtcollectcount \"1/2\"", game.Do("wait 3", "show"));

        // Killing every enemy clears the part, so door 0 opens and currentPartIndex moves to 1.
        // Stepping on the door's trigger point then closes it behind the hero and moves the index
        // to 2.
        foreach (var m in Monsters(game)) Agent(game, m).BaseData.Hp = 0;
        game.Do("wait 3");
        Assert.True((bool)Gcm(game).door_n_opened[0]);
        var door = Ctx(game).MapDoors[0];
        Assert.True((bool)door.IsOpen);
        Assert.Equal(1, (int)Ctx(game).currentPartIndex);
        Ctx(game).Hero.transform.position = door.TriggerPoint.transform.position;
        game.Do("wait 3");
        Assert.True((bool)Gcm(game).door_n_closed[0]);
        Assert.Equal(2, (int)Ctx(game).currentPartIndex);
        game.Do("wait 8");
        // After eight seconds the next part must have spawned live enemies. A cleared part does
        // not end the mission.
        Assert.Contains(Monsters(game), m => Agent(game, m).BaseData.Hp > 0);
        foreach (var m in Monsters(game)) Agent(game, m).BaseData.Hp = 0;
        Ctx(game).Hero.transform.position = game.All("TrashManager").First(t => (int)t.Index == 1).transform.position;
        game.Do("wait 5");
        Assert.True((bool)Ctx(game).CurrentTrashOpened[1]);
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void APartWithoutAChestOpensItsDoorOnceItsEnemiesAreDead()
    {
        var game = MenuTests.Veteran();
        // The middle part's chest goes to the last part: the three parts hold one, no and two chests.
        var rows = ((System.Collections.IEnumerable)game.Static("StaticDataManager", "Instance").SpawnInfo.Data).Cast<dynamic>();
        // SpawnInfo_504 is the row moved here. Its part_index changes before the mission starts,
        // so the map is built from the edited row.
        rows.First(r => (string)r.ID == "SpawnInfo_504").part_index = 3;
        Gcm(game).mission_new_mission = "MissionInfo_05";
        MissionTests.Start(game, "map02/D_10/icon");
        Ctx(game).Hero.transform.position = game.All("TrashManager").First(t => (int)t.Index == 0).transform.position;
        game.Do("wait 5");
        foreach (var m in Monsters(game)) Agent(game, m).BaseData.Hp = 0;
        game.Do("wait 3");
        Ctx(game).Hero.transform.position = Ctx(game).MapDoors[0].TriggerPoint.transform.position;
        game.Do("wait 3");
        Assert.Equal(2, (int)Ctx(game).currentPartIndex);
        // The second part's enemies may spawn over time. Every second, for at most twenty seconds,
        // any that are present are killed, until door 1 opens without a chest in that part.
        for (int i = 0; i < 20 && !(bool)Gcm(game).door_n_opened[1]; i++)
        {
            foreach (var m in Monsters(game)) Agent(game, m).BaseData.Hp = 0;
            game.Do("wait 1");
        }
        Assert.True((bool)Gcm(game).door_n_opened[1]);
        Assert.True((bool)Ctx(game).MapDoors[1].IsOpen);
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void OpeningTheFirstDoorLeavesTheNextDoorsLightsRed()
    {
        var game = MenuTests.Veteran();
        Gcm(game).mission_new_mission = "MissionInfo_04";
        // As in the game's art, every bridge's lights use the bridge prefab's materials.
        dynamic bridge = game.Type("UnityEngine.Resources").GetMethod("Load", new[] { typeof(string), typeof(Type) }).Invoke(null, new object[] { "_MapParts/Cube/Cube_Bridge_01", game.Type("UnityEngine.GameObject") });
        Func<dynamic, string, dynamic> light = (go, name) => go.transform.Find(name).GetComponent(game.Type("UnityEngine.Renderer"));
        Assert.NotNull(light(bridge, "red").sharedMaterial);
        Assert.NotNull(light(bridge, "green").sharedMaterial);
        MissionTests.Start(game, "map02/E_8/icon");
        for (int i = 0; i < 30 && !(bool)Ctx(game).MapDoors[0].IsOpen; i++)
        {
            foreach (var m in Monsters(game)) Agent(game, m).BaseData.Hp = 0;
            game.Do("wait 1");
        }
        Assert.True((bool)Ctx(game).MapDoors[0].IsOpen);
        game.Do("wait 0.5");
        // Reads the shared material colour of a named light on a given door as text. The result
        // can be compared with Color.green and Color.red printed the same way.
        Func<int, string, string> colour = (door, name) => light(Ctx(game).MapDoors[door].gameObject, name).sharedMaterial.color.ToString();
        string green = game.Static("UnityEngine.Color", "green").ToString(), red = game.Static("UnityEngine.Color", "red").ToString();
        Assert.Equal(green, colour(0, "green"));
        Assert.Equal(red, colour(1, "red"));
        // Door 1 must still show red on both lights after door 0 turned green. This would fail if
        // opening a door recoloured a material that every bridge shares.
        Assert.Equal(red, colour(1, "green"));
    }

    [Fact]
    public void SupportsHealAndHurtEnemiesAndTheirCountsDropAndPersist()
    {
        var game = MenuTests.Veteran();
        Gcm(game).hero_support1_ID = "support_01";
        Gcm(game).hero_support2_ID = "support_02";
        MissionTests.Start(game);
        var hero = Agent(game, Ctx(game).Hero);
        // At half health a heal is visible as a rise in Hp.
        hero.BaseData.Hp = hero.BaseData.HpLimit / 2;
        float before = hero.BaseData.Hp;
        var shown = game.Do("tap skillbt01", "wait 1", "show");
        Assert.True((float)hero.BaseData.Hp > before, shown);
        // The first support's counter drops from 3 to 2 on the HUD. The saved list of support
        // counts starts with the same 2.
        Assert.Contains("txtsupportcount01 \"2\"", shown);
        Assert.StartsWith("2,", (string)Gcm(game).list_own_supports_num);

        var enemy = Monsters(game).First();
        var ea = Agent(game, enemy);
        float ehp = ea.BaseData.Hp;
        game.Do("tap skillbt02", "wait 0.2");
        // The enemy is pinned 1 m beside the hero for three seconds, 15 steps of 0.2 s, so
        // whatever the second support placed can reach it.
        for (int i = 0; i < 15; i++) { enemy.transform.position = Ctx(game).Hero.transform.position + V3(game, 1, 0, 0); game.Do("wait 0.2"); }
        Assert.True((float)ea.BaseData.Hp < ehp);
        Assert.Equal(1, (int)Gcm(game).og_mine_used);
        Assert.Equal("2,2,1,1,3", (string)Gcm(game).list_own_supports_num);
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void AnOilDrumExplodesAndHurtsWhatIsNear()
    {
        var game = MissionTests.InMission();
        var drum = game.All("OilDrumManager").First();
        var enemy = Monsters(game).First();
        var ea = Agent(game, enemy);
        float ehp = ea.BaseData.Hp;
        enemy.transform.position = drum.transform.position + V3(game, 1, 0, 0);
        // Hp below zero makes the drum explode. The enemy is held 1 m from it for three seconds,
        // and the explosion is counted once in st_oildrum_explode.
        Agent(game, drum.gameObject).BaseData.Hp = -1;
        for (int i = 0; i < 10; i++) { enemy.transform.position = drum.transform.position + V3(game, 1, 0, 0); game.Do("wait 0.3"); }
        Assert.Equal(1, (int)Gcm(game).st_oildrum_explode);
        Assert.True((float)ea.BaseData.Hp < ehp);
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void AnEnemyCrateAndAWorldPickupAreCollected()
    {
        // A fixed seed puts the crate on an enemy that dies before the last, so the mission is still on.
        var game = MenuTests.Veteran();
        // UnityEngine.Random.InitState is reached by reflection and called before the mission
        // starts, so spawning and drop choices repeat from run to run.
        game.Type("UnityEngine.Random").GetMethod("InitState").Invoke(null, new object[] { 1 });
        MissionTests.Start(game);
        dynamic dropper = null;
        // Each half second, for at most thirty seconds, the test looks for an enemy carrying a
        // DropManager. While none appears, every enemy is killed so that later spawn rows bring
        // more.
        for (int i = 0; i < 60 && dropper == null; i++)
        {
            dropper = Monsters(game).FirstOrDefault(m => m.GetComponent(game.Type("DropManager")) != null);
            if (dropper == null) foreach (var m in Monsters(game)) Agent(game, m).BaseData.Hp = 0;
            if (dropper == null) game.Do("wait 0.5");
        }
        Assert.NotNull(dropper);
        game.Do("wait 0.5");
        Agent(game, dropper).BaseData.Hp = 0;
        var shown = game.Do("wait 4", "show");
        Assert.False(string.IsNullOrEmpty((string)Gcm(game).og_box_list));
        Assert.Contains("txtbagcount \"1\"", shown);

        // A bare object on layer 13 with a sphere collider is put half a metre from the hero.
        // Within two seconds it must be inactive or destroyed. A destroyed Unity object converts
        // to false, and og_items_num must reach 1.
        dynamic pickup = game.New("UnityEngine.GameObject", "pickup");
        pickup.layer = 13;
        pickup.AddComponent(game.Type("UnityEngine.SphereCollider"));
        pickup.transform.position = Ctx(game).Hero.transform.position + V3(game, 0.5f, 0, 0);
        shown = game.Do("wait 2", "show");
        Assert.False((bool)pickup.activeSelf && (bool)pickup);
        Assert.Equal(1, (int)Gcm(game).og_items_num);
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void AnEnemyWhoseDropAgentHoldsNoItemDiesWithoutADrop()
    {
        var game = MissionTests.InMission();
        var enemy = Monsters(game).First();
        // The added DropAgent holds no item. The enemy must still die, leave the monster list
        // within a second and log no exception.
        enemy.AddComponent(game.Type("DropAgent"));
        Agent(game, enemy).BaseData.Hp = 0;
        game.Do("wait 1");
        Assert.DoesNotContain(enemy, Monsters(game));
        Assert.False(game.Logged("Exception"));
    }

    /// <summary>
    /// Reads the private instance field named indicator by reflection. This is the pointer object a
    /// ThingIndicator shows while its thing is off screen.
    /// </summary>
    static dynamic Pointer(Launch g, dynamic thing) { return ((object)thing).GetType().GetField("indicator", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(thing); }
    static bool OnScreen(Launch g, dynamic go)
    {
        dynamic cam = g.Static("UnityEngine.Camera", "main");
        var v = cam.WorldToViewportPoint(go.transform.position);
        // Viewport coordinates run from 0 to 1 across the screen, and z must be positive for the
        // point to be in front of the camera. A point exactly on an edge counts as off screen.
        return v.x > 0 && v.x < 1 && v.y > 0 && v.y < 1 && v.z > 0;
    }

    [Fact]
    public void OffScreenIndicatorsPointAtChestsAndDoors()
    {
        var game = Mission("MissionInfo_02", "map02/D_4/icon");
        var chest = game.All("ThingIndicator").First(t => t.ThingType.ToString() == "Trash" && (int)t.GetComponent(game.Type("TrashManager")).Index == 0);
        var door = game.All("ThingIndicator").First(t => t.ThingType.ToString() == "Door");
        // From the corner at (-8, 0, -8) the chest is off screen, so its pointer shows. The door's
        // pointer stays hidden because the part is not yet cleared.
        Ctx(game).Hero.transform.position = V3(game, -8, 0, -8);
        game.Do("wait 1");
        Assert.False(OnScreen(game, chest.gameObject));
        Assert.True((bool)Pointer(game, chest).activeSelf);
        Assert.False((bool)Pointer(game, door).activeSelf);

        // Standing on the chest puts it on screen and hides its pointer. The four-second wait then
        // lets it open.
        Ctx(game).Hero.transform.position = chest.transform.position;
        game.Do("wait 1");
        Assert.True(OnScreen(game, chest.gameObject));
        Assert.False((bool)Pointer(game, chest).activeSelf);
        game.Do("wait 4");
        foreach (var m in Monsters(game)) Agent(game, m).BaseData.Hp = 0;
        Ctx(game).Hero.transform.position = V3(game, -8, 0, -8);
        game.Do("wait 2");
        Assert.False(OnScreen(game, door.gameObject));
        // Once the part is cleared the off-screen door gets a pointer. The opened chest's pointer
        // stays hidden even though the chest is off screen again.
        Assert.True((bool)Pointer(game, door).activeSelf);
        Assert.False((bool)Pointer(game, chest).activeSelf);
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void TheRobotWalksItsPathAndTheDefenseIsWon()
    {
        var game = Mission("MissionInfo_03", "map02/C_6/icon");
        var robot = Ctx(game).ProtectedItem;
        Assert.NotNull(robot);
        var log = new System.Text.StringBuilder();
        // Each second, for at most 120 seconds, all enemies are killed, and the hero steps onto
        // the door once it is open and unused. A line with the robot's position and the door's
        // state is recorded each second and becomes the failure message if og_robot_end never
        // comes.
        for (int i = 0; i < 120 && !(bool)Gcm(game).og_robot_end; i++)
        {
            foreach (var m in Monsters(game)) Agent(game, m).BaseData.Hp = 0;
            var door = Ctx(game).MapDoors[0];
            if ((bool)door.Opened && !(bool)door.Used) Ctx(game).Hero.transform.position = door.TriggerPoint.transform.position;
            game.Do("wait 1");
            log.Append(i + " " + robot.transform.position + " part " + Ctx(game).currentPartIndex + " open " + door.Opened + " used " + door.Used + "\n");
        }
        Assert.True((bool)Gcm(game).og_robot_end, log.ToString());
        Assert.Contains("UI_failandsuccess01", game.Do("wait 8", "show"));
        Assert.True((bool)Gcm(game).og_result);
        Assert.False(game.Logged("Exception"));
    }

    /// A point of the boss's part, 7 m from its middle on the side away from the boss.
    static dynamic Away(Launch g, dynamic boss)
    {
        dynamic part = g.Static("MapGenerater", "Instance").OnlyMapParts[1].transform.position;
        // The height difference is zeroed, so the step is horizontal and the point keeps the
        // part's height. For example, with the part middle at (0, 0, 10) and the boss at (0, 2,
        // 8), d is (0, 0, 2) and the point is (0, 0, 17).
        dynamic d = part - boss.transform.position; d.y = 0;
        // When the boss stands within 1 m of the middle the direction is too short to normalise
        // reliably, so +x is used instead.
        if (d.magnitude < 1) d = V3(g, 1, 0, 0);
        return part + d.normalized * 7;
    }

    /// Kills the first part's enemies, goes through its door and waits for the boss run by the named AI.
    static dynamic Boss(Launch game, string ai)
    {
        var door = Ctx(game).MapDoors[0];
        dynamic boss = null;
        for (int i = 0; i < 60 && boss == null; i++)
        {
            // Only enemies without the named AI component are killed, so the boss survives once it
            // spawns. The door is used as soon as it opens, and the search is capped at sixty
            // one-second rounds.
            foreach (var m in Monsters(game)) if (m.GetComponent(game.Type(ai)) == null) Agent(game, m).BaseData.Hp = 0;
            if ((bool)door.Opened && !(bool)door.Used) Ctx(game).Hero.transform.position = door.TriggerPoint.transform.position;
            game.Do("wait 1");
            boss = Monsters(game).FirstOrDefault(m => m.GetComponent(game.Type(ai)) != null);
        }
        Assert.NotNull(boss);
        return boss;
    }

    [Fact]
    public void ABossSlamHurtsTheHero()
    {
        var game = Mission("MissionInfo_07", "map03/E_5/icon");
        Assert.Equal("Main", (string)game.Static("UnityEngine.Application", "loadedLevelName"));
        Assert.Equal("MissionInfo_07", (string)Ctx(game).MissionID);
        var hero = Agent(game, Ctx(game).Hero);
        hero.BaseData.HpLimit = 100000; hero.BaseData.Hp = 100000;
        var boss = Boss(game, "AIForB1");
        float hp = 0;
        // The hero is kept 7 m from the part's middle, away from the boss, for up to sixty seconds
        // until the boss logs its first skill. The hero's Hp is read at that moment as the
        // baseline.
        for (int i = 0; i < 600 && !game.Logged("Unity####@Skill_1"); i++) { Ctx(game).Hero.transform.position = Away(game, boss); game.Do("wait 0.1"); }
        hp = hero.BaseData.Hp;
        Assert.True(game.Logged("Unity####@Skill_1"));
        // After the first skill, Skill_4 is awaited for up to ten more seconds. A further 0.3 s
        // lets its damage land before Hp is compared.
        for (int i = 0; i < 100 && !game.Logged("Unity####@Skill_4"); i++) game.Do("wait 0.1");
        game.Do("wait 0.3");
        Assert.True(game.Logged("Unity####@Skill_4"));
        Assert.True((float)hero.BaseData.Hp < hp);
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void AKilledBossDiesOnce()
    {
        // Each pair runs a separate mission with a different boss AI, and the same single-death
        // checks apply to both.
        foreach (var (id, icon, ai) in new[] { ("MissionInfo_07", "map03/E_5/icon", "AIForB1"), ("MissionInfo_08", "map03/D_8/icon", "AIForB2") })
        {
            var game = Mission(id, icon);
            var boss = Boss(game, ai);
            var deathSounds = PlayTests.DeathSounds(game);
            Agent(game, boss).BaseData.Hp = 0;
            game.Do("wait 1");
            // With the death sound stretched to ten seconds, one busy source means the death ran
            // once. The kill counter must also stand at exactly 4.
            Assert.Equal(1, deathSounds());
            Assert.Equal(4, (int)Gcm(game).og_enemy_killed);
            Assert.False(game.Logged("Exception"));
        }
    }

    /// Taps a support button while an enemy stands next to the hero; true when the enemy lost hp.
    static bool SupportHurts(Launch game, string button)
    {
        var enemy = Monsters(game).First();
        var ea = Agent(game, enemy);
        float ehp = ea.BaseData.Hp;
        game.Do("tap " + button, "wait 0.2");
        // The enemy is held 1.5 m from the hero in 0.2 s steps for at most eight seconds, stopping
        // as soon as its Hp falls below the starting value.
        for (int i = 0; i < 40 && (float)ea.BaseData.Hp >= ehp; i++) { enemy.transform.position = Ctx(game).Hero.transform.position + V3(game, 1.5f, 0, 0); game.Do("wait 0.2"); }
        return (float)ea.BaseData.Hp < ehp;
    }

    [Fact]
    public void TheTurretBearAndFireTrapHurtEnemies()
    {
        var game = MenuTests.Veteran();
        Gcm(game).hero_support1_ID = "support_03";
        Gcm(game).hero_support2_ID = "support_04";
        MissionTests.Start(game);
        Assert.True(SupportHurts(game, "skillbt01"));
        Assert.Equal(1, (int)Gcm(game).og_sentry_used);
        Assert.True(SupportHurts(game, "skillbt02"));
        Assert.Equal("3,3,0,0,3", (string)Gcm(game).list_own_supports_num);
        Assert.False(game.Logged("Exception"));

        // After the restart the saved counts read the same. The support change and the
        // seven-second wait then repeat Veteran's startup before the next mission.
        game = game.Restart();
        Assert.Equal("3,3,0,0,3", (string)Gcm(game).list_own_supports_num);
        Gcm(game).hero_support1_ID = "support_05";
        game.Do("wait 7");
        MissionTests.Start(game);
        Assert.True(SupportHurts(game, "skillbt01"));
        Assert.Equal("3,3,0,0,2", (string)Gcm(game).list_own_supports_num);
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void BlastsHandTheirPooledWarningBackAndPoisonTakesAnyAreaShape()
    {
        var game = MissionTests.InMission();
        // A one-object cache for the warning projector is added to the spawner. This lets the
        // blasts below take their warnings from the pool.
        PlayTests.Pool(game, path: "Item/WarnProjector");
        var hero = Agent(game, Ctx(game).Hero);
        hero.BaseData.HpLimit = 100000; hero.BaseData.Hp = 100000;
        var item = Enum.Parse(game.Type("SkillCastorType"), "Item");
        // All enemies are moved 40 m off, and only the first is placed 1.5 m from the hero, so the
        // three skills have a single target near them.
        foreach (var m in Monsters(game)) m.transform.position = Ctx(game).Hero.transform.position + V3(game, 0, 0, 40);
        Monsters(game).First().transform.position = Ctx(game).Hero.transform.position + V3(game, 1.5f, 0, 0);
        foreach (var id in new[] { "skill_bang", "skill_mine", "skill_bear" }) game.New("Skill", id, item).Emit(hero);
        game.Do("wait 3");
        // Counts the spawner's active cached objects whose name starts with WarnProjector. All
        // three must still exist, which a destroyed Unity object would fail through its false bool
        // conversion.
        var pooled = ((System.Collections.Hashtable)game.Static("_Spawner", "spawner").activeCachedObjects).Keys.Cast<dynamic>().Where(o => o.name.StartsWith("WarnProjector")).ToArray();
        Assert.Equal(3, pooled.Length);
        Assert.All(pooled, p => Assert.True((bool)p));

        var poison = game.New("Skill", "skill_poison", item);
        // The poison skill is given the Point area shape before it is emitted. The hero standing
        // at the emitting point must lose Hp within a tenth of a second.
        poison.skillModel.AOE = "Point";
        float hp = hero.BaseData.Hp;
        poison.Emit(hero);
        game.Do("wait 0.1");
        Assert.True((float)hero.BaseData.Hp < hp);
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void ACarExplodesAndHurtsTheHeroNearIt()
    {
        var game = MissionTests.InMission();
        var car = game.All("CarManager").First();
        var hero = Agent(game, Ctx(game).Hero);
        float hp = hero.BaseData.Hp;
        // The hero stands 2 m from the car along z when the car's Hp goes below zero. Three
        // seconds later the car object is inactive, and a DamagedCar is found either as a clone or
        // under its own name.
        Ctx(game).Hero.transform.position = car.transform.position + V3(game, 0, 0, 2);
        Agent(game, car.gameObject).BaseData.Hp = -1;
        game.Do("wait 3");
        Assert.True((float)hero.BaseData.Hp < hp);
        Assert.False((bool)car.gameObject.activeSelf);
        Assert.Contains("DamagedCar", game.Do("find DamagedCar(Clone)") + game.Do("find DamagedCar"));
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void AGasEnemyLeavesAPoisonPoolThatHurtsTheHero()
    {
        var game = Mission("MissionInfo_04", "map02/E_8/icon");
        var hero = Agent(game, Ctx(game).Hero);
        hero.BaseData.HpLimit = 100000; hero.BaseData.Hp = 100000;
        var door = Ctx(game).MapDoors[0];
        dynamic gas = null;
        for (int i = 0; i < 60 && gas == null; i++)
        {
            // Enemies are killed only while the first part is current. Those of the second part
            // survive, so one of them whose BloodstainManager is poisonous can be found.
            foreach (var m in Monsters(game)) if ((int)Ctx(game).currentPartIndex == 1) Agent(game, m).BaseData.Hp = 0;
            if ((bool)door.Opened && !(bool)door.Used) Ctx(game).Hero.transform.position = door.TriggerPoint.transform.position;
            game.Do("wait 1");
            gas = Monsters(game).FirstOrDefault(m => (int)Ctx(game).currentPartIndex == 2 && (bool)m.GetComponent(game.Type("BloodstainManager")).IsPoison);
        }
        Assert.NotNull(gas);
        var spot = gas.transform.position;
        // The hero stands 5 m off while the gas enemy dies. The hero's baseline Hp is read only
        // after the poison pool appears.
        Ctx(game).Hero.transform.position = spot + V3(game, 5, 0, 0);
        Agent(game, gas).BaseData.Hp = 0;
        game.Do("wait 0.5");
        Assert.Contains(game.All("BloodstainEffect"), b => (bool)b.IsPoison);
        float hp = hero.BaseData.Hp;
        // All other enemies are moved 30 m away. Any Hp the hero loses over the next two seconds
        // on the spot then comes from the pool.
        foreach (var m in Monsters(game)) m.transform.position = spot + V3(game, 0, 0, 30);
        Ctx(game).Hero.transform.position = spot;
        game.Do("wait 2");
        Assert.True((float)hero.BaseData.Hp < hp);
        Assert.False(game.Logged("Exception"));
    }
}
