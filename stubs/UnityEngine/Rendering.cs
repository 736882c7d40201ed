// Stand-in for Unity's rendering objects (Sprite, textures, renderers, meshes, materials, shaders, particle systems): only the state scripts read back, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    // Sprite.Create gives a quad over `rect` of the texture, around the pivot (a fraction of the rect).
    public sealed class Sprite : Object {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds { get; private set; }
        public Vector2[] vertices { get; private set; }
        public ushort[] triangles { get; private set; }
        public Vector2[] uv { get; private set; }

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) {
            var p = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            float x0 = -p.x / pixelsPerUnit, y0 = -p.y / pixelsPerUnit;
            float x1 = x0 + rect.width / pixelsPerUnit, y1 = y0 + rect.height / pixelsPerUnit;
            float u0 = rect.x / texture.width, v0 = rect.y / texture.height;
            float u1 = (rect.x + rect.width) / texture.width, v1 = (rect.y + rect.height) / texture.height;
            return new Sprite {
                rect = rect, pixelsPerUnit = pixelsPerUnit,
                bounds = new Bounds(new Vector3((x0 + x1) / 2, (y0 + y1) / 2, 0), new Vector3(x1 - x0, y1 - y0, 0)),
                vertices = new[] { new Vector2(x0, y1), new Vector2(x1, y1), new Vector2(x0, y0), new Vector2(x1, y0) },
                triangles = new ushort[] { 0, 1, 2, 2, 1, 3 },
                uv = new[] { new Vector2(u0, v1), new Vector2(u1, v1), new Vector2(u0, v0), new Vector2(u1, v0) },
            };
        }
    }

    public class Renderer : Component {
        public Material sharedMaterial;
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component {
        public Mesh sharedMesh;
    }

    public class Mesh : Object {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color32[] colors32 = new Color32[0];

        public void Clear() {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors32 = new Color32[0];
        }
    }

    public class Shader : Object {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>
        /// This always returns a new shader, even for an unknown name, unlike Unity, which returns
        /// null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }

        public static int PropertyToID(string name) {
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();

        /// <summary>
        /// The shader argument is ignored and not stored, unlike Unity, where it becomes the
        /// material's shader.
        /// </summary>
        public Material(Shader shader) { }

        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(int nameID) { return floats.TryGetValue(nameID, out var v) ? v : 0; }
        public void SetVector(int nameID, Vector4 value) { vectors[nameID] = value; }
        public Vector4 GetVector(int nameID) { return vectors.TryGetValue(nameID, out var v) ? v : default; }
    }

    public class ParticleSystem : Component {
        bool emissionEnabled = true;
        MinMaxCurve emissionRate = new MinMaxCurve { constantMax = 10 };
        public bool isPlaying { get; private set; }
        public EmissionModule emission => new EmissionModule(this);

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        // A view on its system, as in Unity: setting through a copy changes the system.
        public struct EmissionModule {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
            public MinMaxCurve rate { get => system.emissionRate; set => system.emissionRate = value; }
        }

        public struct MinMaxCurve {
            public float constantMax { get; set; }
        }
    }
}
