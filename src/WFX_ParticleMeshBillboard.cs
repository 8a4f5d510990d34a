/*
 * Keeps a mesh particle system's mesh turned toward the camera by rewriting the vertices of a
 * private copy before each render. Awake copies the renderer's mesh and keeps its original
 * vertices. OnWillRenderObject rotates each original vertex into the camera's orientation, then
 * applies the inverse of the object's rotation.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour
{
    Mesh mesh;
    Vector3[] vertices, rvertices;
    
    void Awake()
    {
        //Make a copy of the original mesh
        mesh = (Mesh)Instantiate(GetComponent<ParticleSystemRenderer>().mesh);
        // The renderer now draws the copy, so the vertex edits below leave the original mesh
        // unchanged.
        GetComponent<ParticleSystemRenderer>().mesh = mesh;
        
        //Store the vertices for reuse
        vertices = new Vector3[mesh.vertices.Length];
        // Each frame starts from these originals, so rotations never pile up across frames.
        for(int i=0; i < vertices.Length; i++) vertices[i] = mesh.vertices[i];
        rvertices = new Vector3[vertices.Length];
    }
    
    void OnWillRenderObject()
    {
        if(mesh == null || Camera.current == null) return;
        //Calculate rotation to transform World to Camera (Camera Space).
        Quaternion rot = Quaternion.LookRotation(Camera.current.transform.forward, Camera.current.transform.up);
        //Calculate inverse rotation to transform particles position from World to Fixed-Particle Space.
        Quaternion invRot = Quaternion.Inverse(transform.rotation);
        
        //Transform every vertex by Camera Space, then to Fixed-Particle Space
        for(int i=0; i < rvertices.Length; i++)
        {
            rvertices[i] = rot * vertices[i];
            rvertices[i] = invRot * rvertices[i];
        }
        //Update render mesh vertices
        mesh.vertices = rvertices;
    }
}
