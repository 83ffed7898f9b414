// Stand-in for Unity's engine part: plain physics. Rigidbodies fall and move in the fixed step; a body's SphereCollider
// bounces off BoxColliders (OnCollisionEnter to both sides) unless their layers are set to ignore each other; Physics.Raycast
// against box and sphere colliders, and OnMouseDown on the collider under a mouse press; layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            string[] fixedNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Court", "OutOfBounds", "Net", "Player", "Racket" };
            Array.Copy(fixedNames, names, fixedNames.Length);
        }
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public class PhysicMaterial : Object
    {
        public float bounciness;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider?.transform; } }
    }

    public class Collider : Behaviour
    {
        public PhysicMaterial material, sharedMaterial;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        internal virtual bool Raycast(Ray ray, out float dist, out Vector3 normal) { dist = 0; normal = Vector3.zero; return false; }
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            if (!Raycast(ray, out float d, out Vector3 n) || d > maxDistance) return false;
            hit = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d), normal = n };
            return true;
        }
        internal float Bounciness { get { return (sharedMaterial ?? material)?.bounciness ?? -1; } }

        // local box test shared by box-shaped colliders
        internal bool RaycastBox(Ray ray, Vector3 center, Vector3 size, out float dist, out Vector3 normal)
        {
            Transform t = transform;
            Vector3 lo = t.InverseTransformPoint(ray.origin), ld = t.InverseTransformPoint(ray.origin + ray.direction) - lo;
            dist = 0; normal = Vector3.zero;
            var b = new Bounds(center, size);
            if (!b.IntersectRay(new Ray(lo, ld), out float lt)) return false;
            Vector3 lp = lo + ld.normalized * lt;
            Vector3 wp = t.TransformPoint(lp);
            dist = Vector3.Distance(ray.origin, wp);
            Vector3 q = lp - center, h = size * 0.5f;
            int axis = 0; float best = float.MaxValue;
            for (int i = 0; i < 3; i++) { float e = Math.Abs(Math.Abs(q[i]) - h[i]); if (e < best) { best = e; axis = i; } }
            Vector3 ln = Vector3.zero; ln[axis] = Math.Sign(q[axis]) == 0 ? 1 : Math.Sign(q[axis]);
            normal = t.TransformDirection(ln).normalized;
            return true;
        }
        internal Bounds WorldBounds(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds { get { return WorldBounds(center, size); } }
        internal override bool Raycast(Ray ray, out float dist, out Vector3 normal) { return RaycastBox(ray, center, size, out dist, out normal); }

        // closest point of this box to p: normal points from the box to p, depth is how far a sphere of radius r sinks in
        internal bool Touch(Vector3 p, float r, out Vector3 point, out Vector3 normal, out float depth)
        {
            Transform t = transform;
            Vector3 q = t.InverseTransformPoint(p) - center, h = size * 0.5f;
            Vector3 c = new Vector3(Mathf.Clamp(q.x, -h.x, h.x), Mathf.Clamp(q.y, -h.y, h.y), Mathf.Clamp(q.z, -h.z, h.z));
            point = t.TransformPoint(c + center);
            Vector3 d = p - point;
            float dist = d.magnitude;
            if (dist > 1e-6f)
            {
                normal = d / dist; depth = r - dist;
                return dist < r;
            }
            int axis = 0; float best = float.MaxValue;
            for (int i = 0; i < 3; i++) { float e = h[i] - Math.Abs(q[i]); if (e < best) { best = e; axis = i; } }
            Vector3 ln = Vector3.zero; ln[axis] = q[axis] < 0 ? -1 : 1;
            normal = t.TransformDirection(ln).normalized;
            Vector3 fp = q; fp[axis] = h[axis] * ln[axis];
            point = t.TransformPoint(fp + center);
            depth = r + Vector3.Distance(p, point);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2); } }
        /// <summary>
        /// When the ray starts inside the sphere, the exit point is returned as a hit; Unity's
        /// raycasts do not detect a collider that contains the ray's origin.
        /// </summary>
        internal override bool Raycast(Ray ray, out float dist, out Vector3 normal)
        {
            Vector3 oc = ray.origin - WorldCenter;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r, disc = b * b - c;
            dist = 0; normal = Vector3.zero;
            if (disc < 0) return false;
            float s = (float)Math.Sqrt(disc);
            dist = -b - s < 0 ? -b + s : -b - s;
            if (dist < 0) return false;
            normal = (ray.GetPoint(dist) - WorldCenter).normalized;
            return true;
        }
    }

    /// <summary>
    /// MeshCollider overrides nothing, so raycasts never hit it, its bounds have zero size and
    /// bodies never collide with it, while Unity uses the assigned mesh for all three.
    /// </summary>
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true, isKinematic;
        public float mass = 1, drag;
        internal readonly HashSet<Collider> touching = new HashSet<Collider>();

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        /// <summary>
        /// The position changes at once here; Unity applies MovePosition during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * dt; break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly bool[,] ignored = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 >= 0 && layer1 < 32 && layer2 >= 0 && layer2 < 32) ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }
        internal static void ResetAll() { Array.Clear(ignored, 0, ignored.Length); }

        // a press of the mouse's first button sends OnMouseDown to the object whose collider is under it, seen from the main camera
        internal static void MouseDown()
        {
            Camera cam = Camera.main;
            if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, cam.farClipPlane))
                hit.collider.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        }

        static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject g in Engine.objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        if (c is T t && !c.destroyed && (!(c is Behaviour b) || b.enabled)) yield return t;
        }

        /// <summary>
        /// Only a body with an enabled SphereCollider collides, and only with BoxColliders; any
        /// other body moves through every collider. Unity collides all collider shapes, also sends
        /// OnCollisionStay and OnCollisionExit and handles triggers, none of which happen here.
        /// </summary>
        internal static void Step(float dt)
        {
            BoxCollider[] boxes = null;
            foreach (Rigidbody body in Live<Rigidbody>().ToArray())
            {
                if (body.isKinematic || body.destroyed) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                if (body.drag > 0) body.velocity *= Math.Max(0, 1 - body.drag * dt);
                Vector3 w = body.angularVelocity;
                if (w != Vector3.zero) body.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * body.transform.rotation;
                SphereCollider sphere = body.GetComponent<SphereCollider>();
                if (sphere == null || !sphere.enabled) { body.transform.position += body.velocity * dt; continue; }
                boxes = boxes ?? Live<BoxCollider>().ToArray();
                float r = Math.Max(sphere.WorldRadius, 1e-3f);
                int steps = Math.Min(20, Math.Max(1, (int)Math.Ceiling(body.velocity.magnitude * dt / r)));
                var now = new HashSet<Collider>();
                for (int s = 0; s < steps && !body.destroyed; s++)
                {
                    body.transform.position += body.velocity * (dt / steps);
                    foreach (BoxCollider box in boxes)
                        if (box.gameObject != body.gameObject && !box.destroyed && !ignored[body.gameObject.layer & 31, box.gameObject.layer & 31])
                            Collide(body, sphere, box, r, now);
                }
                body.touching.Clear();
                body.touching.UnionWith(now);
            }
        }

        static void Collide(Rigidbody body, SphereCollider sphere, BoxCollider box, float r, HashSet<Collider> now)
        {
            if (!box.Touch(sphere.WorldCenter, r, out Vector3 point, out Vector3 n, out float depth)) return;
            bool isNew = !body.touching.Contains(box) && !now.Contains(box);
            now.Add(box);
            Vector3 v = body.velocity;
            float vn = Vector3.Dot(v, n);
            if (vn < 0)
            {
                float b1 = box.Bounciness, b2 = sphere.Bounciness;
                // With no physic material on either side the bounciness is 0.7 here, where Unity's
                // default is 0; with one side set, that value is used alone instead of Unity's
                // default averaging with the other side's 0.
                float bounce = b1 < 0 && b2 < 0 ? 0.7f : b1 < 0 ? b2 : b2 < 0 ? b1 : (b1 + b2) / 2;
                // Impacts slower than 0.5 along the normal do not bounce here; Unity's default
                // bounce threshold is 2.
                if (-vn < 0.5f) bounce = 0;
                body.velocity = v - (1 + bounce) * vn * n;
            }
            body.transform.position += n * Math.Max(0, depth);
            if (!isNew) return;
            Tell(body.gameObject, "OnCollisionEnter", new Collision { gameObject = box.gameObject, collider = box, relativeVelocity = v,
                contacts = new[] { new ContactPoint { point = point, normal = n } } });
            Tell(box.gameObject, "OnCollisionEnter", new Collision { gameObject = body.gameObject, collider = sphere, relativeVelocity = -v,
                contacts = new[] { new ContactPoint { point = point, normal = -n } } });
        }

        static void Tell(GameObject g, string message, object arg)
        {
            if (g == null || g.destroyed || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour m && m.live) Engine.Send(m, message, arg);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
            hit = all.Length > 0 ? all[0] : new RaycastHit();
            return all.Length > 0;
        }
        static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live<Collider>())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
