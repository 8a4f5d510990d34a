/*
 * Each frame, sweeps a capsule of radius 1 ten units forward and turns every renderer it touches
 * blue with a Transparent/Diffuse shader.
 */
using UnityEngine;

public class TestCast : MonoBehaviour 
{

	void Start () 
    {
	}
	

	void Update () 
    {
        // The capsule's axis runs from 0.5 below the position to 0.5 above it.
        Vector3 p1 = transform.position + Vector3.up * -1 * 0.5f;
        Vector3 p2 = p1 + Vector3.up * 1;
        foreach (var e in Physics.CapsuleCastAll(p1, p2,1, transform.forward, 10) )
        {
            Renderer renderer = e.collider.renderer;
            if(renderer)
            {
                // Renderer.material gives a per-renderer material instance, so the shared material
                // asset is left unchanged.
                renderer.material.shader = Shader.Find("Transparent/Diffuse");
                renderer.material.color = Color.blue;
            }
            
        }
	}
}
