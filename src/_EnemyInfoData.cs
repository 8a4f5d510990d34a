/*
 * Component on a data prefab holding serialized enemy rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _EnemyInfoData : MonoBehaviour {
	public List<EnemyInfoModel> Data;
}
