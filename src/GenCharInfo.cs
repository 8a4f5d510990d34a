/*
 * Serializable bundle of a spawn point with mission, spawn and character data.
 */
using UnityEngine;

[System.Serializable]
public class GenCharInfo
{
	public Transform SpawnerPoint;
	public MissionInfoModel MissionInfo;
	public SpawnInfoModel SpawnInfo;
	public CharInfoModel CharInfo;
}
