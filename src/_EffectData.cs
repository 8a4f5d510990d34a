/*
 * Component on a data prefab holding serialized effect rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _EffectData : MonoBehaviour {
	public List<EffectModel> Data;
}
