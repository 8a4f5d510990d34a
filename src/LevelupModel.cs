/*
 * Serializable row of level-up data, keyed by ID, plain fields only.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelupModel
{
	public string ID;
	public int level ;
	public int exp ;
	public int hp ;
	public string ItemInfo_ID;
	public int count ;
	
}
