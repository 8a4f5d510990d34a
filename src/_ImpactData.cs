/*
 * Component on a data prefab holding serialized impact rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _ImpactData : MonoBehaviour {
	public List<ImpactModel> Data;
}
