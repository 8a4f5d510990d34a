/*
 * Holds the level's triangles in the object's local 2D space and hands out world-space copies. The
 * copies are rebuilt only when the transform's position, rotation or lossy scale has changed since
 * the last rebuild. GetData feeds the editor gizmo drawing, which traces each triangle's edges
 * while IsShowNavMesh is set. Resetting clears the cached state.
 */
using System.Collections.Generic;
using System.Linq;
using Game.NavMesh;
using UnityEngine;

public class NavMeshData : MonoBehaviour {
    public Color LineColor = Color.white;
    public List<Triangle> Triangles;
    public bool IsShowNavMesh;

    private Vector3 prevPosition = Vector3.zero;
    private Vector3 prevEulerAngles = Vector3.zero;
    private Vector3 prevLossyScale = Vector3.one;
    /// <summary>
    /// Last rebuilt world-space list; null until the first rebuild or after Resetting.
    /// </summary>
    private List<Triangle> trianglesCache = null;

    public List<Triangle> GetData() {
        // The previous-pose fields start at origin, zero rotation and unit scale, so an object
        // left in exactly that pose never rebuilds and gets Triangles itself.
        if(this.prevPosition != transform.position ||
           this.prevEulerAngles != transform.eulerAngles || 
           this.prevLossyScale != transform.lossyScale) {
            // Points are reassigned on the objects CloneTriangle returns, not on the Triangles
            // entries directly.
            List<Triangle> triangles = Triangles
                .Select(e => e.CloneTriangle())
                .ToList();
            this.trianglesCache = triangles.Select(e => {
                e.m_vecPoints = e.m_vecPoints.Select(p => {
                    // Each 2D point is treated as local (x, 0, y). For example, with the object at
                    // (10,0,5), unrotated and at unit scale, (1,2) becomes world (11,7).
                    Vector3 center = new Vector3(p.x, 0, p.y);
                    Vector3 rotated = transform.TransformPoint(center);
                    return new Vector2(rotated.x, rotated.z);
                }).ToArray();
                return e;
            }).ToList();
            // Recording the pose after the rebuild makes later calls return the cache until the
            // transform changes again.
            this.prevPosition = transform.position;
            this.prevEulerAngles = transform.eulerAngles;
            this.prevLossyScale = transform.lossyScale;
            return trianglesCache;
        }
        // An empty cache, as when Triangles is empty, falls back to the serialized list.
        if(trianglesCache != null && this.trianglesCache.Count > 0) {
            return trianglesCache;
        }
        return Triangles;
    }

    [ContextMenu("Resetting")]
    void Resetting() {
        this.LineColor = Color.white;
        this.prevPosition = Vector3.zero;
        this.prevEulerAngles = Vector3.zero;
        this.prevLossyScale = Vector3.one;
        this.trianglesCache = null;
    }

    void OnDrawGizmos() {
        DrawNavMesh();
    }

    void DrawNavMesh() {
        if (this.IsShowNavMesh) {
            var data = GetData();
            if (data.Count > 0) {
                foreach (var tri in data) {
                    Gizmos.color = LineColor;
                    Vector3 p1, p2, p3;
                    // Edges are drawn 0.01 above the object's height, so they sit just over a
                    // surface at that height.
                    p1 = new Vector3(tri.GetPoint(0).x, transform.position.y + 0.01f, tri.GetPoint(0).y);
                    p2 = new Vector3(tri.GetPoint(1).x, transform.position.y + 0.01f, tri.GetPoint(1).y);
                    p3 = new Vector3(tri.GetPoint(2).x, transform.position.y + 0.01f, tri.GetPoint(2).y);
                    Gizmos.DrawLine(p1, p2);
                    Gizmos.DrawLine(p2, p3);
                    Gizmos.DrawLine(p3, p1);
                }
            }
        }
    }
}
