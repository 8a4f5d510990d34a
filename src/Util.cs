/*
 * Small scene helpers. GetChildByName searches the descendants of an object (inactive ones
 * too, the object itself excluded) depth first and returns the first with the given name.
 */
using UnityEngine;

public static class Util
{
	public static GameObject GetChildByName (GameObject parent, string name)
	{
		foreach (Transform child in parent.transform) {
			if (child.name == name) {
				return child.gameObject;
			}
			GameObject found = GetChildByName (child.gameObject, name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}
}
