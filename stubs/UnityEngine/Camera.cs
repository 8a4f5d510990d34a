// Stand-in for the Unity engine's Camera: the settings the scripts read and set, which camera is the main one, and the
// projection on the fixed screen (Screen.width x Screen.height, origin bottom left; the camera looks down its +z and
// fills the screen): viewport points run 0..1 across it and the z of a screen or viewport point is the depth along the
// view axis. Perspective takes fieldOfView as the vertical angle; orthographic shows orthographicSize above and below
// the centre.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public float depth { get; set; }

        public int cullingMask { get; set; } = -1;

        /// The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get { return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        public static Camera mainCamera { get { return main; } }

        /// The camera rendering now: null outside rendering, which a rendering stand-in may set around its callbacks.
        public static Camera current { get; internal set; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            return ToViewport(transform.position, transform.rotation, orthographic, orthographicSize, fieldOfView, position);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return FromViewport(transform.position, transform.rotation, orthographic, orthographicSize, fieldOfView, position);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreen(WorldToViewportPoint(position)); }

        public Vector3 ScreenToViewportPoint(Vector3 position) { return ScreenToViewport(position); }

        /// From the near clip plane through the point: away from the camera, or along its forward when orthographic.
        public Ray ViewportPointToRay(Vector3 position)
        {
            var start = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(start, orthographic ? transform.forward : start - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewport(position)); }

        internal static Vector3 ViewportToScreen(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }

        internal static Vector3 ScreenToViewport(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }

        static float HalfHeight(bool ortho, float size, float fov, float depth)
        {
            return ortho ? size : depth * (float)Math.Tan(fov * 0.5f * Mathf.Deg2Rad);
        }

        /// The viewport point of a world point seen from eye, turned by rotation (a point on the eye's plane of a
        /// perspective view goes to the centre).
        internal static Vector3 ToViewport(Vector3 eye, Quaternion rotation, bool ortho, float size, float fov, Vector3 world)
        {
            var v = Quaternion.Inverse(rotation) * (world - eye);
            float h = HalfHeight(ortho, size, fov, v.z), w = h * Screen.width / Screen.height;
            if (h == 0f) return new Vector3(0.5f, 0.5f, v.z);
            return new Vector3(0.5f + 0.5f * v.x / w, 0.5f + 0.5f * v.y / h, v.z);
        }

        internal static Vector3 FromViewport(Vector3 eye, Quaternion rotation, bool ortho, float size, float fov, Vector3 viewport)
        {
            float h = HalfHeight(ortho, size, fov, viewport.z), w = h * Screen.width / Screen.height;
            return eye + rotation * new Vector3((viewport.x - 0.5f) * 2f * w, (viewport.y - 0.5f) * 2f * h, viewport.z);
        }
    }
}
