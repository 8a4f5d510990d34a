/*
 * Component on a data prefab holding serialized mission rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _MissionInfoData : MonoBehaviour {
	public List<MissionInfoModel> Data;
}
