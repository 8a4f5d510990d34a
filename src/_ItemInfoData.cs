/*
 * Component on a data prefab holding serialized item rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _ItemInfoData : MonoBehaviour {
	public List<ItemInfoModel> Data;
}
