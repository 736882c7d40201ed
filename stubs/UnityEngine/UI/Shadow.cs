// Stand-in for Unity UI's mesh effects: BaseMeshEffect and Shadow, which adds an offset copy of the mesh in the shadow colour underneath.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier {
        protected Graphic graphic => GetComponent<Graphic>();

        protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }

        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect {
        Color m_EffectColor = new Color(0, 0, 0, .5f);
        Vector2 m_EffectDistance = new Vector2(1, -1);
        bool m_UseGraphicAlpha = true;

        protected Shadow() { }

        public Color effectColor {
            get => m_EffectColor;
            set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); }
        }

        public Vector2 effectDistance {
            get => m_EffectDistance;
            set { m_EffectDistance = value; if (graphic != null) graphic.SetVerticesDirty(); }
        }

        public bool useGraphicAlpha {
            get => m_UseGraphicAlpha;
            set { m_UseGraphicAlpha = value; if (graphic != null) graphic.SetVerticesDirty(); }
        }

        // Appends a copy of each vertex in [start, end) and turns the vertex itself into the shadow: moved by (x, y), in `color`.
        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y) {
            for (var i = start; i < end; i++) {
                var v = verts[i];
                verts.Add(v);
                var c = color;
                if (m_UseGraphicAlpha) c.a = (byte)(c.a * v.color.a / 255);
                v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
                v.color = c;
                verts[i] = v;
            }
        }

        public override void ModifyMesh(VertexHelper vh) {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            ApplyShadow(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
