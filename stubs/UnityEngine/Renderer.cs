// Stands in for the Unity engine's renderers, materials, shaders, textures and meshes: nothing is drawn; they keep what the scripts set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // Prefab JSON may name the material: "MeshRenderer": { "sharedMaterial": "res:Materials/tv" }.
        Material shared;
        [System.NonSerialized] bool instanced;

        public bool enabled { get; set; } = true;

        // A renderer the prefab gives no material gets a blank one of its own, as every renderer of the game had one.
        public Material sharedMaterial
        {
            get { return shared ?? (shared = new Material(name)); }
            set { shared = value; instanced = false; }
        }

        // The renderer's own copy of its material, made on first use, as in Unity.
        public Material material
        {
            get
            {
                if (!instanced || shared == null) { shared = new Material(sharedMaterial, sharedMaterial.name + " (Instance)"); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        Material() { }

        internal Material(string name) { this.name = name; }

        internal Material(Material source, string name)
        {
            this.name = name;
            shader = source.shader;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
            foreach (var p in source.offsets) offsets[p.Key] = p.Value;
        }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Texture mainTexture
        {
            get { return textures.TryGetValue("_MainTex", out var t) ? t : null; }
            set { textures["_MainTex"] = value; }
        }

        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

        // A colour never set reads as the shaders' usual default: white for the main colour, clear black otherwise.
        public Color GetColor(string propertyName)
        {
            return colors.TryGetValue(propertyName, out var c) ? c : propertyName == "_Color" ? Color.white : default(Color);
        }

        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }

        public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out var o) ? o : Vector2.zero; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        Shader() { }

        // Every shader name is known here; the same name gives the same shader.
        public static Shader Find(string name)
        {
            if (!known.TryGetValue(name, out var s)) known[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object
    {
        protected Texture() { }
    }

    public class Texture2D : Texture
    {
        Texture2D() { }
    }

    public class Mesh : Object
    {
        Vector3[] vertexData = new Vector3[0];

        // Like Unity, reading gives a copy and writing replaces the vertices.
        public Vector3[] vertices
        {
            get { return (Vector3[])vertexData.Clone(); }
            set { vertexData = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }
    }
}
