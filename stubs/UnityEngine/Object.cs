// Stand-in for Unity's engine part: Object (null semantics, Destroy, Instantiate with deep copy, Find).
#pragma warning disable SYSLIB0050 // the [NonSerialized]/[Serializable] flags decide what Instantiate copies, as in Unity
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName;
        internal bool destroyed;
        public HideFlags hideFlags;

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !IsAlive(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool IsAlive(Object o) { return (object)o != null && !o.destroyed; }
        public static implicit operator bool(Object o) { return IsAlive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null, bn = (object)b == null;
            if (an && bn) return true;
            if (bn) return !IsAlive(a);
            if (an) return !IsAlive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { if (IsAlive(obj)) Engine.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (IsAlive(obj)) Engine.DestroyNow(obj); }
        /// <summary>
        /// The allowAssets flag is ignored here, so assets are destroyed like scene objects; Unity
        /// refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowAssets) { DestroyImmediate(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // This stub marks the root of the hierarchy to be kept even when given a child or a
            // child's component; Unity applies DontDestroyOnLoad only to root GameObjects and
            // their components and warns otherwise.
            if (go != null) go.transform.root.gameObject.keep = true;
        }
        internal virtual void OnDestroyInternal() { destroyed = true; }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }
        public static Object Instantiate(Object original) { return Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }

        static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An object that is neither a GameObject nor a component is copied shallowly here,
                // so its reference fields stay shared with the original unless OnCloned replaces
                // them, and the copy keeps the original's name; Unity copies serialized fields and
                // appends "(Clone)" to the name.
                Object copy = (Object)original.MemberwiseClone();
                copy.CloneInit(original);
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Engine.deferDepth++;
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc && !(sc is Transform))
                        CopyFields(sc, (Component)pair.Value, map);
                if (parent != null) root.transform.SetParent(parent, false);
                else if (!place) { root.transform.position = srcGo.transform.position; root.transform.rotation = srcGo.transform.rotation; }
                if (place) { root.transform.position = position; root.transform.rotation = rotation; }
            }
            finally { Engine.deferDepth--; }
            Engine.FlushAwake();
            return original is GameObject ? root : (Object)map[original];
        }

        // a fresh Object copied by MemberwiseClone needs its own id and state
        void CloneInit(Object src)
        {
            id = ++nextId;
            destroyed = false;
            OnCloned();
        }
        internal virtual void OnCloned() { }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.activeSelf);
            map[src] = go;
            go.tag = src.tag;
            go.layer = src.layer;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.CopyLocal(st);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = go.AddComponentRaw(c.GetType());
                map[c] = nc;
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                Engine.ComponentAdded(nc);
            }
            foreach (Transform child in st.children.ToArray())
                CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] CopyableFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsNotSerialized && Copyable(f.FieldType)) list.Add(f);
                return fieldCache[type] = list.ToArray();
            }
        }

        // What Unity's serializer would keep: plain values, engine objects, arrays/lists of them and [Serializable] classes.
        static bool Copyable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in CopyableFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (depth > 8) return v;
            if (v is Array a)
            {
                Array na = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            object n;
            try { n = Activator.CreateInstance(v.GetType(), true); } catch { return v; }
            foreach (FieldInfo f in CopyableFields(v.GetType()))
                f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
            return n;
        }
    }
}
