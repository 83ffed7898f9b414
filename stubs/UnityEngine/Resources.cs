// Stand-in for Unity's engine part: Resources (files beside the program, then the host's prefab table, then blank art),
// TextAsset, ScriptableObject, AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { var s = (ScriptableObject)Activator.CreateInstance(type, true); s.name = ""; return s; }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class AssetBundle : Object
    {
        internal byte[] data;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, List<Object>> cache = new Dictionary<string, List<Object>>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        /// <summary>
        /// Unlike Unity, which returns null when no asset exists at the path, this stub falls back
        /// to the host's prefab loader and then to a blank placeholder. It also keeps each result
        /// in a cache by path, so a later load of the same path returns the same object.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (!cache.TryGetValue(path, out List<Object> known)) cache[path] = known = new List<Object>();
            foreach (Object k in known)
            {
                Object hit = k is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : k;
                if (hit && type.IsInstanceOfType(hit)) return hit;
            }
            Object o = FromFile(FindFile(path), path, type) ?? FromHost(path, type) ?? Placeholder(path, type);
            if (o != null) known.Add(o is Component c ? c.gameObject : o);
            return o;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path.Trim('/'));
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/'))
                .Select(p => Load(p, type)).Where(o => o != null && type.IsInstanceOfType(o)).ToArray();
        }

        /// <summary>
        /// Nothing is unloaded here. The returned operation is already done at full progress,
        /// whereas Unity unloads unused assets in the background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }

        static string FindFile(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path.Trim('/')) ?? "");
            string last = Path.GetFileName(path.Trim('/'));
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == last).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        static Object FromFile(string file, string path, Type type)
        {
            if (file == null) return null;
            string name = Path.GetFileName(path.Trim('/'));
            byte[] bytes = File.ReadAllBytes(file);
            Object o = null;
            // Object is assignable from TextAsset, so an untyped Load of any file, an image
            // included, gives a TextAsset here. Unity would give the imported asset type, such as
            // a Texture2D for an image.
            if (type.IsAssignableFrom(typeof(TextAsset))) o = new TextAsset(bytes);
            else if (type.IsAssignableFrom(typeof(Texture2D))) { var t = new Texture2D(2, 2); t.LoadImage(bytes); o = t; }
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && Encoding.UTF8.GetString(bytes).TrimStart().StartsWith("{"))
            {
                try { o = ReadScriptable(Encoding.UTF8.GetString(bytes), type); }
                catch (JsonException e) { Debug.LogError("Resources: " + path + " is not a JSON asset: " + e.Message); }
            }
            if (o != null) o.name = name;
            return o;
        }

        // A ScriptableObject asset is a JSON object of its fields; "$type" may name a subclass;
        // a string in a field of an engine Object type is the Resources path of that asset.
        static readonly JsonSerializerOptions json = new JsonSerializerOptions
        {
            IncludeFields = true, AllowTrailingCommas = true, ReadCommentHandling = JsonCommentHandling.Skip,
            Converters = { new JsonStringEnumConverter(), new AssetRefConverter() }
        };
        static Object ReadScriptable(string text, Type type)
        {
            using (JsonDocument doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                return ReadScriptable(doc.RootElement, type);
        }
        static Object ReadScriptable(JsonElement e, Type type)
        {
            if (e.ValueKind != JsonValueKind.Object) return null;
            if (e.TryGetProperty("$type", out JsonElement t))
            {
                Type sub = Engine.FindType(t.GetString());
                if (sub == null || !type.IsAssignableFrom(sub)) return null;
                type = sub;
            }
            var s = ScriptableObject.CreateInstance(type);
            foreach (var f in Object.CopyableFields(type))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(s, v.Deserialize(f.FieldType, json));
            return s;
        }
        class AssetRefConverter : JsonConverterFactory
        {
            public override bool CanConvert(Type t) { return typeof(Object).IsAssignableFrom(t); }
            public override JsonConverter CreateConverter(Type t, JsonSerializerOptions o) { return (JsonConverter)Activator.CreateInstance(typeof(Ref<>).MakeGenericType(t)); }
            class Ref<T> : JsonConverter<T> where T : Object
            {
                public override bool HandleNull { get { return true; } }
                public override T Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o)
                {
                    if (r.TokenType == JsonTokenType.String) return Load(r.GetString(), t) as T;
                    using (JsonDocument d = JsonDocument.ParseValue(ref r))
                        return typeof(ScriptableObject).IsAssignableFrom(t) ? ReadScriptable(d.RootElement, t) as T : null;
                }
                public override void Write(Utf8JsonWriter w, T v, JsonSerializerOptions o) { w.WriteStringValue(v?.name); }
            }
        }

        static Object FromHost(string path, Type type)
        {
            if (Host.PrefabLoader == null) return null;
            Object o;
            Engine.assetMode++;
            try { o = Host.PrefabLoader(path, type); }
            finally { Engine.assetMode--; }
            if (o is GameObject g && type != typeof(GameObject) && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }

        /// <summary>
        /// Unity returns null for a missing asset. This stub instead makes a blank 2x2 texture, a
        /// material with no shader, or an empty sprite, mesh or shader.
        /// </summary>
        static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileName(path.Trim('/'));
            Object o = null;
            if (type.IsAssignableFrom(typeof(Texture2D)) && type != typeof(Object)) o = new Texture2D(2, 2);
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else if (type == typeof(Sprite) || type == typeof(Mesh) || type == typeof(Shader)) o = (Object)Activator.CreateInstance(type, true);
            if (o != null) o.name = name;
            return o;
        }
    }
}
