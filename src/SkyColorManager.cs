/*
 * Exposes the most recently awakened instance through a static property.
 */
using UnityEngine;

public class SkyColorManager : MonoBehaviour {
	static SkyColorManager instance;
	void Awake(){
		instance = this;
	}
	public static SkyColorManager Instance{
		get{
			return instance;
		}
	}
}
