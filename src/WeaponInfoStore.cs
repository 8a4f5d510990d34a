/*
 * Prepares the weapon info popup: given a "ShopItem" prop, it stores the item, looks up the weapon
 * record with the matching Weapon_ID, and then notifies listeners so the popup can redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class WeaponInfoStore : UFStore<WeaponInfoStore> {

	/// <summary>
	/// 枪的信息
	/// </summary>
	[Binding]
	ItemInfoModel item;
	[Binding]
	WeaponInfoModel weapon;

	public override IEnumerator Execute(UFAction action) {

		switch (action.Type) {

		case "Action_HandleViewInside_UI_weaponinfo":

			if (action.Props.ContainsKey ("ShopItem")) {

				item = (action.Props ["ShopItem"] as ItemInfoModel);

				// First throws if no static weapon record has the item's Weapon_ID.
				weapon = StaticDataManager.Instance.Weapon.Data.Where(e=>e.ID == item.Weapon_ID).First();
				yield return EmitChange ();
			} 

			break;

		default:
			break;
		}

		yield return 0;
	}

	public override Dictionary<string, object> GetInitState() {
		return new Dictionary<string, object> {
		};
	}
}
