// Stand-in for the Unity engine's Rigidbody: each fixed step it moves its transform by its velocity (gaining gravity
// when useGravity and not kinematic), within its position constraints. Forces change the velocity at once, as applying
// them over the coming step would (torque from off-centre forces is left out).
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezePosition = 14,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        [NonSerialized] Vector3 linear;
        [NonSerialized] bool sleeping;

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public bool useGravity { get; set; } = true;

        public bool isKinematic { get; set; }

        /// <summary>
        /// Rotation freezes are only stored here, because nothing here turns the body, while in
        /// Unity they stop its spin.
        /// </summary>
        public RigidbodyConstraints constraints { get; set; }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            Physics.Register(this);
        }

        public Vector3 velocity { get { return linear; } set { linear = value; sleeping = false; } }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: linear += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: linear += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: linear += force / mass; break;
                default: linear += force; break;
            }
            sleeping = false;
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }

        public void Sleep() { linear = Vector3.zero; sleeping = true; }

        internal bool Live { get { return !destroyed && gameObject != null && gameObject.activeInHierarchy; } }

        /// Zeroes the world axes the position constraints freeze.
        internal Vector3 Freeze(Vector3 v)
        {
            int c = (int)constraints >> 1;
            return new Vector3((c & 1) != 0 ? 0f : v.x, (c & 2) != 0 ? 0f : v.y, (c & 4) != 0 ? 0f : v.z);
        }

        internal void Step(float dt)
        {
            if (isKinematic || sleeping) return;
            if (useGravity) linear += Physics.gravity * dt;
            linear = Freeze(linear * Mathf.Clamp01(1f - drag * dt));
            transform.position += linear * dt;
        }
    }
}
