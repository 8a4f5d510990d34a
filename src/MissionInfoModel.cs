/*
 * Serializable record of mission settings, kept in the list of _MissionInfoData, which
 * StaticDataManager loads at Awake; it has plain fields and no logic.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionInfoModel
{
	public string ID;
	public int map_index ;
	public string map_co;
	public string type;
	public float init_angle ;
	public string sky;
	public string map_start;
	public string map_refs;
	public string map_gates;
	public int time ;
	public string condition;
	public string win_trigger;
	public string lose_trigger;
	public string tasks;
	public string drop_collection;
	public int drop_count ;
	public string drop_box;
	public string drop_rate;
	public int drop_box_count ;
	
}
