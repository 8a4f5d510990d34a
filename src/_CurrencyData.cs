/*
 * Component on a data prefab holding serialized currency rows for StaticDataManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class _CurrencyData : MonoBehaviour {
	public List<CurrencyModel> Data;
}
