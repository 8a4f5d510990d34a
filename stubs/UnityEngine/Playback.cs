// Stands in for the Unity engine's per-frame playback of animations, audio and particles: each running player advances once a frame, after Update.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal interface IPlayback
    {
        void Advance();
    }

    internal static class Playback
    {
        static readonly List<IPlayback> running = new List<IPlayback>();

        internal static void Add(IPlayback p) { if (!running.Contains(p)) running.Add(p); }

        internal static void Remove(IPlayback p) { running.Remove(p); }

        // Called by Engine.Frame between Update and LateUpdate; players of a dropped engine are left out.
        internal static void Advance()
        {
            running.RemoveAll(p => ((Object)p).destroyed);
            foreach (var p in running.ToList())
                if (!((Object)p).destroyed) Engine.Protect(p.Advance);
        }
    }
}
