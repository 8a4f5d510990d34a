using UnityEngine;

public static class Vector3Extend {
	public static void SetX(this Vector3 v, float x){
		v.x = x;
	}
}
