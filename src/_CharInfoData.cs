/*
 * Component on a data prefab holding serialized character rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _CharInfoData : MonoBehaviour {
	public List<CharInfoModel> Data;
}
