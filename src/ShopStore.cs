/*
 * Holds the shop screen's bound state for three crate slots and three daily weapon offers, and
 * rebuilds it whenever a UI action arrives. Saved state lives in GameContextModel.Instance as
 * comma-separated strings. Actions parse those strings into lists, change them, join them back and
 * call the gen* helpers to recompute prices, gun states, crate states and badge counts.
 * genCrateCount reads crateStates, so genCrateStates must run before it. genGunStates pairs
 * weapons with weaponItems by index, so both lists must be refilled together. Crate timers are
 * also mirrored into PlayerPrefs keys.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Fields marked Binding make up the state that GetInitState passes to
/// BindingUtils.CreateBindingDict; actions yield EmitChange after changing them.
/// </summary>
public class ShopStore: UFStore<ShopStore> {

	[Binding]
	List<ItemInfoModel> items;
	[Binding]
	List<ItemInfoModel> weaponItems = new List<ItemInfoModel>();

	[Binding]
	List<WeaponInfoModel> weapons;

	[Binding]
	bool showBoxes = true;
	
	[Binding]
	bool isShowCrate = true;

	[Binding]
	List<int> prices = new List<int>();

	[Binding]
	List<Tuple<int,int>> gunStates = new List<Tuple<int, int>>();

	/// <summary>
	/// Parsed from weapons_day_buy_count. genPrices reads the first three entries, so fewer entries
	/// throw an index error.
	/// </summary>
	[Binding]
	List<int> current_day_buy_count;
	[Binding]
	List<Tuple<ItemInfoModel,ShopCrateState,int>> crateStates = 
		new List<Tuple<ItemInfoModel, ShopCrateState,int>>();

	[Binding]
	DateTime crateFinishTime;

	[Binding]
	int crateCount;

	[Binding]
	int weaponCount;

	[Binding]
	string weaponChangeTime;

	List<string> funcs;

	int currentUnlockingCrateIndex;

	/// <summary>
	/// Cubic price curve per offer tier, where count is how many times that tier was bought today;
	/// the cast truncates. Tier 0 with count 1 gives 0.2+1+30+200=231.2, so 231. Tier 1 with count
	/// 2 gives 8+40+300+500=848. Tier 2 with count 1 gives 4110. Any other tier costs 0.
	/// </summary>
	int getPrice(int i,int count){
		if (i == 0) {
			return (int)(0.2f * count * count * count + 1f * count * count + 30f * count + 200f);
		} else if (i == 1) {
			return (int)(1f * count * count * count + 10f * count* count + 150f * count + 500f);
		} else if (i == 2) {
			return (int)(10f * count * count * count + 100f * count *count + 1000f * count + 3000f);
		} else {
			return 0;
		}
	}

	void genPrices(){
		// int.Parse throws if any entry is not a plain integer.
		current_day_buy_count = StringHelper
			.GetSplitList(GameContextModel.Instance.weapons_day_buy_count, ",")
			.Select(e=>int.Parse(e))
			.ToList();

		prices.Clear ();
		for (int i = 0; i < 3; i++) {
			prices.Add (getPrice(i, current_day_buy_count [i]));
		}
	}

	void genGunStates(){
		// weapons stays null until the shop-open or change-weapon action fills it, for example
		// when IsShowRedPoint runs first.
		if (weapons == null) {
			return;
		}
		gunStates.Clear();
		for (int i = 0; i < weapons.Count; i++) {
			WeaponInfoModel wim = weapons [i];
			ItemInfoModel weaponItem = weaponItems [i];
			int current_gun_level = InfoModelHelper.GetWeaponLevel (weaponItem);
			int gun_count = InfoModelHelper.GetWeaponCount (weaponItem);
			int part = InfoModelHelper.GetWeaponCurrentLevelUpPartCount (weaponItem);
			Tuple<int,int> state = new Tuple<int, int> (gun_count, part);
			gunStates.Add (state);
		}
	}

	/// <summary>
	/// Decides whether the shop badge shows. It is always false before the main tutorial ends.
	/// Otherwise it rebuilds crate state from saved data on each call and returns true if crates
	/// need attention or offers are new.
	/// </summary>
	public bool IsShowRedPoint(){
		if (!GameContextModel.Instance.tut_main_is_finish) {
			return false;
		}
		// No stored first offer means offers have never been rolled, so they count as new.
		if (string.IsNullOrEmpty (GameContextModel.Instance.shop_daily_weapon1)) {
			weaponCount = 3;
		}

		genGunStates ();
		genCrateStates ();
		genCrateCount ();

		Debug.Log ("######crateCount:" + crateCount);
		Debug.Log ("######weaponCount:" + weaponCount);
		if (crateCount > 0 || weaponCount > 0) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Rebuilds items and the three slot states from the saved open, unlocking and storage strings.
	/// Each string must hold at least three entries and parse as bool or int.
	/// </summary>
	void genCrateStates(){
		crateStates.Clear ();
		items = StaticDataManager.Instance.ItemInfo.Data
			.Where (e => e.type == "crate")
				.Take (3)
					.ToList();
		// First throws if no crate with ID Crate_Tutorial exists.
		if (GameContextModel.Instance.tut_box) {
			items [0] = StaticDataManager.Instance.ItemInfo.Data
				.Where (e => e.type == "crate" && e.ID == "Crate_Tutorial").First ();
		}

		List<int> storageCounts = GameContextModel.Instance.crates_storage_count
			.GetSplitList (",")
				.Select (e => int.Parse (e))
					.ToList();

		List<bool> unlockings = GameContextModel.Instance.crates_is_unlocking
			.GetSplitList (",")
				.Select (e => bool.Parse (e))
					.ToList ();

		List<bool> isOpen = GameContextModel.Instance.crates_is_open
			.GetSplitList (",")
				.Select (e => bool.Parse (e))
					.ToList ();

		// An empty saved finish time means no timer is running, so the current time is used.
		crateFinishTime = string.IsNullOrEmpty(GameContextModel.Instance.crate_finish_time) ? 
			DateTime.Now : TimeHelper.ParseSaved(GameContextModel.Instance.crate_finish_time);
		for (int i = 0; i < 3; i++) {
			// Priority per slot is Open, then Unlocking, then Locked when storage is above zero,
			// then CanBuy. For example, not open, not unlocking and storage 2 gives Locked with
			// count 2.
			ShopCrateState state = ShopCrateState.CanBuy;
			if (isOpen [i]) {
				state = ShopCrateState.Open;
			} else if (unlockings [i]) {
				state = ShopCrateState.Unlocking;
			} else {
				if (storageCounts [i] > 0) {
					state = ShopCrateState.Locked;
				} else {
					state = ShopCrateState.CanBuy;
				}
			}
			Debug.Log ("#####:" + i + ":" + state);
			Tuple<ItemInfoModel,ShopCrateState,int> c = 
				new Tuple<ItemInfoModel, ShopCrateState, int> (items [i], state, storageCounts [i]);
			crateStates.Add (c);
		}
	}

	/// <summary>
	/// Any Unlocking slot gives 0. Otherwise any Locked slot gives 1. Otherwise the result is the
	/// number of Open slots. So Locked, Open, Open gives 1, while Open, CanBuy, Open gives 2.
	/// </summary>
	void genCrateCount(){
		int opencount = 0;
		bool islocked = false;
		bool isunlocking = false;
		for (int i = 0; i < 3; i++) {
			ShopCrateState state = crateStates [i].Item2;
			if (state == ShopCrateState.Locked) {
				islocked = true;
			} else if (state == ShopCrateState.Open) {
				opencount++;
			} else if (state == ShopCrateState.Unlocking) {
				isunlocking = true;
			}
		}

		Debug.Log ("######isunlocking:" + isunlocking);
		Debug.Log ("######islocked:" + islocked);
		Debug.Log ("######opencount:" + opencount);
		crateCount = isunlocking ? 0 : (islocked ? 1 : (0 + opencount));
	}

	/// <summary>
	/// Formats time until the weapon offers change as two-digit hh:mm:ss. For example, 3725 seconds
	/// gives 01:02:05. Hours are not wrapped at 24, so 90000 seconds gives 25:00:00.
	/// </summary>
	public static string GetLeftTime(){
		TimeSpan span = ShopWeaponClock.GetShopWeaponChangeTime () - ShopWeaponClock.GetNow ();
		int sec = (int)span.TotalSeconds;
		int h = sec / 3600;
		int mm = ((int)span.TotalSeconds % 3600) / 60;
		int ss = ((int)span.TotalSeconds % 3600) % 60;
		string hs = h >= 10 ? h.ToString () : "0" + h;
		string mms = mm >= 10 ? mm.ToString () : "0" + mm;
		string sss = ss >= 10 ? ss.ToString () : "0" + ss;
		return hs + ":" + mms + ":" + sss;
	}

	/// <summary>
	/// Dispatches on action.Type. Most branches update state and then yield EmitChange.
	/// </summary>
	public override IEnumerator Execute (UFAction action)
	{
		switch (action.Type) {
		// Opening the shop resets the crate items, rolls or restores the daily offers, then
		// rebuilds every derived list.
		case "Action_HandleViewInside_UI_shop01":
			GameContextModel.IsShowingDailyBonus = false;
			AndroidJavaManager.CloseFeatureView ();
			items = StaticDataManager.Instance.ItemInfo.Data
			.Where (e => e.type == "crate")
				.Take (3)
					.ToList();

			if (GameContextModel.Instance.tut_box) {
				items [0] = StaticDataManager.Instance.ItemInfo.Data
				.Where (e => e.type == "crate" && e.ID == "Crate_Tutorial").First ();
			}

			showBoxes = true;
			weaponItems.Clear();
			// With no stored offers, one level-1 weapon per rank is rolled and its ID saved, so
			// later opens restore the same three.
			if (string.IsNullOrEmpty (GameContextModel.Instance.shop_daily_weapon1)) {
				List<ItemInfoModel> rank1 = 
					StaticDataManager.Instance.ItemInfo.Data
						.Where (e => e.type == "weapon" && e.rank == 1 && e.level == 1).ToList();

				List<ItemInfoModel> rank2 = 
					StaticDataManager.Instance.ItemInfo.Data
						.Where (e => e.type == "weapon" && e.rank == 2 && e.level == 1).ToList();

				List<ItemInfoModel> rank3 = StaticDataManager.Instance.ItemInfo.Data
						.Where (e => e.type == "weapon" && e.rank == 3 && e.level == 1).ToList();

				// Random.Range with ints excludes the upper bound, so the index is 0 to Count-1.
				// An empty rank list throws.
				weaponItems.Add (rank1 [UnityEngine.Random.Range (0, rank1.Count)]);
				weaponItems.Add (rank2 [UnityEngine.Random.Range (0, rank2.Count)]);
				weaponItems.Add (rank3 [UnityEngine.Random.Range (0, rank3.Count)]);

				// Each offer is mapped to its WeaponInfoModel through Weapon_ID. First throws if
				// no match exists.
				weapons = weaponItems.Select (e => StaticDataManager.Instance.Weapon.Data
					.Where (e1 => e1.ID == e.Weapon_ID).First ()).ToList ();

				GameContextModel.Instance.shop_daily_weapon1 = weaponItems [0].ID;
				GameContextModel.Instance.shop_daily_weapon2 = weaponItems [1].ID;
				GameContextModel.Instance.shop_daily_weapon3 = weaponItems [2].ID;

				weaponCount = 3;
			} else {
				// Restores the offers from the three saved IDs. First throws if an ID is no longer
				// in the data.
				weaponItems.Add (StaticDataManager.Instance.ItemInfo.Data
					.Where (e1 => e1.ID == GameContextModel.Instance.shop_daily_weapon1).First ());
				weaponItems.Add (StaticDataManager.Instance.ItemInfo.Data
					.Where (e1 => e1.ID == GameContextModel.Instance.shop_daily_weapon2).First ());
				weaponItems.Add (StaticDataManager.Instance.ItemInfo.Data
					.Where (e1 => e1.ID == GameContextModel.Instance.shop_daily_weapon3).First ());

				weapons = weaponItems.Select (e => StaticDataManager.Instance.Weapon.Data
					.Where (e1 => e1.ID == e.Weapon_ID).First ()).ToList ();
				weaponCount = 0;
			}

			funcs = StringHelper.GetSplitList (GameContextModel.weapon_ranks_func, ",")
				.ToList ();
			// genCrateCount must follow genCrateStates, and genGunStates must follow the weapons
			// rebuild above.
			genPrices ();
			genCrateStates ();
			genCrateCount ();

			genGunStates ();
			yield return this.EmitChange ();
			break;
		// Refreshes the crate items but hides the 3D boxes.
		case "Action_HideShop3DBox":
			items = StaticDataManager.Instance.ItemInfo.Data
				.Where (e => e.type == "crate")
				.Take (3)
				.ToList ();

			if (GameContextModel.Instance.tut_box) {
				items [0] = StaticDataManager.Instance.ItemInfo.Data
					.Where (e => e.type == "crate" && e.ID == "Crate_Tutorial").First ();
			}
			showBoxes = false;
			yield return this.EmitChange ();
			break;
		case "Action_ShowShopCrate":
			isShowCrate = true;
			yield return this.EmitChange ();
			break;
		// Viewing the weapon tab clears the new-weapon badge.
		case "Action_ShowShopWeapon":
			isShowCrate = false;
			weaponCount = 0;
			genGunStates ();
			yield return this.EmitChange ();
			break;
		// Adds the bought weapon to the player's parallel gun lists and raises that tier's daily
		// buy count. Both props must be present, or nothing happens.
		case "Action_BuyWeapon":
			if (!action.Props.ContainsKey ("BuyWeapon")) {
				break;
			}
			if (!action.Props.ContainsKey ("BuyWeapon_index")) {
				break;
			}

			ItemInfoModel item = 
				action.Props ["BuyWeapon"] as ItemInfoModel;

			int buyIndex = (int)action.Props ["BuyWeapon_index"];

			List<string> guns = GameContextModel.Instance.list_own_guns.GetSplitList (",");
			List<string> gunLevels = GameContextModel.Instance.list_own_guns_level.GetSplitList (",");
			List<string> newGuns = GameContextModel.Instance.list_new_guns.GetSplitList (",");
			List<string> gunCounts = GameContextModel.Instance.list_own_guns_count.GetSplitList (",");

			List<string> buyCounts = GameContextModel.Instance.weapons_day_buy_count.GetSplitList (",");

			// An owned gun only has its count raised at the same index in list_own_guns_count, so
			// the gun, level, count and new lists must stay index-aligned.
			if (guns.Contains (item.ID)) {
				int i = guns.IndexOf (item.ID);
				int count = int.Parse(gunCounts [i]);
				gunCounts [i] = (count + 1).ToString();
			} else {
				guns.Add (item.ID);
				// Records the new gun's index in list_new_guns; with four guns owned, buying a
				// fifth adds "4".
				newGuns.Add ((guns.Count - 1).ToString ());
				gunLevels.Add (item.level.ToString ());
				gunCounts.Add ("1");
			}

			// This raises the next price for the tier; tier 0 goes from count 0 to 1, so its price
			// moves from 200 to 231.
			int newCount = int.Parse (buyCounts [buyIndex]) + 1;
			buyCounts [buyIndex] = newCount.ToString ();

			GameContextModel.Instance.list_own_guns = guns.JoinList (",");
			GameContextModel.Instance.list_own_guns_level = gunLevels.JoinList (",");
			GameContextModel.Instance.list_new_guns = newGuns.JoinList (",");
			GameContextModel.Instance.list_own_guns_count = gunCounts.JoinList (",");

			GameContextModel.Instance.weapons_day_buy_count = buyCounts.JoinList (",");

			// Counts distinct guns owned, not total copies.
			GameContextModel.Instance.st_weapon_owned = guns.Count;

			GameContextModel.Instance.CheckAchievement ();

			genPrices ();
			genGunStates ();
			yield return this.EmitChange ();
			break;
		// Starts a slot's unlock timer. The model keeps a local-time finish time, while
		// PlayerPrefs gets a Unix time computed from UtcNow, both offset by GetCrateTime seconds
		// for the slot's crate.
		case "Action_ShopTapToUnlock":
			if (!action.Props.ContainsKey ("ShopTapToUnlock_index")) {
				break;
			}
			int crateIndex = (int)action.Props ["ShopTapToUnlock_index"];

			DateTime now = DateTime.Now;

			DateTime finishTime = now.AddSeconds (GameContextModel.Instance.GetCrateTime (items [crateIndex]));
			GameContextModel.Instance.crate_finish_time = finishTime.ToSaved ();

			PlayerPrefs.SetString (
				"crate_finish_time",
				string.Empty +
					TimeHelper.ToUnixTime (DateTime.UtcNow.AddSeconds (GameContextModel.Instance.GetCrateTime (items [crateIndex]))));

			GameContextModel.Instance.crate_is_unlocking = true;
			PlayerPrefs.SetInt ("crate_is_unlocking", 1);

			Debug.Log ("Action_ShopTapToUnlock######crate_is_unlocking:" + PlayerPrefs.GetInt ("crate_is_unlocking", -1));
			List<int> boxStorageCount = 
			GameContextModel.Instance.crates_storage_count.GetSplitList (",")
					.Select (e => int.Parse (e))
						.ToList ();
			List<bool> cratesIsUnlocking = 
			GameContextModel.Instance.crates_is_unlocking.GetSplitList (",")
					.Select (e => bool.Parse (e))
						.ToList ();

			// Storage never drops below zero.
			if (boxStorageCount [crateIndex] > 0) {
				boxStorageCount [crateIndex]--;
			}
			cratesIsUnlocking [crateIndex] = true;
			GameContextModel.Instance.crates_is_unlocking = cratesIsUnlocking.JoinList (",");

			GameContextModel.Instance.crates_storage_count = boxStorageCount.JoinList (",");

			PlayerPrefs.SetInt ("crate_storage_all_count", boxStorageCount.Sum ());

			// The slot is patched straight to Unlocking instead of being rebuilt from saved
			// strings; genCrateCount then returns 0 while it unlocks.
			crateStates [crateIndex] = new Tuple<ItemInfoModel, ShopCrateState, int> (
				items [crateIndex], 
				ShopCrateState.Unlocking,
				boxStorageCount[crateIndex]
			);
			currentUnlockingCrateIndex = crateIndex;

			crateFinishTime = finishTime;
			genCrateCount ();

			// Flushes the PlayerPrefs writes above to disk.
			PlayerPrefs.Save ();
			yield return this.EmitChange ();
			break;
		// Clears the slot's unlocking and open flags. If the slot was unlocking, the running timer
		// is also cleared in the model and PlayerPrefs. genCrateStates then shows the slot as
		// Locked or CanBuy, depending on its storage.
		case "Action_ShopTapToOpen":
			if (!action.Props.ContainsKey ("ShopTapToOpen_index")) {
				break;
			}
			int tapCrateIndex = (int)action.Props ["ShopTapToOpen_index"];

			List<bool> tapCratesIsUnlocking = 
				GameContextModel.Instance.crates_is_unlocking.GetSplitList (",")
					.Select (e => bool.Parse (e))
						.ToList ();

			List<bool> tapCratesIsOpen = 
				GameContextModel.Instance.crates_is_open.GetSplitList (",")
					.Select (e => bool.Parse (e))
						.ToList ();

			if (tapCratesIsUnlocking [tapCrateIndex]) {
				GameContextModel.Instance.crate_finish_time = string.Empty;
				PlayerPrefs.SetString ("crate_finish_time", "0");
				GameContextModel.Instance.crate_is_unlocking = false;
				PlayerPrefs.SetInt ("crate_is_unlocking", 0);
				PlayerPrefs.Save ();
				Debug.Log ("Action_ShopTapToOpen######crate_is_unlocking:" + PlayerPrefs.GetInt ("crate_is_unlocking", -1));
			}
			tapCratesIsUnlocking [tapCrateIndex] = false;
			tapCratesIsOpen [tapCrateIndex] = false;
			GameContextModel.Instance.crates_is_unlocking = tapCratesIsUnlocking.JoinList (",");
			GameContextModel.Instance.crates_is_open = tapCratesIsOpen.JoinList (",");

			genCrateStates ();
			genCrateCount ();
			// tut_box is cleared after genCrateStates, so items[0] stays the tutorial crate until
			// the next rebuild.
			if (tapCrateIndex == 0 && GameContextModel.Instance.tut_box) {
				GameContextModel.Instance.tut_box = false;
			}
			break;
		// Marks the slot open when its timer ends, clears the timer and resets all three unlocking
		// flags. Exceptions are logged and swallowed. A missing index prop exits the switch before
		// EmitChange.
		case "Action_ShopTimeToOpen":
			try {
				if (!action.Props.ContainsKey ("ShopTimeToOpen_index")) {
					break;
				}
				Debug.Log ("Action_ShopTimeToOpen###############################################################");
				int timeCrateIndex = (int)action.Props ["ShopTimeToOpen_index"];


				List<bool> timeCratesIsOpen = 
				GameContextModel.Instance.crates_is_open.GetSplitList (",")
						.Select (e => bool.Parse (e))
							.ToList ();
				timeCratesIsOpen [timeCrateIndex] = true;
				GameContextModel.Instance.crates_is_open = timeCratesIsOpen.JoinList (",");
				GameContextModel.Instance.crate_finish_time = string.Empty;
				PlayerPrefs.SetString ("crate_finish_time", "0");
				GameContextModel.Instance.crate_is_unlocking = false;
				PlayerPrefs.SetInt ("crate_is_unlocking", 0);
				Debug.Log ("Action_ShopTimeToOpen######crate_is_unlocking:" + PlayerPrefs.GetInt ("crate_is_unlocking", -1));
				GameContextModel.Instance.crates_is_unlocking = "false,false,false";

				genCrateStates ();
				genCrateCount ();
				PlayerPrefs.Save ();
				if (timeCrateIndex == 0 && GameContextModel.Instance.tut_box) {
					GameContextModel.Instance.tut_box = false;
				}
			} catch (Exception e) {
				Debug.Log (e);
			}
			yield return this.EmitChange ();
			break;
		// Same steps as Action_ShopTimeToOpen with the same prop key, but it ends without yielding
		// EmitChange.
		case "Action_ShopTimeToOpen2":
			try {
				if (!action.Props.ContainsKey ("ShopTimeToOpen_index")) {
					break;
				}
				Debug.Log ("Action_ShopTimeToOpen2###############################################################");
				int timeCrateIndex = (int)action.Props ["ShopTimeToOpen_index"];

				List<bool> timeCratesIsOpen = 
				GameContextModel.Instance.crates_is_open.GetSplitList (",")
						.Select (e => bool.Parse (e))
							.ToList ();
				timeCratesIsOpen [timeCrateIndex] = true;
				GameContextModel.Instance.crates_is_open = timeCratesIsOpen.JoinList (",");
				GameContextModel.Instance.crate_finish_time = string.Empty;
				PlayerPrefs.SetString ("crate_finish_time", "0");
				GameContextModel.Instance.crate_is_unlocking = false;
				PlayerPrefs.SetInt ("crate_is_unlocking", 0);
				Debug.Log ("Action_ShopTimeToOpen2######crate_is_unlocking:" + PlayerPrefs.GetInt ("crate_is_unlocking", -1));
				GameContextModel.Instance.crates_is_unlocking = "false,false,false";

				genCrateStates ();
				genCrateCount ();
				PlayerPrefs.Save ();
				if (timeCrateIndex == 0 && GameContextModel.Instance.tut_box) {
					GameContextModel.Instance.tut_box = false;
				}
			} catch (Exception e) {
				Debug.Log (e);
			}
			break;
		// Only refreshes the crate timer display while the shop is on screen.
		case "Action_HandleShopCrateTime":
			if (UIRouter.Instance.currentShow == "UI_shop01") {
				yield return this.EmitChange ();
			}
			break;
		case "Action_UpdateCurrencyNum":
			// Refreshes only when the screen shown before the current one was the shop.
			if (UIRouter.Instance.GetPrevShow () == "UI_shop01") {
				yield return this.EmitChange ();
			}
			break;
		case "Action_HandleShopWeaponTime":
			// Recomputes the countdown string only while the shop is shown with the weapon tab
			// active.
			if (UIRouter.Instance.currentShow == "UI_shop01" && !isShowCrate) {
				weaponChangeTime = GetLeftTime ();
				yield return this.EmitChange ();
			}
			break;
		// Rolls three new offers, saves their IDs and resets the day buy counts to 0,0,0, so
		// prices return to 200, 500 and 3000 and the offers count as new.
		case "Action_ChangeShopWeapon":
			weaponItems.Clear ();
			List<ItemInfoModel> rankC1 = 
				StaticDataManager.Instance.ItemInfo.Data
					.Where (e => e.type == "weapon" && e.rank == 1 && e.level == 1).ToList();

			List<ItemInfoModel> rankC2 = 
				StaticDataManager.Instance.ItemInfo.Data
					.Where (e => e.type == "weapon" && e.rank == 2 && e.level == 1).ToList();

			List<ItemInfoModel> rankC3 = StaticDataManager.Instance.ItemInfo.Data
					.Where (e => e.type == "weapon" && e.rank == 3 && e.level == 1).ToList();

			weaponItems.Add (rankC1 [UnityEngine.Random.Range (0, rankC1.Count)]);
			weaponItems.Add (rankC2 [UnityEngine.Random.Range (0, rankC2.Count)]);
			weaponItems.Add (rankC3 [UnityEngine.Random.Range (0, rankC3.Count)]);

			weapons = weaponItems.Select (e => StaticDataManager.Instance.Weapon.Data
				.Where (e1 => e1.ID == e.Weapon_ID).First ()).ToList ();
			GameContextModel.Instance.shop_daily_weapon1 = weaponItems [0].ID;
			GameContextModel.Instance.shop_daily_weapon2 = weaponItems [1].ID;
			GameContextModel.Instance.shop_daily_weapon3 = weaponItems [2].ID;
			GameContextModel.Instance.weapons_day_buy_count = "0,0,0";

			funcs = StringHelper.GetSplitList (GameContextModel.weapon_ranks_func, ",")
				.ToList ();
			genPrices ();
			genGunStates ();
			weaponCount = 3;
			break;
		}
	}

	public override Dictionary<string,object> GetInitState (){
		return BindingUtils.CreateBindingDict (this);
	}
}
