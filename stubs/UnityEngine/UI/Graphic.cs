// Stand-in for Unity UI's Graphic, Text and Image: colour and content kept; a change rebuilds the mesh at once (no canvas) and hands it to the mesh modifiers on the object.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public interface IMeshModifier {
        void ModifyMesh(VertexHelper verts);
    }

    public abstract class Graphic : UIBehaviour {
        Color m_Color = Color.white;
        // The mesh of the last rebuild.
        public readonly VertexHelper mesh = new VertexHelper();

        public virtual Color color {
            get => m_Color;
            set { m_Color = value; SetVerticesDirty(); }
        }

        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetVerticesDirty() {
            if (!IsActive()) return;
            mesh.Clear();
            OnPopulateMesh(mesh);
            foreach (var m in GetComponents<IMeshModifier>()) m.ModifyMesh(mesh);
        }

        // The rect as a quad in `color`.
        protected virtual void OnPopulateMesh(VertexHelper vh) {
            var r = rectTransform != null ? rectTransform.rect : new Rect();
            Color32 c = color;
            foreach (var p in new[] { r.min, new Vector2(r.x, r.max.y), r.max, new Vector2(r.max.x, r.y) })
                vh.AddVert(new UIVertex { position = p, color = c });
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        protected override void OnEnable() { SetVerticesDirty(); }

        protected override void OnRectTransformDimensionsChange() { SetVerticesDirty(); }
    }

    public class Text : Graphic {
        string m_Text = "";

        public virtual string text {
            get => m_Text;
            set { if (m_Text != value) { m_Text = value; SetVerticesDirty(); } }
        }
    }

    public class Image : Graphic {
        Sprite m_Sprite;
        float m_FillAmount = 1;

        public Sprite sprite {
            get => m_Sprite;
            set { m_Sprite = value; SetVerticesDirty(); }
        }

        public float fillAmount {
            get => m_FillAmount;
            set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); }
        }
    }
}
