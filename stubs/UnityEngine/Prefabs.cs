// Part of the engine stand-in: reads prefab JSON into asset objects and copies hierarchies for Instantiate,
// with the components' serialized fields and the references inside the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Prefabs
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Reading

        public static Object LoadFile(string file)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var rootEl = doc.RootElement;
                var later = new List<Action<GameObject>>();
                if (rootEl.TryGetProperty("asset", out var assetEl))
                {
                    var prop = assetEl.EnumerateObject().First();
                    var asset = (Object)Activator.CreateInstance(Engine.FindType(prop.Name), true);
                    asset.name = rootEl.GetProperty("name").GetString();
                    SetMembers(asset, prop.Value, later);
                    return asset;
                }
                var root = Build(rootEl, null, later);
                foreach (var fix in later) fix(root);
                return root;
            }
        }

        static GameObject Build(JsonElement el, Transform parent, List<Action<GameObject>> later)
        {
            var go = new GameObject(el.GetProperty("name").GetString(), true);
            if (el.TryGetProperty("tag", out var v)) go.tag = v.GetString();
            if (el.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (el.TryGetProperty("active", out v)) go.activeSelfFlag = v.GetBoolean();
            var t = go.transform;
            if (el.TryGetProperty("position", out v)) t.localPosition = (Vector3)Convert(v, typeof(Vector3), null, later);
            if (el.TryGetProperty("rotation", out v)) t.localRotation = Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), null, later));
            if (el.TryGetProperty("scale", out v)) t.localScale = (Vector3)Convert(v, typeof(Vector3), null, later);
            if (parent != null) t.Adopt(parent);
            if (el.TryGetProperty("components", out v))
                foreach (var comp in v.EnumerateObject())
                {
                    // "AudioSource#2" adds a second component of a type the object already has.
                    var type = Engine.FindType(comp.Name.Split('#')[0]);
                    if (type == null) throw new InvalidDataException("Unknown component " + comp.Name + " in prefab " + go.name);
                    var c = type == typeof(Transform) ? t : (comp.Name.Contains('#') ? null : go.GetComponent(type)) ?? go.AddComponent(type);
                    SetMembers(c, comp.Value, later);
                }
            if (el.TryGetProperty("children", out v))
                foreach (var child in v.EnumerateArray()) Build(child, t, later);
            return go;
        }

        static void SetMembers(object target, JsonElement el, List<Action<GameObject>> later)
        {
            foreach (var p in el.EnumerateObject())
            {
                var type = target.GetType();
                FieldInfo f = null;
                for (var t = type; t != null && f == null; t = t.BaseType) f = t.GetField(p.Name, Members | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, v => f.SetValue(target, v), later)); continue; }
                var prop = type.GetProperty(p.Name, Members);
                if (prop == null || !prop.CanWrite) throw new InvalidDataException("No member " + p.Name + " on " + type.Name);
                prop.SetValue(target, Convert(p.Value, prop.PropertyType, v => prop.SetValue(target, v), later));
            }
        }

        static object Convert(JsonElement el, Type t, Action<object> assignLater, List<Action<GameObject>> later)
        {
            var under = Nullable.GetUnderlyingType(t) ?? t;
            switch (el.ValueKind)
            {
                case JsonValueKind.Null: return t.IsValueType ? Activator.CreateInstance(t) : null;
                case JsonValueKind.True:
                case JsonValueKind.False: return el.GetBoolean();
                case JsonValueKind.Number:
                    if (under.IsEnum) return Enum.ToObject(under, el.GetInt64());
                    if (under == typeof(string)) return el.GetRawText();
                    if (under == typeof(object)) return el.TryGetInt64(out var l) ? (object)l : el.GetDouble();
                    return System.Convert.ChangeType(el.GetDouble(), under, CultureInfo.InvariantCulture);
                case JsonValueKind.String:
                    var s = el.GetString();
                    if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), typeof(Object).IsAssignableFrom(t) ? t : typeof(Object));
                    if (s.StartsWith("child:"))
                    {
                        var childName = s.Substring(6);
                        later.Add(root => assignLater(Reference(root.FindDescendant(childName), t)));
                        return t.IsValueType ? Activator.CreateInstance(t) : null;
                    }
                    if (under.IsEnum) return Enum.Parse(under, s, true);
                    if (under == typeof(string) || under == typeof(object)) return s;
                    return System.Convert.ChangeType(s, under, CultureInfo.InvariantCulture);
                case JsonValueKind.Array:
                    var items = el.EnumerateArray().ToList();
                    var f = items.Select(i => i.ValueKind == JsonValueKind.Number ? i.GetSingle() : 0f).ToArray();
                    if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
                    if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f);
                    if (t == typeof(Vector4)) return new Vector4(f[0], f[1], f[2], f[3]);
                    if (t == typeof(Quaternion)) return f.Length == 4 ? new Quaternion(f[0], f[1], f[2], f[3]) : Quaternion.Euler(f[0], f[1], f[2]);
                    if (t == typeof(Color)) return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
                    if (t.IsArray)
                    {
                        var arr = Array.CreateInstance(t.GetElementType(), items.Count);
                        for (int i = 0; i < items.Count; i++)
                        {
                            int at = i;
                            arr.SetValue(Convert(items[i], t.GetElementType(), v => arr.SetValue(v, at), later), i);
                        }
                        return arr;
                    }
                    var list = (IList)Activator.CreateInstance(t.IsInterface || t == typeof(object) ? typeof(List<object>) : t);
                    var itemType = list.GetType().IsGenericType ? list.GetType().GetGenericArguments()[0] : typeof(object);
                    for (int i = 0; i < items.Count; i++)
                    {
                        int at = i;
                        list.Add(Convert(items[i], itemType, v => list[at] = v, later));
                    }
                    return list;
                default:
                    if (typeof(IDictionary).IsAssignableFrom(t))
                    {
                        var dict = (IDictionary)Activator.CreateInstance(t);
                        var valueType = t.IsGenericType ? t.GetGenericArguments()[1] : typeof(object);
                        foreach (var p in el.EnumerateObject()) dict[p.Name] = Convert(p.Value, valueType, v => dict[p.Name] = v, later);
                        return dict;
                    }
                    var obj = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
                    SetMembers(obj, el, later);
                    return obj;
            }
        }

        static object Reference(GameObject go, Type t)
        {
            if (go == null) return null;
            if (t == typeof(GameObject) || t == typeof(Object) || t == typeof(object)) return go;
            return go.GetComponent(t);
        }

        // Copying

        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // Copies every field, private or public, marked [SerializeField] or not, skipping
                // only [NonSerialized] ones and constants; Unity's Instantiate copies only
                // serialized fields, so non-serialized ones start at their initial values there.
                CopyFields(original, copy, new Dictionary<Object, Object>(), true, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(srcGo, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, IsStub(c.GetType()), 0);
            foreach (var o in map.Values) if (o is GameObject g) g.isAsset = false;
            Engine.AddRoot(root);
            root.name = srcGo.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            Engine.Refresh(root);
            return original is Component ? map[original] : root;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.transform] = go.transform;
            var t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            if (parent != null) t.Adopt(parent);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                copy.Attach(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children.ToList()) CopyTree(child.gameObject, t, map);
            return go;
        }

        static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static readonly object Skip = new object();

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool all, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsLiteral) continue;
                    if (!all && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!all && !Serializable(f.FieldType)) continue;
                    var v = CopyValue(f.GetValue(src), map, all, depth);
                    if (!ReferenceEquals(v, Skip)) f.SetValue(dst, v);
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return UserSerializable(t) || t.Namespace == "UnityEngine";
        }

        /// A class or struct of the game's own marked [Serializable]: Unity serializes those, but not generic
        /// or system collections such as Dictionary, which keep the value their initializer gives.
        static bool UserSerializable(Type t)
        {
            return t.IsSerializable && !t.IsGenericType && !(t.Namespace ?? "").StartsWith("System");
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool all, int depth)
        {
            // A null field stays null in the copy, unlike Unity, whose serializer turns a null
            // array, List or serializable class field into an empty or default-built instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Namespace == "UnityEngine") return v;
            if (v is Delegate) return Skip;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    var item = CopyValue(arr.GetValue(i), map, all, depth + 1);
                    copy.SetValue(ReferenceEquals(item, Skip) ? null : item, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v)
                {
                    var c = CopyValue(item, map, all, depth + 1);
                    copy.Add(ReferenceEquals(c, Skip) ? null : c);
                }
                return copy;
            }
            if (depth > 7 || !(all ? t.IsSerializable || t.IsValueType : UserSerializable(t))) return all ? v : Skip;
            var obj = t.GetConstructor(Type.EmptyTypes) != null || t.IsValueType ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, obj, map, all, depth + 1);
            return obj;
        }
    }
}
