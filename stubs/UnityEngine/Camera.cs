// Stand-in for the Unity engine's Camera: the settings the scripts read and set, and which camera is the main one.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float depth { get; set; }

        public int cullingMask { get; set; } = -1;

        /// The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get { return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        public static Camera mainCamera { get { return main; } }
    }
}
