// Stand-in for the Unity engine's Screen: a fixed screen of 1280x720 pixels whose dpi is unknown (0).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }

        public static float dpi { get { return 0f; } }
    }
}
