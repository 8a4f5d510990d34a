// Stand-in for the Unity engine's SphereCollider: a sphere given by its centre and radius in local space.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;
    }
}
