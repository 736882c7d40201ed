// Stand-in for Unity UI's VertexHelper and UIVertex: a UI mesh kept as vertices (position, colour) and triangle indices.
using System.Collections.Generic;

namespace UnityEngine {
    public struct UIVertex {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI {
    public class VertexHelper {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount => verts.Count;

        public void Clear() {
            verts.Clear();
            indices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }

        public void AddVert(UIVertex v) { verts.Add(v); }

        public void AddTriangle(int idx0, int idx1, int idx2) { indices.AddRange(new[] { idx0, idx1, idx2 }); }

        // Copies the vertices: three make a triangle.
        public void AddUIVertexTriangleStream(List<UIVertex> verts) {
            foreach (var v in verts) {
                indices.Add(this.verts.Count);
                this.verts.Add(v);
            }
        }

        // One vertex per triangle corner.
        public void GetUIVertexStream(List<UIVertex> stream) {
            stream.Clear();
            foreach (var i in indices) stream.Add(verts[i]);
        }
    }
}
