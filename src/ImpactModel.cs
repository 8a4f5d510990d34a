/*
 * Serializable row of impact data with plain fields and no logic.
 */
using System;
using UnityEngine;

[Serializable]
public class ImpactModel
{
	public string ID;
	public string target_prop;
	public string condition;
	public string type;
	public float each_duration;
	public int count;
	public string exp;
}
