// Stand-in for the Unity engine's LayerMask, with the project's layer names and tags read from ProjectSettings.json
// beside the Resources folder: { "layers": { "Default": 0, ... }, "tags": [ "Untagged", ... ] }. Without the file only
// Unity's built-in layers are known.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        /// The layer's index, or -1 for a name the project does not have.
        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && ProjectSettings.Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }

    internal static class ProjectSettings
    {
        static Dictionary<string, int> layers;
        static List<string> tags;

        public static Dictionary<string, int> Layers { get { Load(); return layers; } }

        public static List<string> Tags { get { Load(); return tags; } }

        /// Forgets what was read, so the next use reads the file beside the current Resources folder.
        public static void Reset() { layers = null; tags = null; }

        static void Load()
        {
            if (layers != null) return;
            layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
            tags = new List<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
            var folder = Path.GetDirectoryName(Path.GetFullPath(Engine.ResourcesFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            var file = Path.Combine(folder ?? "", "ProjectSettings.json");
            if (!File.Exists(file)) return;
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                JsonElement el;
                if (doc.RootElement.TryGetProperty("layers", out el))
                {
                    layers.Clear();
                    foreach (var p in el.EnumerateObject()) layers[p.Name] = p.Value.GetInt32();
                }
                if (doc.RootElement.TryGetProperty("tags", out el)) tags = el.EnumerateArray().Select(t => t.GetString()).ToList();
            }
        }
    }
}
