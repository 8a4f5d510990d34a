/*
 * Runs a loop once per second after a five-frame delay, reading the saved shop weapon change time
 * from the shared game context. When that time is missing or has passed, it stores now plus twelve
 * hours and dispatches Action_ChangeShopWeapon; otherwise it dispatches
 * Action_HandleShopWeaponTime.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
public class ShopWeaponClock : MonoBehaviour  {
	public static int TimeLimited = 60 * 60 * 6;
    void Awake()
    {

    }
	public static DateTime GetNow()
	{
		return DateTime.Now;
	}
	public static DateTime GetToday()
	{
		DateTime t = GetNow();
		DateTime ret = new DateTime(t.Year, t.Month, t.Day, 0, 0, 0);
		return ret;
	}

	public static DateTime GetShopWeaponChangeTime()
	{
		return TimeHelper.ParseSaved(GameContextModel.Instance.shop_weapon_change_time);
	}

	IEnumerator Start()
	{
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		while (true)
		{
			// A saved string that cannot be parsed comes back as DateTime.MinValue, so it also
			// counts as passed.
			if (string.IsNullOrEmpty(GameContextModel.Instance.shop_weapon_change_time) || GetNow() > GetShopWeaponChangeTime())
			{
				// Written with ToSaved so that ParseSaved can read it back in the fixed invariant
				// form.
				GameContextModel.Instance.shop_weapon_change_time = GetNow().AddHours(12).ToSaved();
				new UFAction("Action_ChangeShopWeapon").PriorityHigh().Dispatch();
			}
			else
			{
				new UFAction("Action_HandleShopWeaponTime").PriorityHigh().Dispatch();
			}
			yield return new WaitForSeconds(1);
		}
	}
}
