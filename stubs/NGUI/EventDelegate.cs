// Stand-in for NGUI's EventDelegate: a callback kept in lists such as UITweener.onFinished.
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [NonSerialized] Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public void Execute() { if (mCallback != null) mCallback(); }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToList()) if (d != null) d.Execute();
    }
}
