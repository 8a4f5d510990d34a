/*
 * Component on a data prefab holding serialized reward rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _RewardInfoData : MonoBehaviour {
	public List<RewardInfoModel> Data;
}
