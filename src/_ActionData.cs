/*
 * Component on a data prefab holding serialized action rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _ActionData : MonoBehaviour {
	public List<ActionModel> Data;
}
