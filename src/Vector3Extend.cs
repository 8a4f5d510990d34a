/*
 * Sets a Vector3's x in place; the ref receiver changes the caller's own variable.
 */
using UnityEngine;

public static class Vector3Extend {
	public static void SetX(this ref Vector3 v, float x){
		v.x = x;
	}
}
