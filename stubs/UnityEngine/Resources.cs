// Stand-in for the Unity engine's Resources: prefab JSON files under the Resources folder, blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static void Clear() { loaded.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            var key = path + "|" + type.FullName;
            if (loaded.TryGetValue(key, out var asset)) return asset;
            var file = Path.Combine(Engine.ResourcesFolder, path + ".json");
            // One asset object per file, whatever type it is asked for as, as in Unity.
            if (File.Exists(file) && !loaded.TryGetValue(path, out asset)) loaded[path] = asset = Prefabs.LoadFile(file);
            // A missing file, or an asset not of the type asked for, gives a blank placeholder
            // here, where Unity returns null.
            if (asset == null || !type.IsInstanceOfType(asset)) asset = Placeholder(path, type);
            loaded[key] = asset;
            return asset;
        }

        static Object Placeholder(string path, Type type)
        {
            var name = Path.GetFileName(path);
            if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, true);
            if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name, true).AddComponent(type);
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Frees nothing and is done at once, where Unity unloads assets nothing references.
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }
}
