/*
 * On start, and only at the High run level, spawns three attachments and parents each one under a
 * named child point of this hero.
 */
using UnityEngine;

public class HeroPartManager : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		if (AIContext.Instance.runLevel == RunLevel.High) {
			GameObject goGunlight = _Spawner.Spawn("Item/Gunlight");
			goGunlight.transform.parent = this.gameObject.FindChild("AtkPoint1").transform;
			goGunlight.transform.localPosition = new Vector3 (0, 0, -3.4f);
			// World rotation is reset rather than local rotation, so each attachment starts
			// aligned to the world instead of its parent.
			goGunlight.transform.rotation = Quaternion.identity;
			
			GameObject goLaserScope = _Spawner.Spawn("Item/LaserScope");
			goLaserScope.transform.parent = this.gameObject.FindChild("AtkPoint2").transform;
			goLaserScope.transform.localPosition = Vector3.zero;
			goLaserScope.transform.rotation = Quaternion.identity;
			
			GameObject goBg = _Spawner.Spawn("Item/Bg");
			goBg.transform.parent = this.gameObject.FindChild("AtkPoint3").transform;
			goBg.transform.localPosition = new Vector3(0,0.01f,0);
			goBg.transform.rotation = Quaternion.identity;
		}
	}
}
