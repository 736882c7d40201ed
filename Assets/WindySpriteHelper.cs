/*
 * Builds meshes from sprites whose vertex colors carry per-vertex wind weights for the
 * Sprites/Windy shader, and hands out one shared material for that shader. Meshes are cached per
 * sprite, type and shift, which are exactly the fields WindySpriteData compares and hashes.
 * getModifiedMesh creates a mesh on a miss and can rebuild it; regenerateAll rebuilds every cached
 * mesh in place, so renderers keep the same mesh objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets {
    public static class WindySpriteHelper {
        public struct WindySpriteData {
            public readonly Sprite sprite;
            public readonly WindySprite.Type type;
            public readonly byte shift;

            public WindySpriteData(Sprite sprite, WindySprite.Type type, byte shift) {
                this.sprite = sprite;
                this.type = type;
                this.shift = shift;
            }

            public bool Equals(WindySpriteData other) {
                return Equals(sprite, other.sprite) && type == other.type && shift == other.shift;
            }

            public override bool Equals(object obj) {
                if (ReferenceEquals(null, obj)) return false;
                return obj is WindySpriteData && Equals((WindySpriteData) obj);
            }

            public override int GetHashCode() {
                unchecked {
                    var hashCode = (sprite != null ? sprite.GetHashCode() : 0);
                    hashCode = (hashCode*397) ^ (int) type;
                    hashCode = (hashCode*397) ^ shift.GetHashCode();
                    return hashCode;
                }
            }
        }

        // Mutable state - do not expose publicly
        static Material defaultMaterial;

        /// <summary>
        /// Entries are never removed, so each distinct data value keeps its mesh for the rest of
        /// the session.
        /// </summary>
        private static readonly Dictionary<WindySpriteData, UnityEngine.Mesh> cache = new Dictionary<WindySpriteData, UnityEngine.Mesh>();

        static void generateMesh(
            WindySpriteData spriteData, UnityEngine.Mesh mesh
        ) {
            var s = spriteData.sprite;
            
            // Modify mesh to contain changed vertex and uv values
            mesh.vertices = s.vertices.Select(v => (Vector3) v).ToArray();
            mesh.triangles = s.triangles.Select(t => (int) t).ToArray();
            mesh.uv = s.uv;

            var vert = mesh.vertices;
            var cols = new Color32[vert.Length];

            var bounds = s.bounds;

            var minY = bounds.min.y;
            var minX = bounds.min.x;
            // Bounds sizes are pre-divided by 255, so a vertex offset divided by them lands in
            // 0..255; a vertex on the top or right edge gives exactly 255. For any type other than
            // the two below, all colors stay zero.
            var boundsSizeY = bounds.size.y / 255f;
            var boundsSizeX = bounds.size.x / 255f;

            if (spriteData.type == WindySprite.Type.CIRCULAR) {
                // first "max" is important, divided also by 255
                // 255f is very important for color-division precision
                var boundsMax = 0f;
                for (var i = 0; i < vert.Length; i++) {
                    boundsMax = Mathf.Max(boundsMax, vert[i].magnitude);
                }
                // The largest vertex distance from the sprite origin is also divided by 255, so
                // the farthest vertex gets red 255. With a largest distance of 4, a vertex 2 away
                // gets 127.
                boundsMax /= 255f;

                for (var i = 0; i < vert.Length; i++) {
                    cols[i].r = (byte) (vert[i].magnitude/boundsMax);
                    // Green is the horizontal position in 0..255 scaled down by red/256, so
                    // vertices near the origin get little green whatever their x.
                    cols[i].g = (byte) ((vert[i].x - minX)/boundsSizeX*cols[i].r/256f);
                    cols[i].b = spriteData.shift;
                }
            }
            else if (spriteData.type == WindySprite.Type.LINEAR) {
                for (var i = 0; i < vert.Length; i++) {
                    // Red is the height above the bottom edge and green the distance from the left
                    // edge. With bounds from y 0 to 2, a vertex at y 1 gives 127.5, truncated to
                    // 127.
                    cols[i].r = (byte) ((vert[i].y - minY)/boundsSizeY);
                    cols[i].g = (byte) ((vert[i].x - minX)/boundsSizeX);
                    cols[i].b = spriteData.shift;
                }
            }

            // Assign colors to mesh
            mesh.colors32 = cols;
            // hide mesh to prevent memory leaks 
            mesh.hideFlags = HideFlags.HideAndDontSave;
        }

        public static UnityEngine.Material getDefaultMaterial() {
            if (defaultMaterial == null) {
                // Created once on first request and hidden from saving, so every caller shares
                // this material and its parameters.
                defaultMaterial = new UnityEngine.Material(Shader.Find("Sprites/Windy"));
                defaultMaterial.hideFlags = HideFlags.HideAndDontSave;
            }

            return defaultMaterial;
        }

        /// <param name="force">If true, we will always regenerate mesh.</param>
        public static UnityEngine.Mesh getModifiedMesh(
            WindySpriteData spriteData, bool force
        ) {
            UnityEngine.Mesh mesh;
            if (!cache.TryGetValue(spriteData, out mesh)) {
                mesh = new Mesh();
                generateMesh(spriteData, mesh);
                cache.Add(spriteData, mesh);
            }

            // Outside play mode in the editor the mesh is rebuilt on every call, so sprite edits
            // show up at once.
            if (force || 
                (Application.isEditor && !Application.isPlaying)
            ) {
                mesh.Clear();
                generateMesh(spriteData, mesh);
            }
            
            return mesh;
        }

        public static void regenerateAll() {
            foreach (var pair in cache) {
                var mesh = pair.Value;
                mesh.Clear();
                generateMesh(pair.Key, mesh);
            }
        }
    }
}
