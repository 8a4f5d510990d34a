/// <summary>
/// WeaponInfoUIHolder
/// </summary>
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class WeaponInfoUIHolder : UFUIHolder<WeaponInfoUIHolder> {

	GameObject root;
	GameObject back;

	GameObject gun;
	GameObject light;
	GameObject progress;
	GameObject sign;
	GameObject star01;
	GameObject star02;
	GameObject star03;

	GameObject txttype;
	GameObject txtname;
	GameObject txtcount;

	GameObject txt_damage;
	GameObject txt_crit;
	GameObject txt_range;
	GameObject txt_freq;
	GameObject txt_reload;
	GameObject txt_cart;

/// <summary>
/// 枪的信息
/// </summary>
	[Binding]
	ItemInfoModel item;
	[Binding]
	WeaponInfoModel weapon;

	/// <summary>
	/// Caches every child widget once; root must be set before the lookups because GetRoot returns
	/// it.
	/// </summary>
	public override void Init() {

		GameObject UIRoot = GameObject.Find ("UIRoot");

		root = UIRoot.FindChild ("UI_weaponinfo");

		back = GetRoot ().FindChild ("close_button");
		gun = GetRoot ().FindChild ("gun");
		light = GetRoot ().FindChild ("light");
		star01 = GetRoot ().FindChild ("star01");
		star02 = GetRoot ().FindChild ("star02");
		star03 = GetRoot ().FindChild ("star03");
		progress = GetRoot ().FindChild ("progress");
		sign = GetRoot ().FindChild ("sign");
		txttype = GetRoot ().FindChild ("txttype");
		txtname = GetRoot ().FindChild ("txtname");
		txtcount = GetRoot ().FindChild ("txtcount");

		txt_damage = GetRoot ().FindChild ("txt_damage");
		txt_crit = GetRoot ().FindChild ("txt_crit");
		txt_range = GetRoot ().FindChild ("txt_range");
		txt_freq = GetRoot ().FindChild ("txt_freq");
		txt_reload = GetRoot ().FindChild ("txt_reload");
		txt_cart = GetRoot ().FindChild ("txt_cart");

		UIEventListener.Get (back).onClick = (GameObject _go) => {
			new UFAction("Action_HistroyBack").Dispatch();
		};

		// Each WeaponInfoStore change reruns OnUpdate, which reads the fields bound from that
		// change.
		WeaponInfoStore.Instance.AddChangeListener (OnUpdate);

	}

	IEnumerator OnUpdate(Dictionary<string,object> state) {


		// Binding fills item and weapon from the store state, and everything below reads them, so
		// this call must come first.
		BindingUtils.Bind (state, this);
		gun.UISprite ().spriteName = item.icon;
		light.UISprite ().color = ColorHelper.GetWeaponColorByRank (item.rank);

		// All stars are shown first and then hidden by rank: rank 1 keeps one star, rank 2 keeps
		// two, and rank 3 or any other value keeps all three.
		star01.Show ();
		star02.Show ();
		star03.Show ();
		switch (item.rank) {
		case 1:
			star01.Hide ();
			star02.Hide ();
			break;
		case 2:
			star01.Hide ();
			break;
		case 3:
			break;
		default:
			break;
		}
		sign.UISprite ().spriteName = item.tag;

		// ToUpper makes a tag such as "rifle" show as "TYPE: RIFLE".
		txttype.UILabel ().text = "TYPE: " + item.tag.ToUpper ();
		txtname.UILabel ().text = item.name;

		//获取武器的数量
		if (InfoModelHelper.GetWeaponCurrentLevelUpPartCount (item) == 0) {
			// A needed-part count of 0 marks the weapon as maxed, so it shows "/MAX" and a full
			// bar instead of dividing by zero.
			txtcount.UILabel ().text = InfoModelHelper.GetWeaponCount (item) + "/MAX";
			progress.UISprite ().fillAmount = 1;
		} else {
			txtcount.UILabel ().text = InfoModelHelper.GetWeaponCount (item) + "/" + InfoModelHelper.GetWeaponCurrentLevelUpPartCount (item);
			// Float division: 3 parts out of 6 needed gives a fill of 0.5, where integer division
			// would give 0.
			progress.UISprite ().fillAmount = (InfoModelHelper.GetWeaponCount (item) + 0f) / (InfoModelHelper.GetWeaponCurrentLevelUpPartCount (item) + 0f);
		}

		// Stats come from the weapon record's current level; the "" + turns each number into text,
		// and the reload time gets a " sec" suffix.
		txt_damage.UILabel ().text = "" + InfoModelHelper.GetWeaponCurrentLevelDmg (weapon);
		txt_crit.UILabel ().text = "" + InfoModelHelper.GetWeaponCurrentLevelCri (weapon);
		txt_range.UILabel ().text = "" + InfoModelHelper.GetWeaponCurrentLevelDistance (weapon);
		txt_freq.UILabel ().text = "" + InfoModelHelper.GetWeaponCurrentLevelFrequency (weapon);
		txt_reload.UILabel ().text = "" + InfoModelHelper.GetWeaponCurrentLevelColdTime (weapon) + " sec";
		txt_cart.UILabel ().text = "" + InfoModelHelper.GetWeaponCurrentLevelCart (weapon);

		yield return 0;
	}

	public override GameObject GetRoot() {
		return root;
	}
}
