/*
 * Component on a data prefab holding serialized spawn rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _SpawnInfoData : MonoBehaviour {
	public List<SpawnInfoModel> Data;
}
