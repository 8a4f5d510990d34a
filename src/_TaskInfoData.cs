/*
 * Component on a data prefab holding serialized task rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _TaskInfoData : MonoBehaviour {
	public List<TaskInfoModel> Data;
}
