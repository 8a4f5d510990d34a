// Stands in for the Unity engine's Input: keys and touches (finger 0 doubles as mouse button 0), fed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        enum Kind { Press, Release, Begin, Move, End }

        struct Event
        {
            public Kind kind;
            public KeyCode key;
            public int finger;
            public Vector2 position;
        }

        static readonly List<Event> queue = new List<Event>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();
        static bool mouseDown;

        // The host's side: each call takes effect at the start of the next frame; a second event for the
        // same key or finger waits one more frame, so Down lasts exactly one frame.

        public static void PressKey(KeyCode key) { queue.Add(new Event { kind = Kind.Press, key = key }); }

        public static void ReleaseKey(KeyCode key) { queue.Add(new Event { kind = Kind.Release, key = key }); }

        // Down in the next frame, Up in the frame after it.
        public static void TapKey(KeyCode key) { PressKey(key); ReleaseKey(key); }

        public static void BeginTouch(Vector2 position, int fingerId = 0) { queue.Add(new Event { kind = Kind.Begin, finger = fingerId, position = position }); }

        public static void MoveTouch(Vector2 position, int fingerId = 0) { queue.Add(new Event { kind = Kind.Move, finger = fingerId, position = position }); }

        public static void EndTouch(int fingerId = 0) { queue.Add(new Event { kind = Kind.End, finger = fingerId }); }

        // The engine's side: called by Engine.Frame before anything else of the frame runs.
        internal static void NextFrame()
        {
            if (Time.frameCount == 1) { held.Clear(); touches.Clear(); mousePosition = Vector3.zero; }
            down.Clear();
            mouseDown = false;
            touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touches.Count; i++)
            {
                var t = touches[i];
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                touches[i] = t;
            }
            var keysDone = new HashSet<KeyCode>();
            var fingersDone = new HashSet<int>();
            var later = new List<Event>();
            foreach (var e in queue)
            {
                bool isKey = e.kind == Kind.Press || e.kind == Kind.Release;
                if (isKey ? !keysDone.Add(e.key) : !fingersDone.Add(e.finger)) { later.Add(e); continue; }
                int at = touches.FindIndex(t => t.fingerId == e.finger);
                switch (e.kind)
                {
                    case Kind.Press: if (held.Add(e.key)) down.Add(e.key); break;
                    case Kind.Release: held.Remove(e.key); break;
                    case Kind.Begin:
                        if (at >= 0) goto case Kind.Move;
                        touches.Add(new Touch { fingerId = e.finger, position = e.position, phase = TouchPhase.Began });
                        if (e.finger == 0) { mouseDown = true; mousePosition = e.position; }
                        break;
                    case Kind.Move:
                        if (at < 0) goto case Kind.Begin;
                        var moved = touches[at];
                        moved.deltaPosition = e.position - moved.position;
                        moved.position = e.position;
                        moved.phase = TouchPhase.Moved;
                        touches[at] = moved;
                        if (e.finger == 0) mousePosition = e.position;
                        break;
                    case Kind.End:
                        if (at < 0) break;
                        var ended = touches[at];
                        ended.phase = TouchPhase.Ended;
                        touches[at] = ended;
                        break;
                }
            }
            queue.Clear();
            queue.AddRange(later);
        }

        // The game's side.

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        // The host feeds no axes: each reads 0.
        public static float GetAxis(string axisName) { return 0f; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        public static Vector3 mousePosition { get; private set; }

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount { get { return multiTouchEnabled ? touches.Count : System.Math.Min(1, touches.Count); } }

        public static Touch GetTouch(int index) { return touches[index]; }
    }
}
