/*
 * Drives one weapon tile in the shop by wrapping a prebuilt GameObject; the class is not a
 * component. The constructor caches child widgets and wires three clicks. Render then fills the
 * widgets and records the item, index, price and upgrade flag that those clicks read, so the
 * handlers act on the most recent Render. Clicking before any Render sends a null item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class ShopWeaponItem {

	GameObject root;

	GameObject infoicon;
	GameObject moneyicon;
	GameObject txtmoney;	//记录升级的钱
	GameObject prograssbg;
	GameObject progross;	//记录升级已经收集到的零件
	GameObject txtname;
	GameObject txtrank;
	GameObject txtweaponcount;
	GameObject weapongo;
	GameObject stars_1;
	GameObject stars_2;
	GameObject stars_3;
	GameObject weapontype;
	GameObject bluecircle;
	GameObject moneybutton;
	GameObject flashlight;
	GameObject arrow;

	/// <summary>
	/// Set by Render and read by the click handlers; canUpgrade stays false until a Render finds
	/// enough parts.
	/// </summary>
	ItemInfoModel iteminfo;
	int index;
	int price;
	bool canUpgrade;

	public ShopWeaponItem(GameObject root){

		this.root = root;

		infoicon = GetRoot ().FindChild ("infoicon");
		moneyicon = GetRoot ().FindChild ("moneyicon");
		txtmoney = GetRoot ().FindChild ("txtmoney");
		progross = GetRoot ().FindChild ("progross");
		txtname = GetRoot ().FindChild ("txtname");
		txtrank = GetRoot ().FindChild ("txtrank");
		txtweaponcount = GetRoot ().FindChild ("txtweaponcount");
		weapongo = GetRoot ().FindChild ("weapon");
		stars_1 = GetRoot ().FindChild ("stars_1");
		stars_2 = GetRoot ().FindChild ("stars_2");
		stars_3 = GetRoot ().FindChild ("stars_3");
		weapontype = GetRoot ().FindChild ("weapontype");
		bluecircle = GetRoot ().FindChild ("bluecircle");
		moneybutton = GetRoot ().FindChild ("moneybutton");
		flashlight = GetRoot().FindChild("flashlight");
		arrow = GetRoot().FindChild("arrow");
		prograssbg = GetRoot().FindChild("prograssbg");

		UIEventListener.Get (infoicon).onClick = (GameObject go) => {

			new UFAction("Action_ShowDialogWithAnim")
				.AddProp("currentShow", "UI_weaponinfo")
				.AddProp("ShopItem", iteminfo).PriorityHigh().NotFilter().Dispatch();
		};

		UIEventListener.Get(moneybutton).onClick = (GameObject go) => {

			new UFAction("Action_BuyWeapon").AddProp("BuyWeapon", iteminfo).AddProp("BuyWeapon_index", index)
				.AddProp("BuyWeapon_price", price).Dispatch();
		};

		// Opens the upgrade window only when the last Render marked the weapon as ready.
		UIEventListener.Get(prograssbg).onClick = (GameObject go) => {

			if(canUpgrade)
			{
				new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_weapon01").PriorityHigh().Dispatch();
			}

		};

	}


	public GameObject GetRoot() {
		return root;
	}

	public IEnumerator Render(ItemInfoModel itemInfo, WeaponInfoModel weapon, int weaponNum, int price, int i, System.Tuple<int,int> gunState) {

		canUpgrade = false;

		index = i;
		this.price = price;

		iteminfo = itemInfo;

		txtname.UILabel ().text = itemInfo.name;

		// Rank 1 is COMMON and 2 is RARE; any other value, including 0, falls through to EPIC.
		if (itemInfo.rank == 1) {

			txtrank.UILabel ().text = "COMMON";
			txtrank.UILabel ().color = ColorHelper.Instance.color1;

			bluecircle.UISprite().color = ColorHelper.Instance.color1;

		} else if (itemInfo.rank == 2) {

			txtrank.UILabel ().text = "RARE";
			txtrank.UILabel ().color = ColorHelper.Instance.color2;
			bluecircle.UISprite().color = ColorHelper.Instance.color2;

		} else {

			txtrank.UILabel ().text = "EPIC";
			txtrank.UILabel ().color = ColorHelper.Instance.color3;
			bluecircle.UISprite().color = ColorHelper.Instance.color3;
		}

		weapontype.UISprite ().spriteName = itemInfo.tag;
		weapongo.UISprite ().spriteName = itemInfo.icon;

		txtmoney.UILabel ().text = (price).ToString ();


		// gunState holds the parts collected and the parts needed, and a needed count of 0 means
		// maxed: for example, (3,0) shows "3/MAX" and a full bar.
		if (gunState.Item2 == 0) {
			txtweaponcount.UILabel ().text =  gunState.Item1 + "/MAX";
		}else{
			txtweaponcount.UILabel ().text =  gunState.Item1 + "/" + gunState.Item2;
		}
		// The +0f forces float division: integer 3/5 would give 0, while 3f/5f gives a fill of
		// 0.6.
		progross.UISprite().fillAmount = gunState.Item2 == 0 ? 1 : ( ((gunState.Item1 + 0f)) / ((gunState.Item2 + 0f)));

		// The weapon is ready only when a goal exists and is met: (5,5) lights the flash and arrow
		// and allows upgrading, while (4,5) and (3,0) do not.
		if(gunState.Item1 >= gunState.Item2 && gunState.Item2 != 0)
		{
			flashlight.Show();
			arrow.Show();
			canUpgrade = true;
			progross.UISprite().spriteName = "progress_02";
		}else{
			flashlight.Hide();
			arrow.Hide();
			canUpgrade = false;
			progross.UISprite().spriteName = "progress_03";
		}


		// Sums the comma-separated part counts from the current level onward: with "2,4,8" at
		// level 2 it skips one entry and sums 4+8=12. Holding at least that many parts recolors
		// the button, icon and price and turns off the button's collider so it takes no clicks. A
		// non-numeric entry makes int.Parse throw.
		if(gunState.Item1 >= StringHelper.GetSplitList(weapon.up_part_count, ",").Select(e=>int.Parse(e)).Skip(InfoModelHelper.GetWeaponLevel(iteminfo)-1).Sum())
		{
			moneybutton.UISprite().color = HSBColor.FromColor(moneybutton.UISprite().color).B(0.3f).ToColor();
			moneyicon.UISprite().color = HSBColor.FromColor(moneyicon.UISprite().color).B(0.3f).ToColor();
			txtmoney.UILabel().color = HSBColor.FromColor(txtmoney.UILabel().color).B(0.3f).ToColor();

			moneybutton.collider.enabled = false;
		}else{
			// Each render resets the colors and the collider, so a reused tile does not stay
			// disabled from an earlier weapon.
			moneybutton.UISprite().color = HSBColor.FromColor(moneybutton.UISprite().color).B(1f).ToColor();
			moneyicon.UISprite().color = HSBColor.FromColor(moneyicon.UISprite().color).B(1f).ToColor();
			txtmoney.UILabel().color = HSBColor.FromColor(txtmoney.UILabel().color).B(1f).ToColor();
			moneybutton.collider.enabled = true;

		}


		yield return 0;
	}
}
