/*
 * The player's game context: currencies, level, loadout, missions, tutorial steps, options,
 * shop timers and statistics. Instance loads what was saved, or the first-launch values, on first
 * use. Every saved member is a property whose setter sets CanSave, and GameContextSaver then
 * writes the whole context through ActiveStore. The per-mission counters, tutorial runtime flags
 * and IsLoading are plain fields that are never saved. It also holds the fixed texts the screens
 * show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActiveStore;
using UnityEngine;

/// <summary>
/// Repository and Save are used below without being declared in this class, so they are reached
/// through the base type ASModel&lt;GameContextModel&gt;.
/// </summary>
public class GameContextModel : ASModel<GameContextModel>
{
	/// <summary>
	/// Set by the first read of Instance and never reset in this class. Every later read returns
	/// that same object, and Load does not run again.
	/// </summary>
	private static GameContextModel instance;

	public static GameContextModel Instance {
		get {
			if (instance == null) {
				instance = Load ();
			}
			return instance;
		}
	}

	/// <summary>
	/// Static, so it is shared by every context object. Each saved setter sets it to true, and
	/// nothing in this class sets it back to false. Field initializers write the backing fields
	/// directly, so a fresh context from the constructor leaves it false.
	/// </summary>
	public static bool CanSave { get; set; }

	/// <summary>
	/// These statics are plain fields without setters, so changing them never sets CanSave. Being
	/// static, they also outlive any one context object.
	/// </summary>
	public static int PlayCount;
	public static string BucksPurchaseType = string.Empty;
	public static string GoldsPurchaseType = string.Empty;
	public static bool IsFinishMission4;
	public static bool DailyCanShow;
	public static bool IsShowingDailyBonus;

	// Crate contents shown in the crate info: bucks, weapons, then rank and count of two kinds of parts.
	public const string crate1_info = "20~60,2,1,2,2,1";
	public const string crate2_info = "60~150,2,2,2,3,1";
	public const string crate3_info = "150~300,2,2,3,3,2";
	public const string crate_limit_info = "300~500,2,2,5,3,3";
	public const string weapon_ranks_func = "";

	public const string txt_offense = "Kill all the enemies";
	/// <summary>
	/// Holds a {0} placeholder for string.Format: for example, string.Format(txt_collect, 5) gives
	/// "Collect 5 items".
	/// </summary>
	public const string txt_collect = "Collect {0} items";
	public const string txt_defense = "Protect the robot";
	public const string txt_boss = "Kill the boss";
	public const string txt_loading_offense = "OFFENSE";
	public const string txt_loading_collect = "COLLECT";
	public const string txt_loading_defense = "DEFENSE";
	public const string txt_loading_boss = "BOSS";
	public const string txt_gunshop_info = "A new set of weapons comes every 12 hours. Each one you buy raises its price.";
	public const string txt_skill_info = "You get one skill point a level. Spend it on the skill you like.";
	public const string txt_daily_tip = "Come back every day for a bigger reward.";
	public const string txt_tutorial_welcome = "Welcome, soldier! Let's learn the basics.";
	public const string txt_tutorial_left_stick = "Drag the left stick to move.";
	public const string txt_tutorial_right_stick = "Drag the right stick to aim and fire.";
	public const string txt_tutorial_change_weapon = "Tap the gun to change weapons.";
	public const string txt_tutorial_kill_all = "Kill all the enemies.";
	public const string txt_tutorial_use_heal = "Tap the heal to get your health back.";
	public const string txt_tutorial_next_gate = "Go through the gate.";
	public const string txt_tutorial_collect = "Open the chests and collect the items.";
	public const string txt_tutorial_protect = "Protect the robot until it reaches the end.";
	public const string txt_tutorial_skill = "Spend your skill point.";
	public const string txt_tutorial_choose_mission = "Choose the next mission.";
	public const string txt_tutorial_check_mission = "Check the mission and start it.";

	// Currencies, progression, loadout and the rest that is saved: every setter marks the context for saving.
	int _bucks; public int bucks { get { return _bucks; } set { _bucks = value; CanSave = true; } }
	int _golds; public int golds { get { return _golds; } set { _golds = value; CanSave = true; } }
	/// <summary>
	/// Starts at 1. AddExp raises it and stops at 60.
	/// </summary>
	int _player_level = 1; public int player_level { get { return _player_level; } set { _player_level = value; CanSave = true; } }
	int _exp_current; public int exp_current { get { return _exp_current; } set { _exp_current = value; CanSave = true; } }
	int _total_power; public int total_power { get { return _total_power; } set { _total_power = value; CanSave = true; } }
	int _mission_stars_count; public int mission_stars_count { get { return _mission_stars_count; } set { _mission_stars_count = value; CanSave = true; } }
	int _daily_continuous; public int daily_continuous { get { return _daily_continuous; } set { _daily_continuous = value; CanSave = true; } }
	int _st_enemy_killed_total; public int st_enemy_killed_total { get { return _st_enemy_killed_total; } set { _st_enemy_killed_total = value; CanSave = true; } }
	int _st_time_played; public int st_time_played { get { return _st_time_played; } set { _st_time_played = value; CanSave = true; } }
	int _st_oildrum_explode; public int st_oildrum_explode { get { return _st_oildrum_explode; } set { _st_oildrum_explode = value; CanSave = true; } }
	int _st_support_used; public int st_support_used { get { return _st_support_used; } set { _st_support_used = value; CanSave = true; } }
	int _st_heal_intime; public int st_heal_intime { get { return _st_heal_intime; } set { _st_heal_intime = value; CanSave = true; } }
	int _st_weapon_upgrade; public int st_weapon_upgrade { get { return _st_weapon_upgrade; } set { _st_weapon_upgrade = value; CanSave = true; } }
	int _st_weapon_owned; public int st_weapon_owned { get { return _st_weapon_owned; } set { _st_weapon_owned = value; CanSave = true; } }
	int _st_box_opened; public int st_box_opened { get { return _st_box_opened; } set { _st_box_opened = value; CanSave = true; } }
	int _st_star_count; public int st_star_count { get { return _st_star_count; } set { _st_star_count = value; CanSave = true; } }
	int _st_75hp_killboss; public int st_75hp_killboss { get { return _st_75hp_killboss; } set { _st_75hp_killboss = value; CanSave = true; } }
	int _st_continuously_7; public int st_continuously_7 { get { return _st_continuously_7; } set { _st_continuously_7 = value; CanSave = true; } }
	int _st_finish_tutorial; public int st_finish_tutorial { get { return _st_finish_tutorial; } set { _st_finish_tutorial = value; CanSave = true; } }
	/// <summary>
	/// Each string default here is a first-launch value. Load keeps whatever was saved, and
	/// replaces only the strings that read back as null with "".
	/// </summary>
	string _hero_gun1_ID = "handgun_01"; public string hero_gun1_ID { get { return _hero_gun1_ID; } set { _hero_gun1_ID = value; CanSave = true; } }
	string _hero_gun2_ID = ""; public string hero_gun2_ID { get { return _hero_gun2_ID; } set { _hero_gun2_ID = value; CanSave = true; } }
	string _hero_support1_ID = "support_01"; public string hero_support1_ID { get { return _hero_support1_ID; } set { _hero_support1_ID = value; CanSave = true; } }
	string _hero_support2_ID = "support_02"; public string hero_support2_ID { get { return _hero_support2_ID; } set { _hero_support2_ID = value; CanSave = true; } }
	string _current_gun = "handgun_01"; public string current_gun { get { return _current_gun; } set { _current_gun = value; CanSave = true; } }
	string _list_own_guns = "handgun_01"; public string list_own_guns { get { return _list_own_guns; } set { _list_own_guns = value; CanSave = true; } }
	string _list_own_guns_level = "1"; public string list_own_guns_level { get { return _list_own_guns_level; } set { _list_own_guns_level = value; CanSave = true; } }
	string _list_own_guns_count = "0"; public string list_own_guns_count { get { return _list_own_guns_count; } set { _list_own_guns_count = value; CanSave = true; } }
	string _list_new_guns = ""; public string list_new_guns { get { return _list_new_guns; } set { _list_new_guns = value; CanSave = true; } }
	string _list_own_supports_num = "3,3,1,1,3"; public string list_own_supports_num { get { return _list_own_supports_num; } set { _list_own_supports_num = value; CanSave = true; } }
	string _current_mission_ID = "MissionInfo_01"; public string current_mission_ID { get { return _current_mission_ID; } set { _current_mission_ID = value; CanSave = true; } }
	string _mission_new_mission = "MissionInfo_01"; public string mission_new_mission { get { return _mission_new_mission; } set { _mission_new_mission = value; CanSave = true; } }
	/// <summary>
	/// GetCurrentCompleteMissionCount counts the entries of this list, so the list's length is
	/// taken as the number of completed missions.
	/// </summary>
	string _mission_stars = ""; public string mission_stars { get { return _mission_stars; } set { _mission_stars = value; CanSave = true; } }
	string _mission_finish_tasks = ""; public string mission_finish_tasks { get { return _mission_finish_tasks; } set { _mission_finish_tasks = value; CanSave = true; } }
	string _list_mission_completed = ""; public string list_mission_completed { get { return _list_mission_completed; } set { _list_mission_completed = value; CanSave = true; } }
	string _daily_days = "0,0,0,0,0,0,0"; public string daily_days { get { return _daily_days; } set { _daily_days = value; CanSave = true; } }
	string _daily_prev_check_time = ""; public string daily_prev_check_time { get { return _daily_prev_check_time; } set { _daily_prev_check_time = value; CanSave = true; } }
	string _daily_test_now = ""; public string daily_test_now { get { return _daily_test_now; } set { _daily_test_now = value; CanSave = true; } }
	string _crates_storage_count = "0,0,0,0,0"; public string crates_storage_count { get { return _crates_storage_count; } set { _crates_storage_count = value; CanSave = true; } }
	string _crates_is_unlocking = "false,false,false"; public string crates_is_unlocking { get { return _crates_is_unlocking; } set { _crates_is_unlocking = value; CanSave = true; } }
	string _crates_is_open = "false,false,false"; public string crates_is_open { get { return _crates_is_open; } set { _crates_is_open = value; CanSave = true; } }
	string _crate_finish_time = ""; public string crate_finish_time { get { return _crate_finish_time; } set { _crate_finish_time = value; CanSave = true; } }
	string _shop_daily_weapon1 = ""; public string shop_daily_weapon1 { get { return _shop_daily_weapon1; } set { _shop_daily_weapon1 = value; CanSave = true; } }
	string _shop_daily_weapon2 = ""; public string shop_daily_weapon2 { get { return _shop_daily_weapon2; } set { _shop_daily_weapon2 = value; CanSave = true; } }
	string _shop_daily_weapon3 = ""; public string shop_daily_weapon3 { get { return _shop_daily_weapon3; } set { _shop_daily_weapon3 = value; CanSave = true; } }
	string _shop_weapon_change_time = ""; public string shop_weapon_change_time { get { return _shop_weapon_change_time; } set { _shop_weapon_change_time = value; CanSave = true; } }
	string _weapons_day_buy_count = "0,0,0"; public string weapons_day_buy_count { get { return _weapons_day_buy_count; } set { _weapons_day_buy_count = value; CanSave = true; } }
	string _limited_offer_finish_time = ""; public string limited_offer_finish_time { get { return _limited_offer_finish_time; } set { _limited_offer_finish_time = value; CanSave = true; } }
	/// <summary>
	/// CheckAchievement splits this list and skips every achievement id found in it.
	/// </summary>
	string _list_ach_completes = ""; public string list_ach_completes { get { return _list_ach_completes; } set { _list_ach_completes = value; CanSave = true; } }
	string _list_skill_points = ""; public string list_skill_points { get { return _list_skill_points; } set { _list_skill_points = value; CanSave = true; } }
	/// <summary>
	/// GetSetupDayCount parses this with DateTime.TryParse. The empty default cannot be parsed, so
	/// it gives 0 days.
	/// </summary>
	string _game_setup_time = ""; public string game_setup_time { get { return _game_setup_time; } set { _game_setup_time = value; CanSave = true; } }
	bool _tut_main_is_finish; public bool tut_main_is_finish { get { return _tut_main_is_finish; } set { _tut_main_is_finish = value; CanSave = true; } }
	bool _tut_start_shop_is_finish; public bool tut_start_shop_is_finish { get { return _tut_start_shop_is_finish; } set { _tut_start_shop_is_finish = value; CanSave = true; } }
	bool _tut_shop_is_finish; public bool tut_shop_is_finish { get { return _tut_shop_is_finish; } set { _tut_shop_is_finish = value; CanSave = true; } }
	bool _tut_weapon_replace_is_finish; public bool tut_weapon_replace_is_finish { get { return _tut_weapon_replace_is_finish; } set { _tut_weapon_replace_is_finish = value; CanSave = true; } }
	bool _tut_support_replace_is_finish; public bool tut_support_replace_is_finish { get { return _tut_support_replace_is_finish; } set { _tut_support_replace_is_finish = value; CanSave = true; } }
	bool _tut_tap_to_support_is_finish; public bool tut_tap_to_support_is_finish { get { return _tut_tap_to_support_is_finish; } set { _tut_tap_to_support_is_finish = value; CanSave = true; } }
	bool _tut_start_mission_is_finish; public bool tut_start_mission_is_finish { get { return _tut_start_mission_is_finish; } set { _tut_start_mission_is_finish = value; CanSave = true; } }
	bool _tut_choose_mission_is_finish; public bool tut_choose_mission_is_finish { get { return _tut_choose_mission_is_finish; } set { _tut_choose_mission_is_finish = value; CanSave = true; } }
	bool _tut_check_mission_is_finish; public bool tut_check_mission_is_finish { get { return _tut_check_mission_is_finish; } set { _tut_check_mission_is_finish = value; CanSave = true; } }
	bool _tut_skill_is_finish; public bool tut_skill_is_finish { get { return _tut_skill_is_finish; } set { _tut_skill_is_finish = value; CanSave = true; } }
	bool _tut_fail_is_finish; public bool tut_fail_is_finish { get { return _tut_fail_is_finish; } set { _tut_fail_is_finish = value; CanSave = true; } }
	bool _tut_collect_is_finish; public bool tut_collect_is_finish { get { return _tut_collect_is_finish; } set { _tut_collect_is_finish = value; CanSave = true; } }
	bool _tut_all_is_finish; public bool tut_all_is_finish { get { return _tut_all_is_finish; } set { _tut_all_is_finish = value; CanSave = true; } }
	/// <summary>
	/// The only tutorial flag that starts true; all the other tut_ flags start false.
	/// </summary>
	bool _tut_box = true; public bool tut_box { get { return _tut_box; } set { _tut_box = value; CanSave = true; } }
	bool _music_option = true; public bool music_option { get { return _music_option; } set { _music_option = value; CanSave = true; } }
	bool _sound_option = true; public bool sound_option { get { return _sound_option; } set { _sound_option = value; CanSave = true; } }
	bool _notification_option; public bool notification_option { get { return _notification_option; } set { _notification_option = value; CanSave = true; } }
	bool _is_rate; public bool is_rate { get { return _is_rate; } set { _is_rate = value; CanSave = true; } }
	bool _is_moregame_clicked; public bool is_moregame_clicked { get { return _is_moregame_clicked; } set { _is_moregame_clicked = value; CanSave = true; } }
	bool _crate_is_unlocking; public bool crate_is_unlocking { get { return _crate_is_unlocking; } set { _crate_is_unlocking = value; CanSave = true; } }
	bool _limited_offer_is_finish; public bool limited_offer_is_finish { get { return _limited_offer_is_finish; } set { _limited_offer_is_finish = value; CanSave = true; } }
	/// <summary>
	/// The skill values start at 0. GetPropertyValueByName&lt;int&gt; rounds them when they are
	/// converted to int.
	/// </summary>
	float _skill_crit_increase; public float skill_crit_increase { get { return _skill_crit_increase; } set { _skill_crit_increase = value; CanSave = true; } }
	float _skill_hp_limit; public float skill_hp_limit { get { return _skill_hp_limit; } set { _skill_hp_limit = value; CanSave = true; } }
	float _skill_quick_move; public float skill_quick_move { get { return _skill_quick_move; } set { _skill_quick_move = value; CanSave = true; } }
	float _skill_quick_reload; public float skill_quick_reload { get { return _skill_quick_reload; } set { _skill_quick_reload = value; CanSave = true; } }
	float _skill_quick_find; public float skill_quick_find { get { return _skill_quick_find; } set { _skill_quick_find = value; CanSave = true; } }
	float _skill_weapon_dmg_increase; public float skill_weapon_dmg_increase { get { return _skill_weapon_dmg_increase; } set { _skill_weapon_dmg_increase = value; CanSave = true; } }
	float _skill_item_dmg_increase; public float skill_item_dmg_increase { get { return _skill_item_dmg_increase; } set { _skill_item_dmg_increase = value; CanSave = true; } }

	// Per-mission counters and runtime flags, reset when a mission starts; never saved.
	public string hero_test_gun_ID = "";
	public bool IsLoading;
	public bool Tut_IsLeft, Tut_IsChangeGun, Tut_IsSupport;
	public bool Tut_Group1Dead, Tut_Group2Dead, Tut_Group3Dead;
	public bool og_result;
	public int og_time_used;
	public int og_enemy_count;
	public int og_enemy_killed;
	public int og_combo_count;
	public int og_hero_hp;
	public float og_hp_left;
	public int og_protectItem_hp;
	public int og_items_num;
	public bool og_items_get_all;
	public string og_box_list = "";
	public bool og_robot_end;
	public bool og_handgun_used, og_shotgun_used, og_assualt_used, og_sniper_used, og_ray_used, og_lighter_used, og_gatling_used;
	public int og_only_handgun, og_only_shotgun, og_only_assualt, og_only_sniper;
	public int og_mine_used, og_sentry_used;
	public bool group_all_killed;
	/// <summary>
	/// Each of these arrays has ten slots, indices 0 to 9. An index of 10 or more throws
	/// IndexOutOfRangeException.
	/// </summary>
	public int[] group_n_killed = new int[10];
	public bool[] group_n_all_killed = new bool[10];
	public bool[] door_n_opened = new bool[10];
	public bool[] door_n_closed = new bool[10];
	public bool[] trash_n_opened = new bool[10];

	/// <summary>
	/// Static and never saved. It remembers only the achievements announced in this run, so after a
	/// restart an achievement that is reached but not in list_ach_completes is announced again.
	/// </summary>
	private static readonly HashSet<string> announced = new HashSet<string> ();

	/// <summary>
	/// Runs once, from Instance. It returns the first record the repository holds, or a new context
	/// with the first-launch defaults when there is none.
	/// </summary>
	private static GameContextModel Load ()
	{
		// The repository is updated before it is read, so the record it returns comes from the
		// store and not from an earlier in-memory list.
		Repository.Update ();
		var saved = Repository.FirstOrDefault ();
		if (saved == null) {
			return new GameContextModel ();
		}
		// Strings that were not saved read back as null.
		foreach (var p in typeof(GameContextModel).GetProperties ().Where (p => p.PropertyType == typeof(string) && p.CanWrite)) {
			// SetValue goes through the property's setter, so every null string repaired here also
			// sets CanSave. A loaded context with any missing string is therefore marked for
			// saving at once. Public fields such as hero_test_gun_ID are not properties and are
			// left alone.
			if (p.GetValue (saved, null) == null) {
				p.SetValue (saved, "", null);
			}
		}
		return saved;
	}

	/// <summary>
	/// Reading Instance runs Load if no context exists yet. The context is saved first and
	/// PlayerPrefs.Save then writes the pending preferences to disk; in the other order, this
	/// call's writes would wait for a later flush. CanSave is not cleared here.
	/// </summary>
	public static void SaveData ()
	{
		Instance.Save ();
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Counts whole days from the setup time to the local time now, truncated toward zero: a setup
	/// 36 hours ago gives 1.5 days and returns 1. An unparsable or empty time returns 0, and a time
	/// 36 hours in the future returns -1.
	/// </summary>
	public int GetSetupDayCount ()
	{
		DateTime setup;
		if (!DateTime.TryParse (game_setup_time, out setup)) {
			return 0;
		}
		return (int)(DateTime.Now - setup).TotalDays;
	}

	public int GetCurrentCompleteMissionCount ()
	{
		return mission_stars.GetSplitList ().Count;
	}

	/// Announces each achievement that is reached, not yet claimed and not announced before.
	public void CheckAchievement ()
	{
		var completes = list_ach_completes.GetSplitList ();
		foreach (var ach in StaticDataManager.Instance.Achievement.Data) {
			// gc_key must name a public property of this class, whose value is converted to int.
			// For example, gc_key st_box_opened with gc_value 10 fires once st_box_opened reaches
			// 10. A name that matches no property makes GetProperty return null, and the call then
			// throws.
			if (!completes.Contains (ach.id) && !announced.Contains (ach.id) && GetPropertyValueByName<int> (ach.gc_key) >= ach.gc_value) {
				// The id is recorded before the hand-off to AchManager, so calling this again in
				// the same run does not add the same achievement a second time.
				announced.Add (ach.id);
				AchManager.Add (ach);
			}
		}
	}

	/// Seconds a crate takes to unlock: the tutorial crate a few seconds, the others hours by rank.
	public int GetCrateTime (ItemInfoModel crate)
	{
		// Matches the exact, case-sensitive id only.
		if (crate.ID == "Crate_Tutorial") {
			return 5;
		}
		// A rank of 0 or below counts as 1, giving 14400 seconds. Rank 2 gives 2 * 4 * 3600 =
		// 28800 seconds, which is 8 hours.
		return Math.Max (1, crate.rank) * 4 * 3600;
	}

	/// <summary>
	/// Reads a public instance field and casts its boxed value, so T must match the field's type
	/// exactly. Asking for int from a float field throws InvalidCastException, and an unknown name
	/// makes GetField return null, so the call throws.
	/// </summary>
	public T GetFieldValueByName<T> (string name)
	{
		return (T)GetType ().GetField (name).GetValue (this);
	}

	/// <summary>
	/// Unlike the field version, this converts with Convert.ChangeType. A float property holding
	/// 2.7 read as int gives 3, 2.5 gives 2 (rounding to even), and true gives 1.
	/// </summary>
	public T GetPropertyValueByName<T> (string name)
	{
		return (T)Convert.ChangeType (GetType ().GetProperty (name).GetValue (this, null), typeof(T));
	}

	/// <summary>
	/// Takes the exp need from the first Levelup row whose level equals player_level. With no such
	/// row it returns 0, which AddExp and GetExpRate treat as "no further level".
	/// </summary>
	private int GetExpLimit ()
	{
		var row = StaticDataManager.Instance.Levelup.Data.Where (e => e.level == player_level).FirstOrDefault ();
		return row == null ? 0 : row.exp;
	}

	/// <summary>
	/// Gives the fill of the experience bar: 150 of a 300 need gives 0.5. A missing need (0) shows
	/// a full bar of 1, and experience above the need is clamped to 1.
	/// </summary>
	public float GetExpRate ()
	{
		var limit = GetExpLimit ();
		return limit <= 0 ? 1f : Mathf.Clamp01 (exp_current * 1f / limit);
	}

	/// Adds experience and levels up while it covers the current level's need; returns the levels gained.
	public int AddExp (int exp)
	{
		// Counts the passes of the loop below; each pass is one level gained.
		int levels = 0;
		exp_current += exp;
		// The loop stops at level 60 or at a level with no Levelup row, and the leftover stays in
		// exp_current. For example, at level 1 with needs of 100 and 200, 50 + 300 = 350 becomes
		// 250 at level 2, then 50 at level 3, and the method returns 2.
		while (player_level < 60 && GetExpLimit () > 0 && exp_current >= GetExpLimit ()) {
			exp_current -= GetExpLimit ();
			player_level++;
			levels++;
		}
		return levels;
	}

	public void AddGolds (int count)
	{
		// Goes through the golds setter, so CanSave is set. A negative count lowers the balance,
		// with no lower bound checked here.
		golds += count;
	}

	public void AddBucks (int count)
	{
		// Goes through the bucks setter like AddGolds, so CanSave is set on every call.
		bucks += count;
	}

	public void AddBucksWithoutSkillEffect (int count)
	{
		// Adds count as given, exactly as AddBucks does, and also sets CanSave through the setter.
		bucks += count;
	}
}
