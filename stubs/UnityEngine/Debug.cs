// Stand-in for the Unity engine's Debug: messages go to the console and to Engine.Log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message)
        {
            var line = kind + (message == null ? "Null" : message.ToString());
            Engine.Log.Add(line);
            if (Engine.Log.Count > 5000) Engine.Log.RemoveRange(0, 1000);
            if (Engine.Echo) Console.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }

        /// <summary>
        /// The context argument is ignored in this stub; Unity uses it only to highlight that
        /// object in the Editor.
        /// </summary>
        public static void Log(object message, Object context) { Write("", message); }

        public static void LogWarning(object message) { Write("Warning: ", message); }

        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }

        public static void LogError(object message) { Write("Error: ", message); }

        public static void LogError(object message, Object context) { Write("Error: ", message); }

        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }
}
