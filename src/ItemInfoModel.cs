/*
 * Serializable row of item data; TrashManager passes its model field to _Spawner as a Resources
 * path when it spawns a drop.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemInfoModel
{
	public string ID;
	public string name;
	public int level;
	public string type;
	public string tag;
	public string Weapon_ID;
	public int default_count;
	public int count_limit;
	public int rank;
	public string tips;
	public string buy_price_type;
	public int buy_price;
	public string finish_price_type;
	public int finish_price;
	public string icon;
	public string model;
}
