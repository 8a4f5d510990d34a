// Stand-in for uGUI's Graphic: colour, material and the dirty callbacks (colour dirties vertices, material the material).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        UnityAction onDirtyLayout, onDirtyVertices, onDirtyMaterial;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color.r == value.r && m_Color.g == value.g && m_Color.b == value.b && m_Color.a == value.a) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set
            {
                if (m_Material == value) return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty() { if (onDirtyLayout != null) onDirtyLayout(); }

        public virtual void SetVerticesDirty() { if (onDirtyVertices != null) onDirtyVertices(); }

        public virtual void SetMaterialDirty() { if (onDirtyMaterial != null) onDirtyMaterial(); }

        public void RegisterDirtyLayoutCallback(UnityAction action) { onDirtyLayout += action; }

        public void UnregisterDirtyLayoutCallback(UnityAction action) { onDirtyLayout -= action; }

        public void RegisterDirtyVerticesCallback(UnityAction action) { onDirtyVertices += action; }

        public void UnregisterDirtyVerticesCallback(UnityAction action) { onDirtyVertices -= action; }

        public void RegisterDirtyMaterialCallback(UnityAction action) { onDirtyMaterial += action; }

        public void UnregisterDirtyMaterialCallback(UnityAction action) { onDirtyMaterial -= action; }

        protected virtual void OnEnable() { SetAllDirty(); }
    }
}
