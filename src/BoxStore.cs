/*
 * Opens a reward crate. genBoxState rolls the crate's reward rows through randomBox and the two
 * weighted draw helpers into per-category lists, then joins them into boxState in the order bucks,
 * golds, then weapons of rank 1 to 3. Execute runs that roll when the box view opens, credits each
 * result to GameContextModel and emits a change so bound views show the contents.
 * Action_BoxNextThing then steps index through boxState one result at a time. Every roll clears
 * and refills the shared lists, so only the latest opening is kept.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public class BoxStore : UFStore<BoxStore>
{
	[Binding] private bool showBox;
	[Binding] private bool showFly;
	[Binding] private int thingNum;
	[Binding] private ItemInfoModel item;
	[Binding] private int index;
	/// <summary>
	/// Each entry is (type code, item, rolled count, extra): type 1 is bucks, 2 golds and 3 weapon;
	/// the fourth value is InfoModelHelper.GetWeaponCount for weapons and 0 otherwise.
	/// </summary>
	[Binding] private List<Tuple<int, ItemInfoModel, int, int>> boxState = new List<Tuple<int, ItemInfoModel, int, int>>();
	/// <summary>
	/// Buckets filled by randomBox; weapons1 to weapons3 hold weapons of rank 1, 2 and 3, and
	/// genBoxState merges all five in this order.
	/// </summary>
	private List<Tuple<int, ItemInfoModel, int, int>> bucks = new List<Tuple<int, ItemInfoModel, int, int>>();
	private List<Tuple<int, ItemInfoModel, int, int>> golds = new List<Tuple<int, ItemInfoModel, int, int>>();
	private List<Tuple<int, ItemInfoModel, int, int>> weapons1 = new List<Tuple<int, ItemInfoModel, int, int>>();
	private List<Tuple<int, ItemInfoModel, int, int>> weapons2 = new List<Tuple<int, ItemInfoModel, int, int>>();
	private List<Tuple<int, ItemInfoModel, int, int>> weapons3 = new List<Tuple<int, ItemInfoModel, int, int>>();

	public BoxStore ()
	{
	}


	/// <summary>
	/// Takes every reward row whose key is the crate's ID and empties all buckets so results from
	/// an earlier opening cannot carry over. It then rebuilds boxState from the buckets once
	/// randomBox has filled them.
	/// </summary>
	private void genBoxState (ItemInfoModel crate)
	{
		List<RewardInfoModel> rewards = StaticDataManager.Instance.RewardInfo.Data.Where (e => e.key == crate.ID).ToList ();
		boxState.Clear ();
		bucks.Clear ();
		golds.Clear ();
		weapons1.Clear ();
		weapons2.Clear ();
		weapons3.Clear ();
		randomBox (rewards);
		boxState.Clear ();
		boxState.AddRange (bucks);
		boxState.AddRange (golds);
		boxState.AddRange (weapons1);
		boxState.AddRange (weapons2);
		boxState.AddRange (weapons3); 

	}

	/// <summary>
	/// The first row's sample decides the draw. Its absolute value is the number of picks; a
	/// positive value lets a row be picked again, and zero or a negative value draws distinct rows.
	/// For example, sample -3 picks three different rows and sample 2 picks two rows that may
	/// repeat. First() throws if no row matched the key.
	/// </summary>
	private void randomBox (List<RewardInfoModel> rewards)
	{
		thingNum = Mathf.Abs (rewards.First ().sample);
		bool withReplacement = rewards.First ().sample > 0;
		int type = 0;
		List<RewardInfoModel> picked = !withReplacement ? DrawWithoutReplacement (rewards, thingNum) : DrawWithReplacement (rewards, thingNum);
		foreach (RewardInfoModel reward in picked) {
			if (reward.type == "package") {
				type = 0;
				// A package row adds nothing itself. It recurses into the rows keyed by its value,
				// whose own first-row sample sets that draw, so nested packages expand into the
				// same buckets.
				randomBox (StaticDataManager.Instance.RewardInfo.Data.Where (e => e.key == reward.value).ToList ());
			} else if (reward.type == "bucks") {
				type = 1;
				ItemInfoModel rewardItem = StaticDataManager.Instance.ItemInfo.Data.Where (e => e.ID == reward.ItemInfo_ID).First ();
				// The int overload of Random.Range excludes its upper bound, so max + 1 makes max
				// reachable: min 5 and max 10 give a value from 5 to 10.
				int count = UnityEngine.Random.Range (reward.min, reward.max + 1);

				bucks.Add (new Tuple<int, ItemInfoModel, int, int> (type, rewardItem, count, 0));

				// Bucks given out are logged under the screen shown before the box; any other
				// screen logs nothing.
				if (UIRouter.Instance.GetPrevShow()=="UI_shop01") {
					FlurryLogger.Instance.Bucks_Out(FlurryType.Shop_Open_Box.ToString(), count);
				} 
				else if (UIRouter.Instance.GetPrevShow()=="UI_limitedtimeoffer01") {
					FlurryLogger.Instance.Bucks_Out(FlurryType.Limited_Open_Box.ToString(), count);
				}
				else if (UIRouter.Instance.GetPrevShow()=="UI_daliy01") {
					FlurryLogger.Instance.Bucks_Out(FlurryType.Daily.ToString(), count);
				}
				else if (UIRouter.Instance.GetPrevShow()=="UI_mission01") {
					FlurryLogger.Instance.Bucks_Out(FlurryType.Mission_Open_Box.ToString(), count);
				}

			} else if (reward.type == "golds") {
				type = 2;
				ItemInfoModel rewardItem = StaticDataManager.Instance.ItemInfo.Data.Where (e => e.ID == reward.ItemInfo_ID).First ();
				int count = UnityEngine.Random.Range (reward.min, reward.max + 1);


				golds.Add (new Tuple<int, ItemInfoModel, int, int> (type, rewardItem, count, 0));

				if (UIRouter.Instance.GetPrevShow()=="UI_shop01") {
					FlurryLogger.Instance.Golds_Out(FlurryType.Shop_Open_Box.ToString(), count);
				} 
				else if (UIRouter.Instance.GetPrevShow()=="UI_limitedtimeoffer01") {
					FlurryLogger.Instance.Golds_Out(FlurryType.Limited_Open_Box.ToString(), count);
				}
				else if (UIRouter.Instance.GetPrevShow()=="UI_daliy01") {
					FlurryLogger.Instance.Golds_Out(FlurryType.Daily.ToString(), count);
				}
				else if (UIRouter.Instance.GetPrevShow()=="UI_mission01") {
					FlurryLogger.Instance.Golds_Out(FlurryType.Mission_Open_Box.ToString(), count);
				}

			} else if (reward.type == "weapon") {
				Debug.Log ("%%%" + reward.ItemInfo_ID);
				type = 3;
				ItemInfoModel rewardItem = StaticDataManager.Instance.ItemInfo.Data.Where (e => e.ID == reward.ItemInfo_ID).First ();
				int count = UnityEngine.Random.Range (reward.min, reward.max + 1);
				// Only ranks 1 to 3 have a bucket; a weapon of any other rank is rolled but left
				// out of boxState.
				if (rewardItem.rank == 1) {
					weapons1.Add (new Tuple<int, ItemInfoModel, int, int> (type, rewardItem, count, InfoModelHelper.GetWeaponCount (rewardItem)));
				} else if (rewardItem.rank == 2) {
					weapons2.Add (new Tuple<int, ItemInfoModel, int, int> (type, rewardItem, count, InfoModelHelper.GetWeaponCount (rewardItem)));
				} else if (rewardItem.rank == 3) {
					weapons3.Add (new Tuple<int, ItemInfoModel, int, int> (type, rewardItem, count, InfoModelHelper.GetWeaponCount (rewardItem)));
				}
			}
		}

	}



	public override IEnumerator Execute (UFAction action)
	{
		switch (action.Type) {
		case "Action_HandleViewInside_UI_box01":
			if (action.Props.ContainsKey ("ShopItem")) {
				AndroidJavaManager.CloseFeatureView ();
				SoundManager.Instance.PlayOneShot (SoundManager.Instance.fx_openbox);
				item = action.Props ["ShopItem"] as ItemInfoModel;
				FlurryLogger.Instance.Chest_Consume (item.ID);
				genBoxState (item);
				showFly = true;
				showBox = true;
				index = 0;
				// thingNum is reset here to the number of results, replacing the draw count that
				// randomBox left in it; Action_BoxNextThing counts it down.
				thingNum = boxState.Count;

				// The four comma lists are parallel: position i of guns, gunLevels and gunCounts
				// describes the same weapon, and newGuns holds positions into guns.
				List<string> guns = StringHelper.GetSplitList (GameContextModel.Instance.list_own_guns, ",");
				List<string> gunLevels = StringHelper.GetSplitList (GameContextModel.Instance.list_own_guns_level, ",");
				List<string> newGuns = StringHelper.GetSplitList (GameContextModel.Instance.list_new_guns, ",");
				List<string> gunCounts = StringHelper.GetSplitList (GameContextModel.Instance.list_own_guns_count, ",");
				for (int i = 0; i < boxState.Count; i++) {
					Tuple<int, ItemInfoModel, int, int> thing = boxState [i];
					if (thing.Item1 == 3) {
						// A weapon already owned only raises its stored count by the rolled
						// amount. A new one is appended to all three parallel lists together so
						// they stay aligned, and its position is flagged as new.
						if (guns.Contains (thing.Item2.ID)) {
							int count =int.Parse(gunCounts [InfoModelHelper.GetWeaponIndex (thing.Item2)]) ;
							gunCounts [InfoModelHelper.GetWeaponIndex (thing.Item2)] = (count + thing.Item3).ToString();

						} else {
							guns.Add (thing.Item2.ID);
							newGuns.Add ((guns.Count - 1).ToString());
							gunLevels.Add (thing.Item2.level.ToString());
							gunCounts.Add (thing.Item3.ToString());
						}

					} else if (thing.Item1 == 1) {
						GameContextModel.Instance.AddBucksWithoutSkillEffect (thing.Item3);
					} else if (thing.Item1 == 2) {
						GameContextModel.Instance.AddGolds (thing.Item3);
					}
				}
				// The edited lists are written back only after every result has been applied.
				GameContextModel.Instance.list_own_guns = StringHelper.JoinList<string> (guns, ",");
				GameContextModel.Instance.list_own_guns_level = StringHelper.JoinList<string> (gunLevels, ",");
				GameContextModel.Instance.list_new_guns = StringHelper.JoinList<string> (newGuns, ",");
				GameContextModel.Instance.list_own_guns_count = StringHelper.JoinList<string> (gunCounts, ",");

				GameContextModel.Instance.st_weapon_owned = guns.Count;
				GameContextModel.Instance.st_box_opened += 1;
				GameContextModel.Instance.CheckAchievement ();
				yield return EmitChange ();

			}


			break;
		case "Action_KeepWeapon":
			break;
		case "Action_CheckBoxStorage":
			if (action.Props.ContainsKey ("ShopItem")) {
				item = action.Props ["ShopItem"] as ItemInfoModel;
				List<string> storages = StringHelper.GetSplitList (GameContextModel.Instance.crates_storage_count, ",");
				// The crate's position among the crate-type items indexes the storage list, so the
				// item must be one of them. Its stored count drops by one but never below zero,
				// and the sum of all counts is also saved to PlayerPrefs.
				int crateIndex = StaticDataManager.Instance.ItemInfo.Data.Where (e => e.type == "crate").ToList ().IndexOf (item);
				int storageCount = int.Parse (storages [crateIndex]);
				if (storageCount>0) {
					storageCount -- ;
				}
				storages [crateIndex] =  storageCount.ToString ();

				GameContextModel.Instance.crates_storage_count=StringHelper.JoinList<string> (storages, ",");

				PlayerPrefs.SetInt ("crate_storage_all_count", storages.Select (e => int.Parse (e)).Sum ());
				PlayerPrefs.Save ();

			}
			break;

		// Advances to the next result. A change is emitted only while index still points inside
		// boxState, so stepping past the last result updates no view.
		case "Action_BoxNextThing":
			showFly = true;
			showBox = false;
			index ++;
			thingNum--;
			if (index < boxState.Count) {
				yield return EmitChange ();
			}
			break;
		}
		yield return 0;

	}

	/// <summary>
	/// Each round drops rows already picked, sums the remaining weights and walks them, subtracting
	/// each weight until the random point falls inside one. With weights 5, 3, 2 and point 6.5,
	/// subtracting 5 leaves 1.5, which is below 3, so the second row is picked and the next round
	/// draws from weights 5 and 2. Asking for more picks than there are rows leaves later rounds
	/// with nothing to pick, so the result can be shorter than count.
	/// </summary>
	public List<RewardInfoModel> DrawWithoutReplacement (List<RewardInfoModel> rewards, int count)
	{
		List<RewardInfoModel> results = new List<RewardInfoModel> ();
		for (int i = 0; i < count; ) {
			List<RewardInfoModel> items = rewards.Where (e => !results.Contains (e)).ToList ();
			int weightSum = items.Select (e => e.weight).Sum ();
			float point = UnityEngine.Random.Range (0f, weightSum);
			for (int j = 0; j < items.Count; j++) {
				if (point < items [j].weight) {
					results.Add (items [j]);
					break;
				} else {
					point -= items [j].weight;
				}
			}
			i++;
		}
		return results;
	}


	/// <summary>
	/// Uses the same cumulative walk as DrawWithoutReplacement, but the weight total is computed
	/// once and every round draws from all rows, so a row can appear several times.
	/// </summary>
	public List<RewardInfoModel> DrawWithReplacement (List<RewardInfoModel> rewards, int count)
	{
		List<RewardInfoModel> results = new List<RewardInfoModel> ();
		int weightSum = rewards.Select (e => e.weight).Sum ();
		for (int i = 0; i < count; i++) {
			float point = UnityEngine.Random.Range (0f, weightSum);
			for (int j = 0; j < rewards.Count; j++) {
				if (point < rewards [j].weight) {
					results.Add (rewards [j]);
					break;
				} else {
					point -= rewards [j].weight;
				}
			}
		}
		return results;
	}

	/// <summary>
	/// The store starts with no initial state entries.
	/// </summary>
	public override Dictionary<string, object> GetInitState ()
	{
		return new Dictionary<string, object> ();
	}
}
