// Stand-in for the Unity engine's Application: scene loading through the host's scene table, quitting, platform.
namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, LinuxPlayer }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static int targetFrameRate { get; set; } = -1;

        public static bool isPlaying { get { return true; } }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(name, op);
            return op;
        }

        public static void Quit() { Engine.Quit(); }
    }
}
