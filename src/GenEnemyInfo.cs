/*
 * Serializable record pairing enemy info with group, count, wander flag, point and mission data.
 */
using UnityEngine;

[System.Serializable]
public class GenEnemyInfo
{
	public EnemyInfoModel enemyInfo;
	public int groupIndex;
	public int count;
	public bool isWander;
	public Transform SpawnerPoint;
	public MissionInfoModel MissionInfo;
	public SpawnInfoModel SpawnInfo;
}
