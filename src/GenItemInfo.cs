/*
 * Serializable record pairing an item's info with its spawn point and mission data.
 */
using UnityEngine;

[System.Serializable]
public class GenItemInfo
{
	public ItemInfoModel itemInfo;
	public Transform SpawnerPoint;
	public MissionInfoModel MissionInfo;
	public SpawnInfoModel SpawnInfo;
}
