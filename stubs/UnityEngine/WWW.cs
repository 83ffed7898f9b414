// Stand-in for Unity's engine part: WWW (a real HTTP request through HttpClient, hosts mapped to loopback by Host.HostMap)
// and WWWForm. A frame waits for the requests started before it, so a request is done one frame after it starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<Task> pending = new List<Task>();

        volatile bool done;
        byte[] data = new byte[0];
        Texture2D tex;
        public string url { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress is only ever 0 or 1. Unity also reports values in between while a download is
        /// under way.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }
        public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
        public Texture2D texture
        {
            get
            {
                if (tex == null) { tex = new Texture2D(8, 8); if (error == null) tex.LoadImage(bytes); }
                return tex;
            }
        }
        /// <summary>
        /// The downloaded bytes are wrapped without being parsed. Unity loads the data as an asset
        /// bundle and returns null if it is not a valid bundle.
        /// </summary>
        public AssetBundle assetBundle { get { return done && error == null && data.Length > 0 ? new AssetBundle { data = data, name = url } : null; } }

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task t = Task.Run(() => Fetch(url, postData, headers));
            lock (pending) pending.Add(t);
        }

        /// <summary>
        /// The version is ignored and nothing is cached, so every call downloads again. Unity keeps
        /// a versioned local cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
        public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s); }
        /// <summary>
        /// Nothing is aborted or released. In Unity, Dispose stops a request still under way and
        /// frees it.
        /// </summary>
        public void Dispose() { }

        internal static Dictionary<string, string> ReadHostMap()
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in (Environment.GetEnvironmentVariable("GAME_HOST_MAP") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                int i = pair.IndexOf('=');
                if (i > 0) map[pair.Substring(0, i).Trim()] = pair.Substring(i + 1).Trim();
            }
            return map;
        }

        internal static void AwaitPending()
        {
            Task[] list;
            lock (pending) { list = pending.ToArray(); pending.Clear(); }
            foreach (Task t in list) t.Wait(TimeSpan.FromSeconds(40));
        }

        async Task Fetch(string address, byte[] post, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri = new Uri(address);
                if (uri.IsFile) { data = File.ReadAllBytes(uri.LocalPath); return; }
                string target;
                lock (Host.HostMap) Host.HostMap.TryGetValue(uri.Host, out target);
                if (target == null) { error = "Cannot resolve destination host"; return; }
                // A host missing from the map fails with an error instead of a DNS lookup, and
                // https is sent as plain http to the mapped target. Unity resolves the real host
                // and keeps the scheme.
                var mapped = new UriBuilder(uri) { Scheme = "http", Host = target.Split(':')[0], Port = target.Contains(':') ? int.Parse(target.Split(':')[1]) : 80 }.Uri;
                var req = new HttpRequestMessage(post != null ? HttpMethod.Post : HttpMethod.Get, mapped);
                if (post != null) req.Content = new ByteArrayContent(post);
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (HttpResponseMessage resp = await client.SendAsync(req))
                {
                    data = await resp.Content.ReadAsByteArrayAsync();
                    var hs = new Dictionary<string, string>();
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers)) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    hs["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    responseHeaders = hs;
                    if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
            finally { done = true; }
        }
    }

    public sealed class WWWForm
    {
        readonly List<(string name, byte[] value, string file, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "form-boundary-" + Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) { fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            multipart = true;
            fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" } }; }
        }
        public byte[] data
        {
            get
            {
                if (!multipart)
                    return Encoding.ASCII.GetBytes(string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.name) + "=" + HttpUtility.UrlEncode(f.value))));
                var ms = new MemoryStream();
                void W(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in fields)
                {
                    W("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" + (f.file != null ? "; filename=\"" + f.file + "\"" : "") + "\r\n");
                    W("Content-Type: " + (f.mime ?? "text/plain; charset=\"utf-8\"") + "\r\n\r\n");
                    ms.Write(f.value, 0, f.value.Length);
                    W("\r\n");
                }
                W("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}
