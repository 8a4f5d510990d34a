// Stand-in for the Unity engine's Android bridge (AndroidJavaClass, AndroidJavaObject) and for the game's
// Java activity behind it: ads and store pages do nothing, the DPI is a setting (DEVICE_DPI, 0 when unset), the server
// time comes back by UnitySendMessage with this machine's clock, quitting ends the program, and billing answers unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args) { AndroidActivity.Call(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return (T)AndroidActivity.Call(methodName, args); }

        public T GetStatic<T>(string fieldName) { return (T)Activator.CreateInstance(typeof(T), "currentActivity", new object[0]); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// The Java side of the game's activity.
    public static class AndroidActivity
    {
        /// Every call the game made on the activity, in order.
        public static readonly List<string> Calls = new List<string>();

        /// Whether an interstitial ad is ready: a setting, from the environment variable INTERSTITIAL_READY=1.
        public static bool InterstitialReady = Environment.GetEnvironmentVariable("INTERSTITIAL_READY") == "1";

        /// The billing service: null answers unpaid, so a purchase never reports success.
        public static Action<int> Billing;

        internal static object Call(string method, object[] args)
        {
            Calls.Add(method);
            Debug.Log("Android " + method + "(" + string.Join(", ", args) + ")");
            switch (method)
            {
                case "IsFullScreenSmallShowing": return false;
                case "IsFullScreenSmallIsReady": return InterstitialReady;
                case "GetDPI": return int.TryParse(Environment.GetEnvironmentVariable("DEVICE_DPI"), out var dpi) ? dpi : 0;
                case "GetServerTime":
                    var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                    Engine.Post(() => UnitySendMessage("Back", "ServerTimeCallback", now));
                    return null;
                case "purchase":
                    if (Billing != null) Billing((int)args[0]);
                    else Debug.Log("Billing: purchase " + args[0] + " not paid");
                    return null;
                case "CallOnQuit": Engine.Quit(); return null;
                default: return null;
            }
        }

        /// What the Java side's UnitySendMessage does: a message to the named object.
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            var go = GameObject.Find(objectName);
            if (go != null) go.SendMessage(methodName, message);
            else Debug.LogError("UnitySendMessage: no object " + objectName);
        }
    }
}
