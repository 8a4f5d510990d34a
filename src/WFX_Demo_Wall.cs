/*
 * On a click, casts the mouse ray against this object's own collider and places a particle from
 * demo at the hit point, facing out along the surface normal.
 */
using UnityEngine;
using UnityEngine.UI;

public class WFX_Demo_Wall : MonoBehaviour {

	public WFX_Demo demo;

	void OnMouseDown () {
		RaycastHit hit = new RaycastHit();
		if((collider).Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 9999.0f))
		{
			GameObject particle = demo.spawnParticle();
			particle.transform.position = hit.point;
			particle.transform.rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);
		}
	}
}
