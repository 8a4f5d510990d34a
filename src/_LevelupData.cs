/*
 * Component on a data prefab holding serialized level-up rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _LevelupData : MonoBehaviour {
	public List<LevelupModel> Data;
}
