// Stand-in for NGUI's UICamera: delivers the player's touches as NGUI events. The host drives it through static
// entry points; no UICamera component has to be in the scene for them:
//   public static bool UICamera.Press(GameObject go)                  touch down on go: OnPress(true)
//   public static bool UICamera.Drag(GameObject go, Vector2 delta)    move the touch held on go by delta screen pixels
//                                                                     (pressing go first if it is not held): OnDragStart
//                                                                     on the first move, then OnDrag(delta)
//   public static bool UICamera.Release(GameObject go)                lift the touch held on go: OnDragEnd after a drag,
//                                                                     OnPress(false), then OnClick if go still takes touches,
//                                                                     the touch is still within its box collider on screen
//                                                                     and the touch's clickNotification allows it
// A new touch goes only to an object that is active in the hierarchy and has an enabled Collider; each entry point
// returns whether its event was delivered. Several objects may be held at once, one touch each. While an object is
// held, every frame sends it OnTouch (UIEventListener.onTouch). Events go as SendMessage (DontRequireReceiver) to every
// MonoBehaviour on the object. During an event currentTouch, currentCamera and lastHit describe it.
// A UICamera component on a camera makes that camera the one that sees the layers in its culling mask.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public bool dragStarted;
        public ClickNotification clickNotification = ClickNotification.Always;
        internal NGUIView view;
    }

    // Beyond this many pixels of dragging, a touch whose clickNotification is BasedOnDelta no longer clicks.
    const float ClickThreshold = 40f;

    static readonly List<UICamera> list = new List<UICamera>();
    static readonly Dictionary<GameObject, MouseOrTouch> touches = new Dictionary<GameObject, MouseOrTouch>();
    static Camera mCurrentCamera;
    static Ticker ticker;

    public static MouseOrTouch currentTouch;
    public static RaycastHit lastHit;

    /// The camera of the last event, or the main UI camera before any.
    public static Camera currentCamera { get { return mCurrentCamera != null ? mCurrentCamera : mainCamera; } }

    /// The camera of the first enabled UICamera (highest depth first).
    public static Camera mainCamera
    {
        get { var c = Live().FirstOrDefault(); return c == null ? null : c.GetComponent<Camera>(); }
    }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }

    void OnDisable() { list.Remove(this); }

    static IEnumerable<UICamera> Live()
    {
        list.RemoveAll(c => c == null);
        return list.Where(c => c.isActiveAndEnabled && c.GetComponent<Camera>() != null)
            .OrderByDescending(c => c.GetComponent<Camera>().depth);
    }

    internal static Camera CameraForLayer(int layer)
    {
        return Live().Select(c => c.GetComponent<Camera>()).FirstOrDefault(cam => cam.enabled && (cam.cullingMask & (1 << layer)) != 0);
    }

    /// Whether a new touch can land on the object: active in the hierarchy, with an enabled collider.
    internal static bool IsTouchable(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        return go.GetComponents<Collider>().Any(c => c.enabled);
    }

    public static bool Press(GameObject go)
    {
        Prune();
        if (!IsTouchable(go) || touches.ContainsKey(go)) return false;
        var cam = NGUIScreen.CameraFor(go);
        var view = cam != null ? NGUIView.Of(cam) : NGUIScreen.For(go);
        var box = go.GetComponent<BoxCollider>();
        var point = box != null ? go.transform.TransformPoint(box.center) : go.transform.position;
        var screen = view.WorldToScreen(point);
        var t = new MouseOrTouch { pos = new Vector2(screen.x, screen.y), current = go, pressed = go, view = view };
        touches[go] = t;
        mCurrentCamera = cam;
        lastHit = new RaycastHit { point = point, normal = Vector3.back, distance = screen.z, collider = go.GetComponents<Collider>().First(c => c.enabled) };
        if (ticker == null)
        {
            var host = new GameObject("UICamera touches");
            DontDestroyOnLoad(host);
            ticker = host.AddComponent<Ticker>();
        }
        return Send(t, go, "OnPress", true);
    }

    public static bool Drag(GameObject go, Vector2 delta)
    {
        Prune();
        if (go == null || !touches.ContainsKey(go) && !Press(go)) return false;
        var t = touches[go];
        t.delta = delta;
        t.pos += delta;
        t.totalDelta += delta;
        if (t.clickNotification == ClickNotification.BasedOnDelta && t.totalDelta.magnitude > ClickThreshold)
            t.clickNotification = ClickNotification.None;
        if (!t.dragStarted)
        {
            t.dragStarted = true;
            t.dragged = go;
            Send(t, go, "OnDragStart", null);
        }
        return Send(t, go, "OnDrag", delta);
    }

    public static bool Release(GameObject go)
    {
        Prune();
        MouseOrTouch t;
        if (go == null || !touches.TryGetValue(go, out t)) return false;
        touches.Remove(go);
        if (t.dragStarted) Send(t, go, "OnDragEnd", null);
        bool delivered = Send(t, go, "OnPress", false);
        bool click = t.clickNotification == ClickNotification.Always
            || t.clickNotification == ClickNotification.BasedOnDelta && t.totalDelta.magnitude <= ClickThreshold;
        if (click && IsTouchable(go) && IsOver(t, go)) Send(t, go, "OnClick", null);
        return delivered;
    }

    /// Whether the touch is still within the screen rectangle of the object's box collider (true without one).
    static bool IsOver(MouseOrTouch t, GameObject go)
    {
        var box = go.GetComponent<BoxCollider>();
        if (box == null) return true;
        float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
        for (int i = 0; i < 8; i++)
        {
            var corner = box.center + Vector3.Scale(box.size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
            var p = t.view.WorldToScreen(go.transform.TransformPoint(corner));
            x0 = Mathf.Min(x0, p.x); y0 = Mathf.Min(y0, p.y); x1 = Mathf.Max(x1, p.x); y1 = Mathf.Max(y1, p.y);
        }
        return t.pos.x >= x0 - 0.5f && t.pos.x <= x1 + 0.5f && t.pos.y >= y0 - 0.5f && t.pos.y <= y1 + 0.5f;
    }

    static bool Send(MouseOrTouch t, GameObject go, string message, object arg)
    {
        if (go == null || !go.activeInHierarchy) return false;
        var previous = currentTouch;
        currentTouch = t;
        go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        currentTouch = previous;
        return true;
    }

    static void Prune()
    {
        foreach (var go in touches.Keys.ToList()) if (go == null) touches.Remove(go);
    }

    /// The hidden object whose Update sends the held objects their touch every frame.
    sealed class Ticker : MonoBehaviour
    {
        void Update()
        {
            Prune();
            foreach (var pair in touches.ToList())
                if (touches.ContainsKey(pair.Key)) Send(pair.Value, pair.Key, "OnTouch", null);
        }
    }
}
