// Stand-in for Unity's engine part: cameras, materials, shaders, sprites, renderers, meshes and GUI. They hold values
// and do the geometry the game asks for (camera rays and projections); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5, depth;
        public bool orthographic;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled && c.gameObject.CompareTag("MainCamera")).OrderBy(c => c.depth).FirstOrDefault(); }
        }
        public float aspect { get { return (float)PixelW / PixelH; } }
        float PixelW { get { return Math.Max(1, targetTexture != null ? targetTexture.width : Screen.width); } }
        float PixelH { get { return Math.Max(1, targetTexture != null ? targetTexture.height : Screen.height); } }
        public void Render() { }

        // camera space: x right, y up, z forward (distance from the camera)
        float HalfH(float z) { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hh = HalfH(orthographic ? 1 : Math.Abs(c.z) < 1e-6f ? 1e-6f : c.z);
            return new Vector3(c.x / (hh * aspect) * 0.5f + 0.5f, c.y / hh * 0.5f + 0.5f, c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfH(v.z);
            return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * hh * aspect, (v.y - 0.5f) * 2 * hh, v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * PixelW, v.y * PixelH, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / PixelW, s.y / PixelH, s.z)); }
        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            return orthographic ? new Ray(near, transform.forward) : new Ray(transform.position, near - transform.position);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here and isSupported is always true; Unity's Shader.Find
        /// returns null for a shader it cannot find.
        /// </summary>
        public bool isSupported { get { return true; } }
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
        internal override void OnCloned() { props = new Dictionary<string, object>(props); }

        T Get<T>(string p, T def) { return props.TryGetValue(p, out object v) && v is T t ? t : def; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { props["_MainTex"] = value; } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { props["_MainTex_Offset"] = value; } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", Vector2.one); } set { props["_MainTex_Scale"] = value; } }
        public void SetColor(string p, Color c) { props[p] = c; }
        public Color GetColor(string p) { return Get(p, Color.white); }
        public void SetFloat(string p, float v) { props[p] = v; }
        public float GetFloat(string p) { return Get(p, 0f); }
    }

    public class Sprite : Object { }

    public class Renderer : Behaviour
    {
        Material[] mats = new Material[0];
        bool instanced;
        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; instanced = true; } }
        public Material[] materials { get { Instance(); return (Material[])mats.Clone(); } set { mats = (Material[])(value ?? new Material[0]).Clone(); instanced = true; } }
        // like Unity: the first read of material(s) gives this renderer its own copies
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            mats = mats.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class TrailRenderer : Renderer
    {
        public float time = 5;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// The mesh property returns the shared mesh itself here, creating an empty one only when
        /// none is set; Unity's mesh getter gives this filter its own copy of the shared mesh on
        /// first use.
        /// </summary>
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    // immediate-mode GUI draws nothing here; the texts of this frame's boxes are kept
    public static class GUI
    {
        public static readonly List<string> boxes = new List<string>();
        public static void Box(Rect position, string text) { boxes.Add(text); }
    }

    // OnGUI runs once a frame here, as its repaint
    public enum EventType { Repaint }
    public class Event
    {
        public static Event current { get; } = new Event();
        public EventType type { get { return EventType.Repaint; } }
    }
}
