/*
 * Serializable row of weapon data, declared as WeaponInfoModel rather than the file's name, and
 * listed by _WeaponInfoData, which StaticDataManager loads from WeaponPath at Awake; plain fields
 * only.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponInfoModel
{
	public string ID;
	public string Skill_ID;
	public string dmg_list;
	public float dmg_range ;
	public string cri_list;
	public string distance_list;
	public string frequency_list;
	public string cold_time_list;
	public int duration ;
	public string cart_list;
	public float back_off ;
	public string up_price_type;
	public string up_price_list;
	public string up_part_count;
	public string fx;
	public string gun_fire;
	public string smoke;
	public string flash;
	public string gun_pose;
	public string gun_cooling;
	public string model;
	public string color;
}
