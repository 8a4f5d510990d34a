/*
 * Extension helpers for finding GameObjects in a hierarchy, showing and hiding them, reaching
 * common NGUI components and changing the first letter of strings. The NGUI accessors all go
 * through GetCachedComponent, which stores each found component in a static two-level dictionary
 * keyed by GameObject and then by type name, so later lookups on the same object skip
 * GetComponent. Searches come in two kinds: the GetComponentsInChildren ones include inactive
 * objects, while the "OfAsset" ones walk the Transform tree by hand from the root.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public static class GameObjectExtensions
{
    #region FindChild
    public static GameObject FindChild(this GameObject parent, string name)
    {
        // The search includes inactive objects and the parent itself, so a parent whose own name
        // matches is returned. Otherwise the first match in depth-first order wins.
        Transform[] children = parent.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children)
        {
            if (child.gameObject.name.Equals(name)) return child.gameObject;
        }
        return null;
    }
    public static string GetPath(this GameObject obj)
    {
        // Builds the path from the object up to its root. For C under B under root A it goes /C,
        // then /B/C, then A/B/C, so the root name gets no leading slash, while a root object on
        // its own gives /A.
        string path = "/" + obj.name;
        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            if (obj.transform.parent == null) path = obj.name + path;
            else path = "/" + obj.name + path;
        }
        return path;
    }
    /// <summary>
    /// Returns null when the object has no UILabel; no component is added.
    /// </summary>
    public static UILabel UILabel(this GameObject obj)
    {
        return obj.GetCachedComponent<UILabel>();
    }

    public static UISprite UISprite(this GameObject obj)
    {
        return obj.GetCachedComponent<UISprite>();
    }

    public static UIWidget UIWidget(this GameObject obj)
    {
        return obj.GetCachedComponent<UIWidget>();
    }

    public static UIEventListener UIEventListener(this GameObject obj)
    {
        return obj.GetCachedComponent<UIEventListener>();
    }
    public static UIPanel UIPanel(this GameObject obj)
    {
        return obj.GetCachedComponent<UIPanel>();
    }

    public static UIGrid UIGrid(this GameObject obj)
    {
        return obj.GetCachedComponent<UIGrid>();
    }
    public static  void Hide(this GameObject obj)
    {
        obj.SetActiveRecursively(false);
    }
    public static void Show(this GameObject obj)
    {
        obj.SetActiveRecursively(true);
    }

    public static GameObject parent(this GameObject obj)
    {
        // Requires a parent: on a root object transform.parent is null and this line throws.
        return obj.transform.parent.gameObject;
    }
    public static string toTitleCase(this string name)
    {
        // The string must be non-empty, because Substring(0, 1) throws on an empty string; for
        // example "button" becomes "Button".
        string first = name.Substring(0, 1);
        string left = name.Substring(1, name.Length - 1);
        return first.ToUpper() + left;
    }

    public static string toLowerFirst(this string name)
    {
        string first = name.Substring(0, 1);
        string left = name.Substring(1, name.Length - 1);
        return first.ToLower() + left;
    }


    /// <summary>
    /// 只查找一级子节点 FindChild 是递归查找
    /// </summary> 
    /// <param name="parent"></param>
    /// <param name="name"></param>
    /// <returns></returns> 
    public static GameObject FindChildFirstLevel(this GameObject parent, string name)
    {
        // Walks the whole subtree, inactive objects included, but only direct children of parent
        // pass the check below.
        Transform[] children = parent.GetComponentsInChildren<Transform>(true);
        foreach (var child in children)
        {
            if (child.parent == parent.transform)
            {
                if (child.gameObject.name.Equals(name)) return child.gameObject;
            }
        }
        return null;
    }
    public static List<GameObject> GetAllFirstLevelChilds(this GameObject parent)
    {
        // The parent itself drops out because its transform.parent is not parent.transform.
        return parent.GetComponentsInChildren<Transform>(true).Where(e => e.transform.parent == parent.transform).Select(e => e.gameObject).ToList();
    }

    /// <summary>
    /// 添加点击事件
    /// </summary>
    /// <param name="go"></param>
    /// <param name="callback"></param>
    public static void OnClick(this GameObject go, UIEventListener.VoidDelegate callback)
    {
        if (!go) return;
        // Uses the cached listener lookup, so an object without a UIEventListener is left
        // unchanged rather than given one.
        UIEventListener listener = go.UIEventListener();
        if (listener)
        {
            // Assignment replaces any earlier onClick handler instead of adding to it.
            listener.onClick = callback;
        }
    }


    #endregion
    #region AssetComponents

    /// <summary>
    /// 获取资源中的组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="go"></param>
    /// <returns></returns>
    public static T[] GetComponentsInChildrenOfAsset<T>(this GameObject go) where T : Component
    {
        // Collects the root and every descendant in pre-order before reading any components, and
        // does not depend on active state.
        List<Transform> transforms = new List<Transform>();
        CollectChildren(transforms, go.transform);
        List<T> components = new List<T>();
        for (int i = 0; i < transforms.Count; i++)
        {
            components.AddRange(transforms[i].gameObject.GetComponents<T>());
        }
        return components.ToArray();
    }

    /// <summary>
    /// Recursive pre-order walk that uses Transform's enumeration of its direct children.
    /// </summary>
    private static void CollectChildren(List<Transform> transforms, Transform tf)
    {
        transforms.Add(tf);
        foreach (Transform c in tf)
        {
            CollectChildren(transforms, c);
        }
    }

    public static GameObject FindChildOfAsset(this GameObject go, string name)
    {
        List<Transform> transforms = new List<Transform>();
        CollectChildren(transforms, go.transform);
        for (int i = 0; i < transforms.Count; i++)
        {
            // Returns the first match in pre-order, which can be go itself.
            if (transforms[i].name == name) return transforms[i].gameObject;
        }
        return null;
    }
    #endregion

    #region GetCachedComponent
    /// <summary>
    /// The outer key is the GameObject, the inner key is the component type's short name, and the
    /// value holds the components found.
    /// </summary>
    static Dictionary<GameObject, Dictionary<string, List<Component>>> cacheComponents = new Dictionary<GameObject, Dictionary<string, List<Component>>>(500);
    /// <summary>
    /// Memoizes Type.Name so the string key is built only once per type.
    /// </summary>
    static Dictionary<Type, string> cacheTypeToName = new Dictionary<Type, string>(500);

    public static Component GetCachedComponent(this GameObject go, Type type)
    {
        if (!cacheTypeToName.ContainsKey(type))
            cacheTypeToName[type] = type.Name;
        // Only the short type name reaches the string overload, so the lookup is done by name
        // through GetComponent(string).
        return go.GetCachedComponent(cacheTypeToName[type]);
    }

    public static T GetCachedComponent<T>(this GameObject go) where T : Component
    {
        return go.GetCachedComponent(typeof(T)) as T;
    }
    public static Component GetCachedComponent(this GameObject go, string name)
    {

        if (go && !string.IsNullOrEmpty(name))
        {
            // The first branch reuses an existing inner dictionary and the else branch creates
            // one. A miss stores nothing for that name, so the next call tries GetComponent again,
            // and so does a hit on a component destroyed since.
            if (cacheComponents.ContainsKey(go))
            {
                if (cacheComponents[go].ContainsKey(name) && cacheComponents[go][name].TrueForAll(c => c))
                    return cacheComponents[go][name][0];

                var com = go.GetComponent(name);
                if (com)  //有的
                {
                    cacheComponents[go][name] = new List<Component>();
                    cacheComponents[go][name].AddRange(go.GetComponents(com.GetType()).Where(c => c.GetType() == com.GetType()));
                    return cacheComponents[go][name][0];

                }
                return null;
            }
            else
            {
                // The inner dictionary is created even when the component then turns out to be
                // missing, so the object stays a key until it is destroyed: objects destroyed since
                // they were cached are dropped whenever a new one is added.
                foreach (var dead in cacheComponents.Keys.Where(k => !k).ToList()) cacheComponents.Remove(dead);
                cacheComponents[go] = new Dictionary<string, List<Component>>();
                var com = go.GetComponent(name);
                if (com)  //有的
                {
                    cacheComponents[go][name] = new List<Component>();
                    cacheComponents[go][name].AddRange(go.GetComponents(com.GetType()).Where(c => c.GetType() == com.GetType()));
                    return cacheComponents[go][name][0];
                }

                return null;

            }
        }
        return null;
    }

    public static Component[] GetCachedComponents(this GameObject go, string name)
    {

        if (go && !string.IsNullOrEmpty(name))
        {
            if (cacheComponents.ContainsKey(go))
            {
                if (cacheComponents[go].ContainsKey(name) && cacheComponents[go][name].TrueForAll(c => c))
                    return cacheComponents[go][name].ToArray();

                var com = go.GetComponent(name);
                if (com)  //有的
                {
                    cacheComponents[go][name] = new List<Component>();
                    cacheComponents[go][name].AddRange(go.GetComponents(com.GetType()).Where(c => c.GetType() == com.GetType()));
                    return cacheComponents[go][name].ToArray();

                }
                return null;
            }
            else
            {
                foreach (var dead in cacheComponents.Keys.Where(k => !k).ToList()) cacheComponents.Remove(dead);
                cacheComponents[go] = new Dictionary<string, List<Component>>();
                var com = go.GetComponent(name);
                if (com)  //有的
                {
                    cacheComponents[go][name] = new List<Component>();
                    cacheComponents[go][name].AddRange(go.GetComponents(com.GetType()).Where(c => c.GetType() == com.GetType()));
                    return cacheComponents[go][name].ToArray();
                }

                return null;

            }
        }
        return null;
    }
    public static Component GetCachedComponentInChildren(this GameObject go, Type type)
    {
        // Calls GetComponentInChildren directly on every call; the cache dictionaries are neither
        // read nor written.
        return go.GetComponentInChildren(type);
    }
    public static T GetCachedComponentInChildren<T>(this GameObject go) where T : Component
    {
        return go.GetCachedComponentInChildren(typeof(T)) as T;
    }
    #endregion
}
