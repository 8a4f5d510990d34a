/*
 * Component on a data prefab holding serialized achievement rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _AchievementData : MonoBehaviour {
	public List<AchievementModel> Data;
}
