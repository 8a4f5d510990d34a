/*
 * Extension methods that change one axis of a Transform's world or local position. Vector3 is a
 * struct, so each method copies the position, edits one component and assigns the copy back;
 * editing the copy alone would not move the object.
 */
using UnityEngine;

public static class TransformExtend {
	public static void SetPositionX(this Transform tr, float x){
		Vector3 p = tr.position;
		p.x = x;
		tr.position = p;
	}
	public static void SetPositionY(this Transform tr, float y){
		Vector3 p = tr.position;
		p.y = y;
		tr.position = p;
	}
	public static void SetPositionZ(this Transform tr, float z){
		Vector3 p = tr.position;
		p.z = z;
		tr.position = p;
	}
	
	public static void SetLocalPositionX(this Transform tr, float x){
		Vector3 p = tr.localPosition;
		p.x = x;
		tr.localPosition = p;
	}
	public static void SetLocalPositionY(this Transform tr, float y){
		Vector3 p = tr.localPosition;
		p.y = y;
		tr.localPosition = p;
	}
	public static void SetLocalPositionZ(this Transform tr, float z){
		Vector3 p = tr.localPosition;
		p.z = z;
		tr.localPosition = p;
	}
}
