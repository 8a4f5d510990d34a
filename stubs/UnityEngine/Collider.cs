// Stand-in for the Unity engine's Collider: the base of the colliders; NGUI delivers touches only to objects with an enabled one.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }
    }
}
