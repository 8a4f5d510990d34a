/*
 * Serializable row of spawn data held in the _SpawnInfoData list; plain fields only.
 */
using System;
using UnityEngine;

[Serializable]
public class SpawnInfoModel
{
	public string ID;
	public string MissionInfo_ID;
	public int part_index ;
	public string spawn_id;
	public string type;
	public int group_id ;
	public string gen_condition;
	public string EnemyInfo_ID;
	public int enemy_count ;
	public string tag;
	
}
