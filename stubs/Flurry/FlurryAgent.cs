// Stand-in for the Flurry analytics agent: each event it receives, with its parameters, goes to the log.
using UnityEngine;

public static class FlurryAgent
{
    public static void LogEvent(string name, object[] parameters) { Debug.Log("Flurry " + name + ": " + string.Join(", ", parameters)); }
}
