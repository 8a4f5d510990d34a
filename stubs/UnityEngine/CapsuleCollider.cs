// Stand-in for the Unity engine's CapsuleCollider: a capsule given by its centre, radius, height (end to end) and
// direction (0 = x, 1 = y, 2 = z axis) in local space.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public int direction { get; set; } = 1;
    }
}
