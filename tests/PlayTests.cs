/*
 * Gives the mission-play tests short dynamic wrappers for the AIContext and GameContextModel
 * singletons, the hero and a BattleAgent. Each test runs on a fresh mission from
 * MissionTests.InMission or MenuTests.Veteran. EnemyInFront clears the ground by moving every
 * enemy but one to a far row and placing that one straight ahead of the hero. DeathSounds and Pool
 * are internal and are reused by the objective tests: one makes enemy death sounds countable, the
 * other adds an object cache to the mission's spawner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// Playing a mission: the map, spawning, moving, firing, reloading, switching guns, kills, the enemy's chase, the camera, sound and pooling.
public class PlayTests
{
    static dynamic AI(Launch game) { return game.Static("AIContext", "Instance"); }
    static dynamic Context(Launch game) { return game.Static("GameContextModel", "Instance"); }
    static dynamic Hero(Launch game) { return game.Host.Find("Mission/Hero"); }
    /// <summary>
    /// The component is looked up by type name, so BattleAgent need not be resolved as a Type
    /// first.
    /// </summary>
    static dynamic Agent(dynamic go) { return go.GetComponent("BattleAgent"); }
    static dynamic V(Launch game, float x, float y, float z) { return game.New("UnityEngine.Vector3", x, y, z); }

    /// Sets up an enemy a few metres in front of the hero and moves the other enemies to the far part.
    static dynamic EnemyInFront(Launch game, float distance = 4f)
    {
        var monsters = ((IEnumerable<dynamic>)AI(game).Monsters).ToList();
        var hero = Hero(game).transform.position;
        // The other enemies stand in a row at z 28, 2 m apart, from x -4 for the second enemy
        // onward. The first enemy is then placed level with the hero, distance metres further
        // along z. The list must hold at least one enemy.
        for (int i = 1; i < monsters.Count; i++) monsters[i].transform.position = V(game, -6f + 2 * i, 0f, 28f);
        monsters[0].transform.position = V(game, (float)hero.x, 0f, (float)hero.z + distance);
        return monsters[0];
    }

    /// <summary>
    /// Reads an instance field whether it is public or not.
    /// </summary>
    static object Field(object o, string name) { return o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(o); }

    /// <summary>
    /// Hp is cast to int, so a fractional value is truncated.
    /// </summary>
    static int Hp(dynamic go) { return (int)Agent(go).BaseData.Hp; }

    /// Gives the enemies' death sound a length, so that each time it plays it keeps a sound source busy, and counts those sources.
    internal static Func<int> DeathSounds(Launch game)
    {
        var sound = game.Static("SoundManager", "Instance");
        object clip = sound.fx_zombiedie;
        // The length is set through the clip's property by reflection. Each play then keeps a
        // sound source busy for ten seconds, so the returned count equals the number of plays in
        // that window.
        clip.GetType().GetProperty("length").SetValue(clip, 10f);
        // A source counts only when it holds this very clip and is still playing.
        return () => ((IEnumerable<dynamic>)sound.AS).Count(a => a.clip == clip && (bool)a.isPlaying);
    }

    [Fact]
    public void ImpactsFollowTheDamageCritAndHpRules()
    {
        var game = MissionTests.InMission();
        var data = game.Static("StaticDataManager", "Instance");
        var context = Context(game);
        var enemy = EnemyInFront(game, 30f);
        var agent = Agent(enemy);
        var weaponType = Enum.Parse(game.Type("SkillCastorType"), "Weapon");
        dynamic weapon = ((IEnumerable<dynamic>)data.Weapon.Data).First(w => (string)w.ID == "handgun_01");
        dynamic item = ((IEnumerable<dynamic>)data.ItemInfo.Data).First(i => (string)i.Weapon_ID == "handgun_01");
        // The gun's level is its entry in the owned-level list at the same index as its item in
        // the owned-gun list. For example, guns "x,y" with levels "2,5" give level 5 for y. An
        // item not owned gives level 1.
        int level = Array.IndexOf(((string)context.list_own_guns).Split(','), (string)item.ID) is var ix && ix >= 0 ? int.Parse(((string)context.list_own_guns_level).Split(',')[ix]) : 1;
        // dmg_list holds one damage per level, indexed from level 1. For example, "10,14,18" at
        // level 2 gives 14.
        int dmg = int.Parse(((string)weapon.dmg_list).Split(',')[level - 1]);
        float increase = (float)context.skill_weapon_dmg_increase;
        Func<string, dynamic> impact = id => ((IEnumerable<dynamic>)data.Impact.Data).First(m => (string)m.ID == id);
        // Each hit builds an Impact from the model and a handgun skill. It is installed on the
        // enemy's agent, with a clone of the enemy's own BaseData as the second argument.
        Action<dynamic> hit = model => game.New("Impact", model, game.New("Skill", "skill_handgun_01", "handgun_01", weaponType)).Install(agent, agent.BaseData.Clone());

        // A crit chance pushed to -1 rules out a crit, and 1 further down forces one. This makes
        // both damage cases deterministic.
        context.skill_crit_increase = -1f;
        int hp = Hp(enemy);
        hit(impact("impact_weapon_dmg"));
        game.Do("wait 0.1");
        // The expected loss is the truncated weapon damage times 1 plus the increase. For example,
        // 14 with an increase of 0.25 gives 17, and a crit doubles it before truncation to 35.
        Assert.Equal(hp - (int)(dmg * (1 + increase)), Hp(enemy));
        Assert.False((bool)agent.BaseData.isCri);

        context.skill_crit_increase = 1f;
        hp = Hp(enemy);
        hit(impact("impact_weapon_dmg"));
        game.Do("wait 0.1");
        Assert.Equal(hp - (int)(dmg * (1 + increase) * 2), Hp(enemy));
        Assert.True((bool)agent.BaseData.isCri);

        for (int i = 0; i < 4; i++) hit(impact("impact_heal"));
        game.Do("wait 0.1");
        // Four heals in a row end exactly at HpLimit. Healing never goes above the limit.
        Assert.Equal((int)agent.BaseData.HpLimit, Hp(enemy));

        var model = game.New("ImpactModel");
        // A hand-built one-off impact on the dmg property whose expression adds 7 to the target's
        // dmg. It must change attack only, leaving Hp at the limit.
        model.ID = "impact_test_atk"; model.target_prop = "dmg"; model.condition = "true"; model.type = "OneOff"; model.count = 1; model.exp = "Target.dmg + 7";
        int atk = (int)agent.BaseData.dmg;
        hit(model);
        game.Do("wait 0.1");
        Assert.Equal(atk + 7, (int)agent.BaseData.dmg);
        Assert.Equal((int)agent.BaseData.HpLimit, Hp(enemy));
    }

    [Fact]
    public void TheMapIsBuiltFromTheMissionRow()
    {
        var game = MissionTests.InMission();
        var map = game.Static("MapGenerater", "Instance");
        var names = ((IEnumerable<dynamic>)map.MapPartsIncludeWall).Select(p => (string)p.name).ToList();
        // MissionInfo_01: map_start Cube_A#A1, map_refs A_P1#B_P1, map_gates Cube_Bridge_01
        Assert.Equal(new[] { "Cube_A", "Cube_Bridge_01", "Cube_B" }, ((IEnumerable<dynamic>)map.MapParts).Select(p => (string)p.name));
        // Six wall pieces are built around the three parts. These are listed in
        // MapPartsIncludeWall, while MapParts holds only the walkable parts in order.
        Assert.Equal(6, names.Count(n => n == "Cube_Wall"));
        Assert.Equal("Cube_A", (string)map.StartPart.name);
        Assert.Single((IEnumerable<dynamic>)AI(game).MapDoors);
        Assert.Contains("Mission/Hero active=True position=(0.0, 0.0, -6.0)", game.Do("find Hero"));
    }

    [Fact]
    public void EnemiesChestsAndTheRobotSpawnByTheirRows()
    {
        var game = MissionTests.InMission();
        var monsters = ((IEnumerable<dynamic>)AI(game).Monsters).ToList();
        // SpawnInfo_123: 2 at S1; SpawnInfo_124: 5 at S2 or S3; SpawnInfo_125 waits for group_n_killed[1]>=3
        Assert.Equal(7, monsters.Count);
        Assert.Equal(Enumerable.Range(1, 7).Select(i => "Enemy_" + i), monsters.Select(m => (string)m.name));
        Assert.Equal(2, monsters.Count(m => Math.Abs((float)m.transform.position.x + 6) < 2 && Math.Abs((float)m.transform.position.z - 5) < 2));
        Assert.Equal(7, (int)Context(game).og_enemy_count);
        game.Do("wait 2");
        // Two seconds later there are still 7. No one has been killed, so the third row's
        // condition is not yet met.
        Assert.Equal(7, ((IEnumerable<dynamic>)AI(game).Monsters).Count());

        game = MissionTests.InMission("map02/D_4/icon", "MissionInfo_02");
        Assert.Equal(2, game.All("TrashManager").Length);
        Assert.Equal(3, ((IEnumerable<dynamic>)AI(game).Monsters).Count());

        game = MenuTests.Veteran();
        // The robot's row waits for the first kill.
        var rows = ((System.Collections.IEnumerable)game.Static("StaticDataManager", "Instance").SpawnInfo.Data).Cast<dynamic>();
        // The robot row's condition is rewritten before the mission starts. The robot is absent
        // until one enemy dies and present with a RobotManager a second later.
        rows.First(r => (string)r.ID == "SpawnInfo_302").gen_condition = "og_enemy_killed>=1";
        Context(game).mission_new_mission = "MissionInfo_03";
        MissionTests.Start(game, "map02/C_6/icon");
        Assert.Null(AI(game).ProtectedItem);
        Agent(AI(game).Monsters[0]).BaseData.Hp = 0;
        game.Do("wait 1");
        Assert.NotNull(AI(game).ProtectedItem);
        Assert.NotNull(AI(game).ProtectedItem.GetComponent("RobotManager"));
    }

    [Fact]
    public void TheLeftStickMovesTheHeroAndTheCameraFollows()
    {
        var game = MissionTests.InMission();
        // The only near enemy is 60 m away, so no fight takes place during the move.
        EnemyInFront(game, 60f);
        var hero = Hero(game).transform;
        var camera = game.Host.Find("Main Camera").transform;
        float z = (float)hero.position.z, cz = (float)camera.position.z, offset = (float)camera.position.z - z;
        // Three upward drags on the left stick must push the hero more than 1 m along z. Half a
        // second later the camera keeps its starting z offset to one decimal, so it has moved
        // forward too.
        game.Do("drag move01 0 100", "drag move01 0 100", "drag move01 0 100");
        Assert.True((float)hero.position.z > z + 1f, "hero z " + (float)hero.position.z);
        game.Do("wait 0.5");
        Assert.Equal(offset, (float)camera.position.z - (float)hero.position.z, 1);
        Assert.True((float)camera.position.z > cz + 0.5f);
    }

    [Fact]
    public void FiringAtAnEnemyDropsBulletsAndItsHp()
    {
        var game = MissionTests.InMission();
        var enemy = EnemyInFront(game);
        int hp = Hp(enemy);
        // Holding the fire button for a second must spend ammo, lower the enemy's Hp and put a
        // negative damage number under HUD.
        var shown = game.Do("press move02", "wait 1", "release move02", "wait 0.5", "show");
        Assert.DoesNotContain("txtcount01 \"12/12\"", shown);
        Assert.True(Hp(enemy) < hp, "hp " + Hp(enemy));
        Assert.Matches("HUD/.*\"-\\d+\"", shown);
        Assert.True((bool)Context(game).og_handgun_used);
    }

    [Fact]
    public void OnALowDeviceABulletStillHurtsTheOilDrumItHits()
    {
        var game = MissionTests.InMission();
        EnemyInFront(game, 60f);
        // On the Low run level the drum 4 m ahead must still take bullet damage, shown by its Hp
        // dropping below 40.
        AI(game).runLevel = (dynamic)Enum.Parse(game.Type("RunLevel"), "Low");
        var drum = game.All("OilDrumManager").First().gameObject;
        drum.transform.position = Hero(game).transform.position + V(game, 0f, 0f, 4f);
        game.Do("press move02", "wait 1", "release move02");
        Assert.True(Hp(drum) < 40, "hp " + Hp(drum));
    }

    [Fact]
    public void AreaSkillsHitWhatTheirShapeCovers()
    {
        var game = MissionTests.InMission();
        var enemy = EnemyInFront(game, 12f);
        var area = game.New("UnityEngine.GameObject", "area");
        area.transform.position = Hero(game).transform.position;
        var enemies = Enum.Parse(game.Type("SkillEffectLayer"), "EnemyLayer");
        // Each shape is added to an unrotated object at the hero's feet and targets only the enemy
        // layer. Its forward is +z, toward the enemy.
        Func<string, dynamic> add = type => { dynamic aoe = area.AddComponent(game.Type(type)); aoe.EffectLayers = (dynamic)enemies; return aoe; };
        Func<dynamic, bool> hits = aoe => ((IEnumerable<dynamic>)aoe.GetBattleAgents(area.transform)).Any(a => a == Agent(enemy));
        var line = add("LineSkillAOE");
        // A 20 m line reaches the enemy 12 m ahead.
        line.RaycastDistance = 20f;
        Assert.True(hits(line));

        var sector = add("SectorSkillAOE");
        enemy.transform.position = area.transform.position + V(game, 0f, 0f, 3f);
        Assert.True(hits(sector));
        enemy.transform.position = area.transform.position + V(game, 0f, 0f, -3f);
        // The sector covers the enemy 3 m in front but not 3 m behind.
        Assert.False(hits(sector));

        // An enemy's blow, from an object that already carries its sphere, reaches the hero beside it.
        var hero = Agent(Hero(game));
        int hp = Hp(Hero(game));
        enemy.transform.position = Hero(game).transform.position + V(game, 1f, 0f, 0f);
        var blow = game.New("UnityEngine.GameObject", "blow");
        blow.AddComponent(game.Type("SphereSkillAOE"));
        dynamic attack = blow.AddComponent(game.Type("CommonAttack"));
        // The attack is set up with an enemy skill and the enemy as caster. The hero, 1 m away,
        // must lose Hp within a tenth of a second.
        attack.Init(game.New("Skill", "skill_enemy_attack_01", Enum.Parse(game.Type("SkillCastorType"), "Enemy")), Agent(enemy));
        game.Do("wait 0.1");
        Assert.True(Hp(Hero(game)) < hp);
    }

    [Fact]
    public void TheGunReloadsWhenEmptyAndByTheButton()
    {
        var game = MissionTests.InMission();
        EnemyInFront(game, 60f);
        var store = game.Static("ShootingStore", "Instance");
        // Four and a half seconds of fire empties the 12-round magazine and starts the reload. The
        // reload flag is private and is read through Field, and 3.5 s later the magazine is full
        // again.
        game.Do("press move02", "wait 4.5", "release move02");
        Assert.True((bool)Field(store, "isColdTime"));
        Assert.Contains("txtcount01 \"0/12\"", game.Do("show"));
        Assert.Contains("txtcount01 \"12/12\"", game.Do("wait 3.5", "show"));
        // Tapping the reload button after half a second of fire starts the same reload as an empty
        // magazine does.
        game.Do("press move02", "wait 0.5", "release move02", "tap reloadbullets");
        Assert.True((bool)Field(store, "isColdTime"));
        Assert.Contains("txtcount01 \"12/12\"", game.Do("wait 3.5", "show"));
        // Firing on while the switch restarts a reload runs one reload, which a second switch starts over.
        game.Do("press move02", "wait 4.5", "tap changebullets", "wait 0.5", "release move02", "wait 1", "tap changebullets");
        // Two seconds after the second switch the magazine is still empty. It is full 1.5 s later,
        // so the reload restarted from that switch.
        Assert.Contains("txtcount01 \"0/12\"", game.Do("wait 2", "show"));
        Assert.Contains("txtcount01 \"12/12\"", game.Do("wait 1.5", "show"));
    }

    [Fact]
    public void TheGunSwitches()
    {
        var game = MenuTests.Veteran();
        var context = Context(game);
        context.list_own_guns = "handgun_01,machinegun_01";
        context.list_own_guns_level = "1,1";
        context.list_own_guns_count = "1,1";
        // Two guns are owned at level 1, with the machine gun in the second slot. Switching
        // changes current_gun and shows the machine gun's 30-round magazine.
        context.hero_gun2_ID = "machinegun_01";
        MissionTests.Start(game);
        string gun = context.current_gun;
        var shown = game.Do("tap changebullets", "wait 0.5", "show");
        Assert.NotEqual(gun, (string)context.current_gun);
        Assert.Contains("txtcount01 \"30/30\"", shown);
    }

    [Fact]
    public void AKilledEnemyCountsAndPaysXp()
    {
        var game = MissionTests.InMission();
        var context = Context(game);
        int total = (int)context.st_enemy_killed_total;
        var agent = Agent(EnemyInFront(game));
        var deathSounds = DeathSounds(game);
        // Three seconds of fire kills the enemy 4 m ahead. The kill shows as one death sound, one
        // kill this mission, one more lifetime kill and 6 enemies left of 7.
        game.Do("press move02", "wait 3", "release move02");
        Assert.True((int)agent.BaseData.Hp <= 0);
        Assert.Equal(1, deathSounds());
        Assert.Equal(1, (int)context.og_enemy_killed);
        Assert.Equal(total + 1, (int)context.st_enemy_killed_total);
        Assert.Equal(6, ((IEnumerable<dynamic>)AI(game).Monsters).Count());
        Assert.Matches("txtxpcount \"[1-9]\\d*\"", game.Do("wait 3", "show"));
    }

    [Fact]
    public void AnEnemyChasesAndHitsTheHero()
    {
        var game = MissionTests.InMission();
        var hero = Hero(game);
        // The baseline is HpLimit, so any hit shows as Hp below the hero's full health.
        int hp = (int)Agent(hero).BaseData.HpLimit;
        var enemy = EnemyInFront(game, 6f);
        // The enemy picks a random spot near its target; this one goes straight for the hero.
        object brain = enemy.GetComponent("AIForEnemy2");
        brain.GetType().GetField("randomOffset", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(brain, V(game, 0f, 0f, 0f));
        var bloods = game.Host.Find("UIRoot/Bloods").GetComponent("UIPanel");
        float z = (float)enemy.transform.position.z;
        // Waits in 0.3 s steps, for at most fifteen seconds, until the hero is hurt. By then the
        // enemy must have closed at least 2 m along z.
        for (int i = 0; i < 50 && Hp(hero) >= hp; i++) game.Do("wait 0.3");
        Assert.True(Hp(hero) < hp);
        Assert.True((float)enemy.transform.position.z < z - 2f);
        game.Do("wait 0.1");
        // The blood overlay's alpha is above zero after the hit. The HUD's Hp text starts with the
        // hero's current Hp.
        Assert.True((float)bloods.alpha > 0f);
        Assert.Contains("txthp \"" + Hp(hero) + "/", game.Do("show"));
    }

    [Fact]
    public void AnEnemyThatSpotsTheHeroAlertsTheEnemiesNearItWhateverTheirAI()
    {
        var game = MenuTests.Veteran();
        // The first row's two enemies are bosses, run by another AI than the zombies beside them.
        var rows = ((System.Collections.IEnumerable)game.Static("StaticDataManager", "Instance").SpawnInfo.Data).Cast<dynamic>();
        rows.First(r => (string)r.ID == "SpawnInfo_123").EnemyInfo_ID = "Boss_01";
        MissionTests.Start(game);
        var monsters = ((IEnumerable<dynamic>)AI(game).Monsters).ToList();
        Func<dynamic, dynamic> brain = m => m.GetComponent("AIForEnemy2");
        var boss = monsters.First(m => m.GetComponent("AIForB1") != null);
        // Takes two zombies that are still wandering. Their IsWander turning false below is the
        // sign that they were alerted.
        var pair = monsters.Where(m => brain(m) != null && (bool)brain(m).IsWander).Take(2).ToList();
        // Every enemy is first moved to the far row, so only the three placed next are near the
        // hero.
        for (int i = 0; i < monsters.Count; i++) monsters[i].transform.position = V(game, -6f + 2 * i, 0f, 28f);
        var hero = Hero(game).transform.position;
        // The first sees the hero 8 m away; the boss and the second stand within 5 m of it, the second out of the hero's sight.
        pair[0].transform.position = hero + V(game, 0f, 0f, 8f);
        boss.transform.position = hero + V(game, 0f, 0f, 10f);
        pair[1].transform.position = hero + V(game, 0f, 0f, 12.5f);
        game.Do("wait 0.2");
        // Within 0.2 s both zombies stop wandering. The second is 4.5 m from the first and 12.5 m
        // from the hero, so only an alert passed through the boss's group could reach it.
        Assert.False((bool)brain(pair[0]).IsWander);
        Assert.False((bool)brain(pair[1]).IsWander);
        Assert.False(game.Logged("Exception"));
    }

    [Fact]
    public void MusicAndSoundFollowTheOptions()
    {
        foreach (var on in new[] { true, false })
        {
            var game = MenuTests.Veteran();
            Context(game).music_option = on;
            Context(game).sound_option = on;
            MissionTests.Start(game);
            var sound = game.Static("SoundManager", "Instance");
            // A clip counts as playing only while a source holds that clip and is playing it. Both
            // the music and a one-shot effect must follow the options, on or off.
            Func<object, bool> playing = clip => ((IEnumerable<dynamic>)sound.AS).Any(a => a.clip != null && a.clip == clip && (bool)a.isPlaying);
            Assert.Equal(on, playing(sound.m_ingame));
            sound.PlayOneShot(sound.fx_handgun);
            Assert.Equal(on, playing(sound.fx_handgun));
        }
    }

    [Fact]
    public void PoolsReuseTheirObjects()
    {
        var game = MissionTests.InMission();
        var spawner = game.Type("_Spawner");
        Func<string, dynamic> spawn = path => spawner.GetMethod("Spawn", new[] { typeof(string) }).Invoke(null, new object[] { path });
        Action<object> recover = go => spawner.GetMethod("Recovery").Invoke(null, new[] { go });
        var first = spawn("UIPart/flare");
        // A recovered object is deactivated, and the next spawn of the same path hands the same
        // object back, active again.
        recover(first);
        Assert.False((bool)first.activeSelf);
        Assert.Same(first, spawn("UIPart/flare"));
        Assert.True((bool)first.activeSelf);

        var pool = game.Type("GameObjectPool_");
        // The static pool is initialised before use. An object pushed back is the one the next
        // pull of that path returns.
        pool.GetMethod("Init").Invoke(null, null);
        var pulled = pool.GetMethod("Pull").Invoke(null, new object[] { "UIPart/flare" });
        pool.GetMethod("Push").Invoke(null, new[] { pulled });
        Assert.Same(pulled, pool.GetMethod("Pull").Invoke(null, new object[] { "UIPart/flare" }));
    }

    /// Adds to the mission's _Spawner a cache of one object, of the prefab or of the Resources path.
    internal static void Pool(Launch game, object prefab = null, string path = null)
    {
        var spawner = game.Static("_Spawner", "spawner");
        dynamic cache = game.New("ObjectCache");
        // A cache of one object is made from either a prefab or a Resources path and initialised.
        // It is then appended to the spawner's caches.
        cache.prefab = (dynamic)prefab; cache.path = path; cache.cacheSize = 1;
        cache.Initialize();
        var caches = (Array)spawner.caches;
        // The caches array cannot grow, so a copy one longer is made with the new cache last. For
        // example, 3 caches become 4, with the new one at index 3.
        var more = Array.CreateInstance(game.Type("ObjectCache"), caches.Length + 1);
        caches.CopyTo(more, 0);
        more.SetValue(cache, caches.Length);
        spawner.caches = (dynamic)more;
    }

    [Fact]
    public void PooledBulletsFlyTheirFullDistanceAgainAndAGunBulletStopsAtTheEnemyItHits()
    {
        var game = MissionTests.InMission();
        var enemy = EnemyInFront(game, 60f);
        // Bullets start 1 m above the hero's feet.
        var start = Hero(game).transform.position + V(game, 0f, 1f, 0f);
        var spawn = game.Type("_Spawner").GetMethod("Spawn", new[] { game.Type("UnityEngine.GameObject") });
        dynamic bullet = null;
        Func<dynamic> fire = null;
        foreach (var type in new[] { "GrenadeBullet", "GunBullet" })
        {
            dynamic prefab = game.New("UnityEngine.GameObject", type);
            prefab.SetActive(false);
            // The prefab is inactive before its bullet script is added at 10 m/s and before it is
            // pooled.
            prefab.AddComponent(game.Type(type)).Speed = 10f;
            Pool(game, prefab);
            fire = () => { dynamic b = spawn.Invoke(null, new object[] { prefab }); b.transform.position = start; return b; };
            bullet = fire();
            game.Do("wait 1");
            Assert.False((bool)bullet.activeSelf);
            // After a one-second flight the bullet is back in the pool, and the next spawn returns
            // the same object. It must stay active for a further 0.2 s and go inactive again after
            // a full second, so the reused bullet flies its whole distance again.
            Assert.Same(bullet, fire());
            game.Do("wait 0.2");
            Assert.True((bool)bullet.activeSelf, type);
            game.Do("wait 1");
            Assert.False((bool)bullet.activeSelf);
        }
        // The GunBullet pass is the last one through the loop, so fire now spawns it. With the
        // enemy 3 m ahead at 10 m/s the bullet reaches it in 0.3 s and must be inactive by then.
        enemy.transform.position = V(game, (float)start.x, 0f, (float)start.z + 3f);
        fire();
        game.Do("wait 0.3");
        Assert.False((bool)bullet.activeSelf);
    }
}
