/*
 * One triangle of a navigation mesh, as three 2D points on the ground plane (x, z).
 */
using System;
using UnityEngine;

namespace Game.NavMesh
{
    [Serializable]
    public class Triangle
    {
        public Vector2[] m_vecPoints = new Vector2[3];

        public Vector2 GetPoint(int index)
        {
            return m_vecPoints[index];
        }

        public Triangle CloneTriangle()
        {
            return new Triangle { m_vecPoints = (Vector2[])m_vecPoints.Clone() };
        }

        /// Whether a point lies inside the triangle or on its edges.
        public bool IsPointIn(Vector2 p)
        {
            float d1 = Side(p, m_vecPoints[0], m_vecPoints[1]);
            float d2 = Side(p, m_vecPoints[1], m_vecPoints[2]);
            float d3 = Side(p, m_vecPoints[2], m_vecPoints[0]);
            bool negative = d1 < 0 || d2 < 0 || d3 < 0;
            bool positive = d1 > 0 || d2 > 0 || d3 > 0;
            return !(negative && positive);
        }

        static float Side(Vector2 p, Vector2 a, Vector2 b)
        {
            return (p.x - b.x) * (a.y - b.y) - (a.x - b.x) * (p.y - b.y);
        }
    }
}
