/*
 * Pairs a 2D position with a NavTriangle, both set once in the constructor and only read
 * afterwards.
 */
namespace Game.NavMesh
{
    public class WayPoint
    {
        UnityEngine.Vector2   m_cPoint;
        NavTriangle           m_cTriangle;

        public WayPoint(UnityEngine.Vector2 pos, NavTriangle tri)
        {
            m_cPoint    = pos;
            m_cTriangle = tri;
        }

        public UnityEngine.Vector2 GetPoint()
        {
            return m_cPoint;
        }

        public NavTriangle GetTriangle()
        {
            return m_cTriangle;
        }
    }
}
