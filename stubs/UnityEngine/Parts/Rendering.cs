// Stand-in for Unity's engine (UnityEngine): renderers, materials, textures, sprites, meshes, projector and
// render settings. Nothing is drawn; they keep the values set on them. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        /// <summary>
        /// Unity's Texture cannot be built directly, only through its subclasses; this stub gives a
        /// public blank constructor.
        /// </summary>
        public Texture() { }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// This public blank constructor exists only in this stub; Unity makes sprites through
        /// Sprite.Create.
        /// </summary>
        public Sprite() { }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        // The renderer that made this material as its own copy (Renderer.material), if any.
        internal Renderer instanceOwner;

        // Stand-in only: a blank material (placeholders, tests). Unity builds materials from a shader.
        public Material() { }

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            foreach (KeyValuePair<string, Color> p in source.colors) colors[p.Key] = p.Value;
            foreach (KeyValuePair<string, float> p in source.floats) floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in source.textures) textures[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector2> p in source.offsets) offsets[p.Key] = p.Value;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        // Without shaders, a property exists once a value was set on it; _Color and _MainTex always exist.
        public bool HasProperty(string propertyName)
        {
            return propertyName == "_Color" || propertyName == "_MainTex" || colors.ContainsKey(propertyName)
                || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName) || offsets.ContainsKey(propertyName);
        }

        // An unset colour reads white (a shader's usual default).
        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

        public float GetFloat(string propertyName)
        {
            float f;
            return floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
    }

    public class Renderer : Component
    {
        private bool rendererEnabled = true;
        private Material[] shared = new Material[0];

        public bool enabled
        {
            get { return rendererEnabled; }
            set { rendererEnabled = value; }
        }

        // Nothing is culled: an enabled renderer on an active object counts as visible.
        public bool isVisible
        {
            get { return rendererEnabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        public int lightmapIndex { get; set; }

        public int sortingOrder { get; set; }

        // Centred on the transform, sized by its scale (no mesh to measure).
        public Bounds bounds
        {
            get { return PartsUtil.BoundsAt(transform, Vector3.zero, Vector3.one); }
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                if (shared.Length == 0) shared = new Material[1];
                shared[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // As in Unity: reading gives this renderer its own copies of its materials (once; later reads give the
        // same copies), and sharedMaterial then answers the copy too.
        public Material material
        {
            get
            {
                if (shared.Length == 0) shared = new Material[1];
                MakeInstances();
                return shared[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                MakeInstances();
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; }
        }

        private void MakeInstances()
        {
            for (int i = 0; i < shared.Length; i++)
            {
                Material source = shared[i];
                if (source != null && ReferenceEquals(source.instanceOwner, this)) continue;
                Material copy = source != null ? new Material(source) : new Material();
                copy.name = (source != null ? source.name : "Default-Material") + " (Instance)";
                copy.instanceOwner = this;
                shared[i] = copy;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        private Color spriteColor = Color.white;

        public Sprite sprite { get; set; }

        public Color color
        {
            get { return spriteColor; }
            set { spriteColor = value; }
        }
    }

    public class Mesh : Object
    {
        private Vector3[] meshVertices = new Vector3[0];
        private Vector2[] meshUv = new Vector2[0];
        private int[] meshTriangles = new int[0];
        private Vector3[] meshNormals = new Vector3[0];

        public Mesh() { }

        public Vector3[] vertices
        {
            get { return (Vector3[])meshVertices.Clone(); }
            set { meshVertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])meshUv.Clone(); }
            set { meshUv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])meshTriangles.Clone(); }
            // Indices are not checked against the vertex count in this stub, whereas Unity refuses
            // out-of-range triangle indices with an error; RecalculateNormals skips such
            // triangles.
            set { meshTriangles = value == null ? new int[0] : (int[])value.Clone(); }
        }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where normals can also be assigned; here only
        /// RecalculateNormals and Clear change them.
        /// </summary>
        public Vector3[] normals
        {
            get { return (Vector3[])meshNormals.Clone(); }
        }

        public void Clear()
        {
            meshVertices = new Vector3[0];
            meshUv = new Vector2[0];
            meshTriangles = new int[0];
            meshNormals = new Vector3[0];
        }

        // Each vertex gets the normalised sum of the normals of the triangles that use it.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[meshVertices.Length];
            for (int t = 0; t + 2 < meshTriangles.Length; t += 3)
            {
                int a = meshTriangles[t], b = meshTriangles[t + 1], c = meshTriangles[t + 2];
                if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                Vector3 face = Vector3.Cross(meshVertices[b] - meshVertices[a], meshVertices[c] - meshVertices[a]);
                n[a] = n[a] + face;
                n[b] = n[b] + face;
                n[c] = n[c] + face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            meshNormals = n;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Projector : Behaviour
    {
        private float projectorAspect = 1f;
        private float projectorFar = 100f;
        private float projectorFov = 60f;
        private float projectorNear = 0.1f;

        public float aspectRatio { get { return projectorAspect; } set { projectorAspect = value; } }
        public float farClipPlane { get { return projectorFar; } set { projectorFar = value; } }
        public float fieldOfView { get { return projectorFov; } set { projectorFov = value; } }
        public float nearClipPlane { get { return projectorNear; } set { projectorNear = value; } }
    }

    public sealed class RenderSettings
    {
        private static Color ambient = new Color(0.2f, 0.2f, 0.2f, 1f);

        static RenderSettings()
        {
            EngineHost.OnReset += delegate { ambient = new Color(0.2f, 0.2f, 0.2f, 1f); skybox = null; };
        }

        public static Color ambientLight { get { return ambient; } set { ambient = value; } }

        public static Material skybox { get; set; }
    }
}
