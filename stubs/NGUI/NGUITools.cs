// Stand-in for NGUI's NGUITools: adding children to UI objects and activating them.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject();
        Adopt(parent, go);
        return go;
    }

    /// Instantiates the prefab under the parent, at its origin, unrotated and unscaled, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)Object.Instantiate(prefab);
        Adopt(parent, go);
        return go;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    static void Adopt(GameObject parent, GameObject go)
    {
        if (parent == null) return;
        var t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }
}
