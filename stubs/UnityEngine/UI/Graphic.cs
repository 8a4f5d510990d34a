// Stand-in for uGUI's Graphic: the dirty callbacks (layout, vertices, material).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        UnityAction onDirtyLayout, onDirtyVertices, onDirtyMaterial;

        /// <summary>
        /// Only runs the callbacks here, even on an inactive graphic, while uGUI skips inactive
        /// graphics and also queues a canvas rebuild.
        /// </summary>
        public virtual void SetLayoutDirty() { if (onDirtyLayout != null) onDirtyLayout(); }

        public virtual void SetVerticesDirty() { if (onDirtyVertices != null) onDirtyVertices(); }

        public virtual void SetMaterialDirty() { if (onDirtyMaterial != null) onDirtyMaterial(); }

        public void RegisterDirtyLayoutCallback(UnityAction action) { onDirtyLayout += action; }

        public void UnregisterDirtyLayoutCallback(UnityAction action) { onDirtyLayout -= action; }

        public void RegisterDirtyVerticesCallback(UnityAction action) { onDirtyVertices += action; }

        public void UnregisterDirtyVerticesCallback(UnityAction action) { onDirtyVertices -= action; }

        public void RegisterDirtyMaterialCallback(UnityAction action) { onDirtyMaterial += action; }

        public void UnregisterDirtyMaterialCallback(UnityAction action) { onDirtyMaterial -= action; }
    }
}
