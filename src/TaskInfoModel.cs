/*
 * Serializable row of task data stored in the _TaskInfoData list.
 */
using System;
using UnityEngine;

[Serializable]
public class TaskInfoModel
{
	public string ID;
	public string name;
	public string description;
	public string condition;
	public string var;
	public int num ;
	
}
