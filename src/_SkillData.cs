/*
 * Component on a data prefab holding serialized skill rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _SkillData : MonoBehaviour {
	public List<SkillModel> Data;
}
