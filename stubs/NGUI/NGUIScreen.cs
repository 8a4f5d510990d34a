// Part of the NGUI stand-in: maps between screen pixels and world space through the camera that shows an object,
// or, for a UI object when no UICamera is there, through its UIRoot seen as NGUI's orthographic UI camera would see it;
// either way by the engine's Camera projection.
using UnityEngine;

internal struct NGUIView
{
    public Vector3 position;
    public Quaternion rotation;
    public bool orthographic;
    public float size;
    public float fieldOfView;

    public static NGUIView Of(Camera cam)
    {
        return new NGUIView
        {
            position = cam.transform.position, rotation = cam.transform.rotation,
            orthographic = cam.orthographic, size = cam.orthographicSize, fieldOfView = cam.fieldOfView
        };
    }

    /// Screen pixels (x, y) and the depth in front of the view (z).
    public Vector3 WorldToScreen(Vector3 world)
    {
        return Camera.ViewportToScreen(Camera.ToViewport(position, rotation, orthographic, size, fieldOfView, world));
    }

    public Vector3 ScreenToWorld(Vector3 screen)
    {
        return Camera.FromViewport(position, rotation, orthographic, size, fieldOfView, Camera.ScreenToViewport(screen));
    }
}

internal static class NGUIScreen
{
    /// The view that shows the object: a UICamera's camera that sees its layer, else its UIRoot, else
    /// Camera.main for an object outside the UI, else a view of one world unit per pixel.
    public static NGUIView For(GameObject go)
    {
        var cam = CameraFor(go);
        if (cam != null) return NGUIView.Of(cam);
        var root = RootOf(go);
        if (root != null)
            return new NGUIView { position = root.transform.position, rotation = Quaternion.identity, orthographic = true, size = root.activeHeight * 0.5f * root.transform.lossyScale.y };
        return new NGUIView { position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f), rotation = Quaternion.identity, orthographic = true, size = Screen.height * 0.5f };
    }

    public static Camera CameraFor(GameObject go)
    {
        var cam = UICamera.CameraForLayer(go.layer);
        if (cam != null || RootOf(go) != null) return cam;
        return Camera.main;
    }

    public static UIRoot RootOf(GameObject go)
    {
        for (var t = go.transform; t != null; t = t.parent)
        {
            var r = t.GetComponent<UIRoot>();
            if (r != null) return r;
        }
        return null;
    }
}
