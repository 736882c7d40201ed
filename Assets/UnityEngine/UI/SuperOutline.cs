/*
 * Draws an outline by adding shadow copies of the UI mesh at count directions spread evenly around
 * a circle, scaled by effectDistance on each axis, and writes the combined stream back. The vertex
 * list is borrowed from a pool and returned at the end.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI {
    public class SuperOutline : Shadow
    {
        public int count = 8; // This is the number of steps around the outline

        protected SuperOutline() { }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            var verts = Smooth.Pools.ListPool<UIVertex>.Instance.Borrow();
            vh.GetUIVertexStream(verts);

            // Keeps count in 1..100 so the angle step is finite; 8 gives steps of 45 degrees.
            count = Mathf.Clamp(count, 1, 100); // Limit the count for safety

            float radiansPerIndex = Mathf.PI * 2f / count;

            int start = 0;
            int end = verts.Count;

            for (int i = 0; i < count; i++)
            {
                float radians = radiansPerIndex * i;
                ApplyShadow(verts, effectColor, start, verts.Count, Mathf.Cos(radians) * effectDistance.x, Mathf.Sin(radians) * effectDistance.y);
                start = end;
                end = verts.Count;
            }
            
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);

            Smooth.Pools.ListPool<UIVertex>.Instance.Release(verts);
        }
    }
}
