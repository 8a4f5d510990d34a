// Stand-in for the Unity engine's Collision: what an OnCollisionEnter/Stay/Exit message tells about the other collider.
namespace UnityEngine
{
    public class Collision
    {
        internal Collision(Collider other) { collider = other; }

        public Collider collider { get; private set; }

        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }

        public GameObject gameObject { get { return collider.gameObject; } }

        public Transform transform { get { return collider.transform; } }
    }
}
