/*
 * Serializable row of reward data with plain fields, stored in the _RewardInfoData list.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardInfoModel
{
	public string ID;
	public string name;
	public string key;
	public string ItemInfo_ID;
	public string value;
	public string type;
	public int sample;
	public int weight;
	public int min;
	public int max;
}
