/*
 * Keeps the battle HUD state for the shooting scene: the current gun and its magazine, the reload,
 * support and test-gun timers, bag and collection counts, and the hero's battle agent. Execute
 * takes UI and game actions by type, changes the [Binding] fields and the shared GameContextModel
 * statistics, then calls EmitChange so bound views refresh. GetInitState exposes the same fields
 * at start. BeforeStartScene must run before any shooting action, because it fills the gun and
 * support maps that most cases index and resets the per-run counters. Timers run as coroutines
 * started through AIContext.Instance.Run; setting a force...CloseCountdown flag makes its
 * coroutine stop on the next step, and the coroutine clears that flag when it ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A store whose [Binding] fields make up the view state. Only one battle's worth of state is held
/// at a time, so the fields are reset by BeforeStartScene and Action_StartScene rather than by
/// building a new instance.
/// </summary>
public class ShootingStore : UFStore<ShootingStore> {

    private float health = 1;
    private float remainingBullets;
    private float remainingTime = 60;
    private float lastFireTime = -1;
    private int boxCount;

    private bool shooting;

		[Binding]
		private int support1Count = 0;
		[Binding]
		private int support2Count = 0;

		[Binding]
		private string gunID = GameContextModel.Instance.hero_gun1_ID;

		[Binding]
		private GunPose gunPose = GunPose.Gun1;

		[Binding]
		private bool isShooting = false;

		[Binding]
		private BattleAgent heroBattleAgent;

		[Binding]
		private bool isChangeTime = false;

		[Binding]
    private int bagCount = 0;

		private int collectionCount = 0;
		[Binding]
		private string collectionStr = "0/0";

		[Binding]
		float bulletProgress = 0;

		[Binding]
		bool isColdTime = false;

		[Binding]
		float coldTimeleft = 0;

		[Binding]
		float support01Progress = 0;
		[Binding]
		float support02Progress = 0;

		[Binding]
		bool isSupport01ColdTime = false;
		[Binding]
		bool isSupport02ColdTime = false;

		[Binding]
		int support01ColdTimeLeft = 0;
		[Binding]
		int support02ColdTimeLeft = 0;

		[Binding]
    private bool isCollection = false;

		[Binding]
		private bool isFirstSinceStartGame = false;

		[Binding]
		int og_xp = 0;

		[Binding]
		bool isUpdateOgXp = false;

		WeaponInfoModel testGunWM = null;
		ItemInfoModel testGunIIM = null;
		string prevGun = null;
		[Binding]
		bool isTestGunTime = false;
		bool forceTestGunCloseCountdown = false;
		[Binding]
		float testGunProgress = 0;

		bool forceCloseCountdown = false;
		bool forceSupport01CloseCountdown = false;
		bool forceSupport02CloseCountdown = false;

        int currentCart = 7;

		/// <summary>
		/// Rounds left per gun ID. It holds both equipped guns and, once used, the test gun.
		/// UpdateGunInfos refills it to a full magazine.
		/// </summary>
		[Binding]
		Dictionary<string,int> currentGunBullets = new Dictionary<string, int>();

		/// <summary>
		/// Text shown as "left/magazine", for example "5/12". It is "INF/INF" while the test gun is
		/// held.
		/// </summary>
		[Binding]
		string bulletStr = "0/0";

		/// <summary>
		/// Equipped gun ID to weapon data. Insertion order matters, because gun switching and the
		/// end of the test gun use positions in Keys and Values.
		/// </summary>
		Dictionary<string,WeaponInfoModel> gpToWm = new Dictionary<string, WeaponInfoModel>();

		Dictionary<string,WeaponInfoModel> gpToSupport = new Dictionary<string, WeaponInfoModel>();

		/// <summary>
		/// Item data keyed by item ID, covering both guns and both supports. The guns are added
		/// first, so their positions line up with gpToWm.
		/// </summary>
		[Binding]
		Dictionary<string,ItemInfoModel> gpToIIM = new Dictionary<string, ItemInfoModel>();

		/// <summary>
		/// Reload timer. It plays the reload animation, empties the HUD bar and counts the weapon's
		/// cold time down. The count runs faster with the quick-reload skill: with a 2 s cold time
		/// and skill_quick_reload 0.5, time drops 1.5 times as fast, so the reload ends after about
		/// 1.33 s.
		/// </summary>
		IEnumerator countdown() {
			AIContext.Instance.Hero.GetCachedComponent<HeroAnimation>().StartReload();
			isColdTime = true;
			bulletProgress = 0;
			bulletStr = 0+"/"+currentCart;
			yield return EmitChange();
			// Reads gpToWm[gunID] when the timer starts. If gunID is not in the map at that
			// moment, for example a test gun, this lookup throws.
			float t = InfoModelHelper.GetWeaponCurrentLevelColdTime(gpToWm[gunID]);
			coldTimeleft = t;
			while (t > 0) {
				// Set when the gun is switched mid-reload. Breaking out leaves t above zero, so
				// the refill below is skipped and the magazine stays empty.
				if(forceCloseCountdown){break;}
				t -= Time.deltaTime * (1f+GameContextModel.Instance.skill_quick_reload);
				coldTimeleft = t;
				yield return EmitChange();
				yield return null;
			}
			isColdTime = false;
			coldTimeleft = t;
			// The refill happens only when the countdown ran past zero and the current gun is
			// still an equipped gun. Otherwise the bullet count stays as it was.
			if(gpToWm.ContainsKey(gunID) && t < 0){
				currentGunBullets[gunID] = InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID]);
				currentCart = InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID]);
				bulletProgress = currentGunBullets[gunID]*1f/InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID]);
				bulletStr = currentGunBullets[gunID]+"/"+currentCart;
			}
			// Cleared here so that a flag raised for this reload does not cut short the next one.
			forceCloseCountdown = false;

			_.Log("countdown:", gunID);
			yield return EmitChange();
			AIContext.Instance.Hero.GetCachedComponent<HeroAnimation>().StopReload();
		}

		/// <summary>
		/// Cooldown for the first support slot. The cold time is truncated to whole seconds before
		/// counting down, while the progress divides by the untruncated cold time. A 7.8 s cold
		/// time therefore starts at t = 7, with progress near 0.9, and falls toward 0.
		/// </summary>
		IEnumerator support01Countdown() {

			isSupport01ColdTime = true;
			support01Progress = 0;
			yield return EmitChange();
			float t = (int)InfoModelHelper.GetWeaponCurrentLevelColdTime(gpToSupport[GameContextModel.Instance.hero_support1_ID]);
			support01ColdTimeLeft = (int)t;
			while (t > 0) {
				if(forceSupport01CloseCountdown){break;}
				t -= Time.deltaTime;
				support01ColdTimeLeft = (int)t;
				// Progress runs from near 1 down to 0 and is emitted once per step. The loop has
				// no separate frame yield, so each EmitChange sets the pace.
				support01Progress = (t/InfoModelHelper.GetWeaponCurrentLevelColdTime(gpToSupport[GameContextModel.Instance.hero_support1_ID]));
				yield return EmitChange();
			}
			forceSupport01CloseCountdown = false;
			isSupport01ColdTime = false;
			support01ColdTimeLeft = 0;
			// support01ColdTimeLeft is zero here, so this always sets the progress to 0.
			support01Progress = (support01ColdTimeLeft/InfoModelHelper.GetWeaponCurrentLevelColdTime(gpToSupport[GameContextModel.Instance.hero_support1_ID]));
			yield return EmitChange();
		}

		/// <summary>
		/// Same timer as support01Countdown, for the second support slot and its own flags.
		/// </summary>
		IEnumerator support02Countdown() {

			isSupport02ColdTime = true;
			support02Progress = 0;
			yield return EmitChange();
			float t = (int)InfoModelHelper.GetWeaponCurrentLevelColdTime(gpToSupport[GameContextModel.Instance.hero_support2_ID]);
			support02ColdTimeLeft = (int)t;
			while (t > 0) {
				if(forceSupport02CloseCountdown){break;}
				t -= Time.deltaTime;
				support02ColdTimeLeft = (int)t;
				support02Progress = (t/InfoModelHelper.GetWeaponCurrentLevelColdTime(gpToSupport[GameContextModel.Instance.hero_support2_ID]));
				yield return EmitChange();
			}
			forceSupport02CloseCountdown = false;
			isSupport02ColdTime = false;
			support02ColdTimeLeft = 0;
			support02Progress = (support02ColdTimeLeft/InfoModelHelper.GetWeaponCurrentLevelColdTime(gpToSupport[GameContextModel.Instance.hero_support2_ID]));
			yield return EmitChange();
		}

		/// <summary>
		/// Holds the test gun for the weapon's duration, then switches back to prevGun. progress
		/// starts at 1 and falls as t / duration, for example 0.5 at half of a 10 s duration.
		/// </summary>
		IEnumerator testGunCountdown() {
			isTestGunTime = true;
			testGunProgress = 1f;
			yield return  EmitChange();
			float t = testGunWM.duration;
			while (t > 0) {
				// Set by gun switch, reload or a new test gun. The switch back below still runs
				// after an early break.
				if(forceTestGunCloseCountdown){break;}
				t -= Time.deltaTime;
				testGunProgress = (t/testGunWM.duration);
				yield return null;
				yield return EmitChange();
			}
			forceTestGunCloseCountdown = false;
			isTestGunTime = false;
			testGunProgress = 0;

			// Finds prevGun's position among the equipped guns so that its pose can be read from
			// the matching position in gpToWm.Values.
			int i = gpToWm.Keys.ToList().IndexOf(prevGun);
			gunID = prevGun;
			gunPose = (GunPose)System.Enum.Parse(typeof(GunPose), gpToWm.Values.ToList()[i].gun_pose);
			GameContextModel.Instance.current_gun = gunID;
			currentCart = InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID]);
			// Shows the restored gun's own remaining rounds, which firing the test gun never
			// changed.
			bulletStr = currentGunBullets[gunID]+"/"+currentCart;

			// A reload started for the test gun is cancelled, so its refill does not apply to the
			// restored gun.
			if(isColdTime){
				forceCloseCountdown = true;
			}

			yield return EmitChange();
		}


    /// <summary>
    /// Rebuilds the gun and support lookups from the hero's current loadout and gives every
    /// equipped gun a full magazine. An empty gun slot is skipped. Both support slots are always
    /// looked up, so a missing support ID throws. If both gun slots hold the same ID, they collapse
    /// into one entry.
    /// </summary>
    public void UpdateGunInfos() {
			gpToIIM.Clear();
			gpToWm.Clear();
			gpToSupport.Clear();
			currentGunBullets.Clear();

			if(!string.IsNullOrEmpty(GameContextModel.Instance.hero_gun1_ID)){
				gpToIIM[GameContextModel.Instance.hero_gun1_ID] = getItemInfoModel(GameContextModel.Instance.hero_gun1_ID);
				gpToWm[GameContextModel.Instance.hero_gun1_ID] = getWeaponModel(gpToIIM[GameContextModel.Instance.hero_gun1_ID].Weapon_ID);
				currentGunBullets[GameContextModel.Instance.hero_gun1_ID] = InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[GameContextModel.Instance.hero_gun1_ID]);
			}
			if(!string.IsNullOrEmpty(GameContextModel.Instance.hero_gun2_ID)){
				gpToIIM[GameContextModel.Instance.hero_gun2_ID] = getItemInfoModel(GameContextModel.Instance.hero_gun2_ID);
				gpToWm[GameContextModel.Instance.hero_gun2_ID] = getWeaponModel(gpToIIM[GameContextModel.Instance.hero_gun2_ID].Weapon_ID);
				currentGunBullets[GameContextModel.Instance.hero_gun2_ID] = InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[GameContextModel.Instance.hero_gun2_ID]);
			}

			gpToIIM[GameContextModel.Instance.hero_support1_ID] = getItemInfoModel(GameContextModel.Instance.hero_support1_ID);
			gpToIIM[GameContextModel.Instance.hero_support2_ID] = getItemInfoModel(GameContextModel.Instance.hero_support2_ID);

			gpToSupport[GameContextModel.Instance.hero_support1_ID] = getWeaponModel(gpToIIM[GameContextModel.Instance.hero_support1_ID].Weapon_ID);
			gpToSupport[GameContextModel.Instance.hero_support2_ID] = getWeaponModel(gpToIIM[GameContextModel.Instance.hero_support2_ID].Weapon_ID);
   }

		/// <summary>
		/// Linear search of static weapon data. First() throws InvalidOperationException when no
		/// row has that ID.
		/// </summary>
		WeaponInfoModel getWeaponModel(string id){
			return StaticDataManager.Instance.Weapon.Data
				.Where(e=>e.ID==id).First();
		}

		/// <summary>
		/// Same lookup as getWeaponModel, over item data.
		/// </summary>
		ItemInfoModel getItemInfoModel(string id){
			return StaticDataManager.Instance.ItemInfo.Data
				.Where(e=>e.ID==id).First();
		}

		/// <summary>
		/// Static, so it outlives this instance. It is set once BeforeStartScene has begun, which
		/// stops the view-inside action from running the setup a second time.
		/// </summary>
		public static bool IsStartScene = false;

		/// <summary>
		/// Prepares a battle run. It reloads the loadout, clears the per-run statistics and
		/// achievement flags, chooses the gun and its pose, applies the mission's map settings and
		/// starts map generation, then waits frame by frame until the start part exists. After that
		/// it places the hero, sets the sky light and the support counts, and starts the in-game
		/// sound.
		/// </summary>
		IEnumerator BeforeStartScene (){
			IsStartScene = true;
			GameContextModel.PlayCount++;

			UpdateGunInfos ();

			Skill.ClearCache ();

			// Resets the per-mission door, group and trash tracking arrays in place, keeping their
			// lengths.
			Array.Clear (GameContextModel.Instance.group_n_all_killed, 0, GameContextModel.Instance.group_n_all_killed.Length);
			Array.Clear (GameContextModel.Instance.door_n_opened, 0, GameContextModel.Instance.door_n_opened.Length);
			Array.Clear (GameContextModel.Instance.door_n_closed, 0, GameContextModel.Instance.door_n_closed.Length);
			Array.Clear (GameContextModel.Instance.group_n_killed, 0, GameContextModel.Instance.group_n_killed.Length);
			Array.Clear (GameContextModel.Instance.trash_n_opened, 0, GameContextModel.Instance.trash_n_opened.Length);
			GameContextModel.Instance.og_items_get_all = false;
			GameContextModel.Instance.group_all_killed = false;
			GameContextModel.Instance.og_result = false;
			GameContextModel.Instance.og_box_list = string.Empty;
			GameContextModel.Instance.og_combo_count = 0;
			GameContextModel.Instance.og_enemy_count = 0;
			GameContextModel.Instance.og_enemy_killed = 0;
			GameContextModel.Instance.og_hero_hp = 0;
			GameContextModel.Instance.og_hp_left = 0;
			GameContextModel.Instance.og_items_num = 0;
			GameContextModel.Instance.og_protectItem_hp = 1;
			GameContextModel.Instance.og_robot_end = false;
			GameContextModel.Instance.og_time_used = 0;
			GameContextModel.Instance.og_only_assualt = 0;
			GameContextModel.Instance.og_only_handgun = 0;
			GameContextModel.Instance.og_only_shotgun = 0;
			GameContextModel.Instance.og_only_sniper = 0;
			GameContextModel.Instance.og_assualt_used = false;
			GameContextModel.Instance.og_handgun_used = false;
			GameContextModel.Instance.og_shotgun_used = false;
			GameContextModel.Instance.og_sniper_used = false;
			GameContextModel.Instance.og_ray_used = false;
			GameContextModel.Instance.og_lighter_used = false;
			GameContextModel.Instance.og_mine_used = 0;
			GameContextModel.Instance.og_sentry_used = 0;

			AIContext.Instance.CurrentXp = 0;
			AIContext.Instance.CurrentBucks = 0;

			isSupport01ColdTime = false;
			isSupport02ColdTime = false;
			isTestGunTime = false;
			isColdTime = false;
			bagCount = 0;
			og_xp = 0;

			// Before the main tutorial is finished, the hero always starts with gun 1 and a fixed
			// support stock.
			if (!GameContextModel.Instance.tut_main_is_finish) {
				GameContextModel.Instance.current_gun = GameContextModel.Instance.hero_gun1_ID;
				GameContextModel.Instance.list_own_supports_num = "3,3,1,1,3";
			}

			// Sum of the current-level damage of the equipped guns. For example, guns dealing 10
			// and 25 give a total_power of 35.
			GameContextModel.Instance.total_power = gpToWm.Select(e=>InfoModelHelper.GetWeaponCurrentLevelDmg(e.Value)).Sum();

			GameContextModel.Instance.hero_test_gun_ID = string.Empty;

			// Both branches read the pose from gpToWm, so current_gun must be an equipped gun
			// here, or the lookup throws.
			if(string.IsNullOrEmpty(GameContextModel.Instance.current_gun)){
				GameContextModel.Instance.current_gun = GameContextModel.Instance.hero_gun1_ID;
				gunPose = (GunPose)System.Enum.Parse(typeof(GunPose),gpToWm[GameContextModel.Instance.current_gun].gun_pose);
			}else{
				gunPose = (GunPose)System.Enum.Parse(typeof(GunPose),gpToWm[GameContextModel.Instance.current_gun].gun_pose);
			}

			forceCloseCountdown = false;
			forceSupport01CloseCountdown = false;
			forceSupport02CloseCountdown = false;
			forceTestGunCloseCountdown = false;

			// When UseCurrent is set, the mission ID already held by AIContext is kept.
			if (!AIContext.Instance.UseCurrent) {
				AIContext.Instance.MissionID =GameContextModel.Instance.current_mission_ID;

			}

			MissionInfoModel mission = StaticDataManager.Instance.MissionInfo.Data.Where (e => e.ID == AIContext.Instance.MissionID).First ();
			if (!MapGenerater.Instance.UseCurrent) {
				MapGenerater.Instance.MapStart = mission.map_start;
				MapGenerater.Instance.MapDoors = mission.map_gates;
				MapGenerater.Instance.MapPartRefs = mission.map_refs;
				MapGenerater.Instance.InitAngle = mission.init_angle;
			}



			// Map generation starts here. StartPart becomes non-null only once generation has
			// produced it, which is what the loop below waits for.
			MapGenerater.Instance.BeginUpdate = true;
			var hero = GameObject.FindGameObjectWithTag ("Hero");
			hero.rigidbody.useGravity = true;
			// Freezing Y and X/Z rotation keeps the hero upright on the ground plane.
			hero.rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
			while (MapGenerater.Instance.StartPart==null) {
				yield return null;
			}
			GameContextModel.Instance.og_time_used = 1;
			GameContextModel.Instance.og_enemy_count = 0;

			// Parks the hero far from the map while the AI context starts. Its real position is
			// set from the start point further down.
			hero.transform.position = Vector3.one*1000;
			hero.GetCachedComponent<BattleAgent> ().AddSkill (new Skill ("skill_passive_addhp", SkillCastorType.Item));
			AIContext.Instance.BeginUpdate = true;
			UFUIHolder<BloodsUIHolder>.Instance.ReInit ();

			if (AIContext.Instance.runLevel == RunLevel.Normal) {
				if (mission.sky == "dusk") {
					SkyColorManager.Instance.light.color = ColorHelper.Instance.dusk_color;
					SkyColorManager.Instance.light.intensity = ColorHelper.Instance.dusk_light_intensity;
				} else if (mission.sky == "night") {
					SkyColorManager.Instance.light.color = ColorHelper.Instance.night_color;
					SkyColorManager.Instance.light.intensity = ColorHelper.Instance.night_light_intensity;
				} else if (mission.sky == "day") {
					SkyColorManager.Instance.light.color = ColorHelper.Instance.day_color;
					SkyColorManager.Instance.light.intensity = ColorHelper.Instance.day_light_intensity;
				}
			}



			// The owned-support counts are a comma list in the same order as the support items in
			// static data. With "3,3,1,1,3", a slot whose support ID is third in that order gets a
			// count of 1.
			var supports = StaticDataManager.Instance.ItemInfo.Data.Where(e=>e.type  == "support").Select(e=>e.ID).ToList();
			var supports_num = GameContextModel.Instance.list_own_supports_num.GetSplitList(",").Select(e=>int.Parse(e)).ToList();
			support1Count = supports_num[supports.IndexOf(GameContextModel.Instance.hero_support1_ID)];
			support2Count = supports_num[supports.IndexOf(GameContextModel.Instance.hero_support2_ID)];

			heroBattleAgent = hero.GetCachedComponent<BattleAgent>();

			SoundManager.Instance.PlayInGame ();
			UFStore<BloodsStore>.Instance.StartAnim ();

			hero = GameObject.FindGameObjectWithTag ("Hero");
			if (MapGenerater.Instance.UseCurrent) {
				// map_start carries the start point's child name after '#'. The name is looked up
				// under StartPart, and the height is then forced to 0.
				string startPointName = MapGenerater.Instance.MapStart.Split ('#') [1];
				hero.transform.position = MapGenerater.Instance.StartPart.gameObject.FindChild (startPointName).transform.position;
				hero.transform.SetPositionY(0);
			} else {
				MissionInfoModel missionInfo = StaticDataManager.Instance.MissionInfo.Data.Where (e => e.ID == AIContext.Instance.MissionID).First ();
				string startPointName = missionInfo.map_start.Split ('#') [1];
				hero.transform.position = MapGenerater.Instance.StartPart.gameObject.FindChild (startPointName).transform.position;
				hero.transform.SetPositionY(0);
			}


			// Analytics are sent only after the tutorial.
			if (GameContextModel.Instance.tut_main_is_finish) {
				FlurryLogger.Instance.Level_Replay(AIContext.Instance.MissionID,GameContextModel.Instance.GetSetupDayCount());
				FlurryLogger.Instance.Level_Play_First(AIContext.Instance.MissionID,GameContextModel.Instance.GetSetupDayCount());
			}
		}

    /// <summary>
    /// Props are bound onto this store's fields before the switch, so an action can overwrite bound
    /// values directly. isShooting and isFirstSinceStartGame are reset on every action, so each
    /// stays true for only one emit.
    /// </summary>
    public override IEnumerator Execute(UFAction action) {
	  BindingUtils.Bind (action.Props, this);

			isFirstSinceStartGame = false;
			isShooting = false;

			switch (action.Type) {

			case "Action_ChangeGun":
				// Most cases ignore input once the game has finished.
				if(AIContext.Instance && AIContext.Instance.FinishGame){break;}
				forceTestGunCloseCountdown = true;

				GameObject Hero = AIContext.Instance.Hero;

				// Steps to the next equipped gun and wraps around. With two guns, index 1 becomes
				// 2 and wraps to 0. A test gun is not in gpToWm, so IndexOf gives -1 and the
				// switch lands on the first gun.
				int i = gpToWm.Keys.ToList().IndexOf(gunID);
				i++;
				if(i>=gpToWm.Count){
					i = 0;
				}
				// Takes the ID from gpToIIM at the same position, relying on the guns being
				// inserted there first and in the same order as gpToWm.
				gunID = gpToIIM.Values.ToList()[i].ID;
				gunPose = (GunPose)System.Enum.Parse(typeof(GunPose),gpToWm.Values.ToList()[i].gun_pose);
				GameContextModel.Instance.current_gun = gunID;

				currentCart = InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID]);
				bulletProgress = currentGunBullets[gunID]*1f/InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID]);
				bulletStr = currentGunBullets[gunID]+"/"+currentCart;

				// A reload running for the gun being left is cancelled, so its refill does not
				// apply.
				if(isColdTime){
					forceCloseCountdown = true;
				}
				// Switching to an empty gun waits five frames, giving the cancelled reload time to
				// end before a new one starts.
				if(currentGunBullets[gunID]<=0){
					SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_reload_2);
					yield return null;
					yield return null;
					yield return null;
					yield return null;
					yield return null;
					AIContext.Instance.Run(countdown());
				}

	            yield return EmitChange();

				break;

			// Manual reload. It does nothing when the magazine is already full or a reload is
			// already running. Otherwise it empties the magazine and relies on countdown to refill
			// it. Exceptions here are logged and swallowed, so a bad gun ID does not end the
			// coroutine.
			case "Action_ReloadBullets":
				try{
				if(AIContext.Instance && AIContext.Instance.FinishGame){break;}
				if(currentGunBullets[gunID] == currentCart){break;}
				if(isColdTime){break;}
				forceTestGunCloseCountdown = true;

				currentCart = InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID]);
				// Setting the count to zero is what makes the refill branch below start the reload
				// timer.
				currentGunBullets[gunID] = 0;
				bulletProgress = currentGunBullets[gunID]*1f/InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID]);
				bulletStr = currentGunBullets[gunID]+"/"+currentCart;

				if(isColdTime){
					forceCloseCountdown = true;
				}

				if(currentGunBullets[gunID]<=0){
					SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_reload_2);
					AIContext.Instance.Run(countdown());
				}
				}catch(System.Exception e){
					Debug.Log(e);
				}
				yield return EmitChange();
				break;

			case "Action_Shooting":
				if(AIContext.Instance && AIContext.Instance.FinishGame){break;}
				// Shots with the test gun use no bullets and only pulse isShooting, play the gun's
				// sound and record the weapon-type achievement flags.
				if(gunID == GameContextModel.Instance.hero_test_gun_ID){
					bulletProgress = 0;
					bulletStr = "INF/INF";
					isShooting = true;
					if(testGunWM != null){
						SoundManager.Instance.PlayOneShot(testGunWM.fx);
					}

					yield return EmitChange();
					// isShooting is true for exactly one EmitChange, so views see a single shot
					// pulse.
					isShooting = false;

					//check achievement
					if(testGunIIM.tag == "shotgun"){GameContextModel.Instance.og_shotgun_used = true;}
					else if(testGunIIM.tag == "machinegun"){GameContextModel.Instance.og_assualt_used = true;}
					else if(testGunIIM.tag == "sniper"){GameContextModel.Instance.og_sniper_used = true;}
					else if(testGunIIM.tag == "ray"){GameContextModel.Instance.og_ray_used = true;}
					else if(testGunIIM.tag == "gatling"){GameContextModel.Instance.og_gatling_used = true;}
					else if(testGunIIM.tag == "lighter"){GameContextModel.Instance.og_lighter_used = true;}

				}else if(currentGunBullets[gunID] <= 0){
					SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_reload_2);

					// An empty trigger pull starts a reload only if none is running, so repeated
					// pulls do not stack timers.
					if(!isColdTime){
						AIContext.Instance.Run(countdown());
					}

				}else{
					// Spends one round before the HUD update. For example, a 12-round magazine at
					// 12 drops to 11 and shows "11/12".
					currentGunBullets[gunID]--;

					//check achievement
					if(gpToIIM[gunID].tag =="handgun"){GameContextModel.Instance.og_handgun_used = true;}
					else if(gpToIIM[gunID].tag == "shotgun"){GameContextModel.Instance.og_shotgun_used = true;}
					else if(gpToIIM[gunID].tag == "machinegun"){GameContextModel.Instance.og_assualt_used = true;}
					else if(gpToIIM[gunID].tag == "sniper"){GameContextModel.Instance.og_sniper_used = true;}
					else if(gpToIIM[gunID].tag == "ray"){GameContextModel.Instance.og_ray_used = true;}
					else if(gpToIIM[gunID].tag == "gatling"){GameContextModel.Instance.og_gatling_used = true;}
					else if(gpToIIM[gunID].tag == "lighter"){GameContextModel.Instance.og_lighter_used = true;}

					bulletProgress = currentGunBullets[gunID]*1f/InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID]);
					bulletStr = currentGunBullets[gunID]+"/"+currentCart;

					isShooting = true;
					SoundManager.Instance.PlayOneShot(gpToWm[gunID].fx);
					yield return EmitChange();

					isShooting = false;
					// The last round starts an automatic reload straight after the shot is
					// emitted.
					if(currentGunBullets[gunID] <= 0){
						SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_reload_2);


						AIContext.Instance.Run(countdown());
					}
				}
				break;

			case "Action_HandleViewInside_UI_shooting01":
        // Entering the shooting view runs the battle setup only if it has not already run.
        if(!IsStartScene)
        {
          yield return UFDispatcher.RunCoroutine(BeforeStartScene());
        }

				LoadingUIHolder.IsTouch = false;

				LoadingUIHolder.EnableLoading ();

				  AndroidJavaManager.CloseFeatureView ();

				  // Takes the gun chosen during setup and shows its bullet state.
				  gunID = GameContextModel.Instance.current_gun;
				  currentCart = InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID]);
				  bulletProgress = currentGunBullets[gunID]*1f/InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID]);
				  bulletStr = currentGunBullets[gunID]+"/"+currentCart;
				  yield return EmitChange();
				break;

			case "Action_HeroAttacked":
				// Without a heroBattleAgent prop the action is ignored.
				if (!action.Props.ContainsKey("heroBattleAgent")) {
					break;
				}
				if(AIContext.Instance && AIContext.Instance.FinishGame){break;}
				heroBattleAgent = action.Props["heroBattleAgent"] as BattleAgent;
				yield return EmitChange();
				break;

			case "Action_ChangeTime":
				if(AIContext.Instance && AIContext.Instance.FinishGame){break;}
				// The time change is flagged only once the scene setup has begun.
				if(IsStartScene)
				{
					isChangeTime = true;
					yield return EmitChange();
				}
				break;
            
			case "Action_GetBag":
				if(AIContext.Instance && AIContext.Instance.FinishGame){break;}
					bagCount++;
					yield return EmitChange();
					break;
			
			case "Action_GetCollection":
				if(AIContext.Instance && AIContext.Instance.FinishGame){break;}
					collectionCount++;
					GameContextModel.Instance.og_items_num = collectionCount;

					// Sets the all-items flag when the count reaches the mission's drop count.
					// With drop_count 3, the third pickup sets it and shows "3/3".
					if(collectionCount == AIContext.Instance.MissionInfo.drop_count){
						GameContextModel.Instance.og_items_get_all = true;
					}

					collectionStr = collectionCount+"/"+(AIContext.Instance.MissionInfo.drop_count);
					yield return EmitChange();
					break;

    // Runs the setup directly and, unlike the view-inside action, does not check IsStartScene.
    case "Action_BeforeStartScene":
            yield return UFDispatcher.RunCoroutine(BeforeStartScene());
            break;

    case "Action_StartScene":
        // Enables the scene's GameInit, then waits two frames before resetting the counters and
        // placing the hero.
        GameObject.Find("__GameInit").GetCachedComponent<GameInit>().enabled = true; 
        yield return null;
        yield return null;
        collectionStr = 0+"/"+(AIContext.Instance.MissionInfo.drop_count);
        collectionCount = 0;
				GameContextModel.Instance.og_items_num = collectionCount;

				GameContextModel.Instance.og_time_used = 0;
				GameContextModel.Instance.og_robot_end = false;
				// Collection mode is on only for missions whose type string matches
				// MissionType.Collect.
				isCollection = AIContext.Instance.MissionInfo.type == MissionType.Collect.ToString();
				isColdTime = false;

				// Stays true for this one emit, because Execute resets it on the next action.
				isFirstSinceStartGame = true;

				var hero = GameObject.FindGameObjectWithTag ("Hero");
				if (MapGenerater.Instance.UseCurrent) {
					string startPointName = MapGenerater.Instance.MapStart.Split ('#') [1];
					hero.transform.position = MapGenerater.Instance.StartPart.gameObject.FindChild (startPointName).transform.position;
					hero.transform.SetPositionY(0);
				} else {
					MissionInfoModel mission = StaticDataManager.Instance.MissionInfo.Data.Where (e => e.ID == AIContext.Instance.MissionID).First ();
					string startPointName = mission.map_start.Split ('#') [1];
					hero.transform.position = MapGenerater.Instance.StartPart.gameObject.FindChild (startPointName).transform.position;
					hero.transform.SetPositionY(0);
				}
				currentCart = InfoModelHelper.GetWeaponCurrentLevelCart(gpToWm[gunID]);

				// Marks the game as started once the hero is in place and the magazine size is
				// set.
				AIContext.Instance.BeginGame = true;

				yield return EmitChange ();
				break;

			case "Action_UseSupport01":
				if(AIContext.Instance && AIContext.Instance.FinishGame){break;}
				// A support is used only while stock remains. Its skill goes to the hero, one unit
				// is taken off, the saved comma list is written back at this support's position,
				// and the cooldown starts.
				if (support1Count > 0) {

					forceSupport01CloseCountdown = false;
					AIContext.Instance.Hero.GetCachedComponent<BattleAgent>().AddSkill(new Skill(gpToSupport[GameContextModel.Instance.hero_support1_ID].Skill_ID,gpToSupport[GameContextModel.Instance.hero_support1_ID].ID,SkillCastorType.Support));
					support1Count--;
					var supports = StaticDataManager.Instance.ItemInfo.Data.Where(e=>e.type  == "support").Select(e=>e.ID).ToList();
					var supports_num = GameContextModel.Instance.list_own_supports_num.GetSplitList(",").Select(e=>int.Parse(e)).ToList();
					// For example, "3,3,1,1,3" with this support third in static order becomes
					// "3,3,0,1,3" after using the last unit.
					supports_num[supports.IndexOf(GameContextModel.Instance.hero_support1_ID)]=support1Count;
					GameContextModel.Instance.list_own_supports_num = supports_num.JoinList(",");

					AIContext.Instance.Run(support01Countdown());

					GameContextModel.Instance.st_support_used+=1;
					// Counts as a timely heal when support_01 is used at or below 5% of max HP,
					// for example at 10 HP or less out of 200.
					if("support_01"==GameContextModel.Instance.hero_support1_ID && heroBattleAgent.BaseData.Hp <= heroBattleAgent.BaseData.HpLimit*0.05f){GameContextModel.Instance.st_heal_intime=1;}
					GameContextModel.Instance.CheckAchievement();

					// Records mine or sentry use for the mission's achievement checks.
					if(gpToSupport[GameContextModel.Instance.hero_support1_ID].Skill_ID == "skill_mine")
					{
						GameContextModel.Instance.og_mine_used = 1;
					}else if(gpToSupport[GameContextModel.Instance.hero_support1_ID].Skill_ID == "skill_guntower"){
						GameContextModel.Instance.og_sentry_used = 1;
					}

					FlurryLogger.Instance.Booster_Use(GameContextModel.Instance.hero_support1_ID,GameContextModel.Instance.GetSetupDayCount(),GameContextModel.Instance.GetCurrentCompleteMissionCount());
				}

				break;

			case "Action_UseSupport02":
				if(AIContext.Instance && AIContext.Instance.FinishGame){break;}
				// Same flow as the first support slot, applied to slot 2's ID, count and timer.
				if (support2Count > 0) {

					forceSupport02CloseCountdown = false;
					AIContext.Instance.Hero.GetCachedComponent<BattleAgent>().AddSkill(new Skill(gpToSupport[GameContextModel.Instance.hero_support2_ID].Skill_ID,gpToSupport[GameContextModel.Instance.hero_support2_ID].ID,SkillCastorType.Support));
					support2Count--;
					var supports = StaticDataManager.Instance.ItemInfo.Data.Where(e=>e.type  == "support").Select(e=>e.ID).ToList();
					var supports_num = GameContextModel.Instance.list_own_supports_num.GetSplitList(",").Select(e=>int.Parse(e)).ToList();
					supports_num[supports.IndexOf(GameContextModel.Instance.hero_support2_ID)]=support2Count;
					GameContextModel.Instance.list_own_supports_num = supports_num.JoinList(",");

					AIContext.Instance.Run(support02Countdown());

					GameContextModel.Instance.st_support_used+=1;
					if("support_01"==GameContextModel.Instance.hero_support2_ID && heroBattleAgent.BaseData.Hp <= heroBattleAgent.BaseData.HpLimit*0.05f){GameContextModel.Instance.st_heal_intime=1;}
					GameContextModel.Instance.CheckAchievement();

					if(gpToSupport[GameContextModel.Instance.hero_support2_ID].Skill_ID == "skill_mine")
					{
						GameContextModel.Instance.og_mine_used = 1;
					}else if(gpToSupport[GameContextModel.Instance.hero_support2_ID].Skill_ID == "skill_guntower"){
						GameContextModel.Instance.og_sentry_used = 1;
					}

					FlurryLogger.Instance.Booster_Use(GameContextModel.Instance.hero_support2_ID,GameContextModel.Instance.GetSetupDayCount(),GameContextModel.Instance.GetCurrentCompleteMissionCount());
				}

				break;
			case "Action_UpdateOgXp":
				if(AIContext.Instance && AIContext.Instance.FinishGame){break;}
				// Pulses isUpdateOgXp for one emit, carrying the XP value from AIContext.
				og_xp = AIContext.Instance.CurrentXp;
				isUpdateOgXp = true;
				yield return EmitChange();
				isUpdateOgXp = false;
				break;
			case "Action_UseTestGun":
				if(AIContext.Instance && AIContext.Instance.FinishGame){break;}
				forceTestGunCloseCountdown = false;
				// prevGun is saved only when no test gun is active, so chaining test guns still
				// returns to the real gun.
				if(!isTestGunTime){
					prevGun = gunID;
				}
				gunID = GameContextModel.Instance.hero_test_gun_ID;
				_.Log("Action_UseTestGun:", gunID);
				// A reload running for the gun being replaced is cancelled.
				if(isColdTime){
					forceCloseCountdown = true;
				}
				// The test gun's weapon and item data are looked up by the same ID, and First()
				// throws if either is missing.
				testGunWM = StaticDataManager.Instance.Weapon.Data.Where(e=>e.ID == gunID).First();
				currentGunBullets[gunID] = InfoModelHelper.GetWeaponCurrentLevelCart(testGunWM);
				testGunIIM = StaticDataManager.Instance.ItemInfo.Data.Where(e=>e.ID == gunID).First();
				gunPose = (GunPose)System.Enum.Parse(typeof(GunPose),testGunWM.gun_pose);
				GameContextModel.Instance.current_gun = gunID;
				bulletStr = "INF/INF";

				AIContext.Instance.Run(testGunCountdown());

				yield return EmitChange();
				break;

			case "Action_HeroDead":
				// Refreshes the bound agent from the hero so views show its final state.
				heroBattleAgent = AIContext.Instance.Hero.GetCachedComponent<BattleAgent>();
				yield return EmitChange();
           
				break;

			default:
				break;
			}
    }

    /// <summary>
    /// Initial view state, built from the same [Binding] fields that Execute updates.
    /// </summary>
    public override Dictionary<string, object> GetInitState() {
      return BindingUtils.CreateBindingDict(this);
    }
}
