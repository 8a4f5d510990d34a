/*
 * Component on a data prefab holding serialized daily reward rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _DailyRewardInfoData : MonoBehaviour {
	public List<DailyRewardInfoModel> Data;
}
