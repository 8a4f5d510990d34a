/*
 * Serializable row of skill data, held in the _SkillData list that StaticDataManager loads; the
 * class has only fields, so their meaning comes from the code that reads them.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillModel
{
	public string ID;
	public string logic;
	public string Impact_ID;
	public string Child_Skill_ID;
	public string Castor_Effect_ID;
	public string Point_Effect_ID;
	public string Target_Effect_ID;
	public string type;
	public string condition;
	public string AOE;
	public string target_bind_point;
	public string castor_bind_point;
	public string target_layer;
	public float max_distance ;
	public float each_duration ;
	public int count ;
	public float speed;
}
