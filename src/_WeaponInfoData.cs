/*
 * Component on a data prefab holding serialized weapon rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _WeaponInfoData : MonoBehaviour {
	public List<WeaponInfoModel> Data;
}
