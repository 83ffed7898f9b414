// Stand-in for Unity's engine part: textures. Texture2D keeps its pixels; EncodeToPNG/LoadImage use a small PNG codec
// (8-bit RGB/RGBA, all five row filters on read). RenderTexture holds values only.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        int w, h;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.format = format; Alloc(width, height); }
        void Alloc(int width, int height) { w = Math.Max(1, width); h = Math.Max(1, height); pixels = new Color32[w * h]; }
        internal override void OnCloned() { pixels = (Color32[])pixels.Clone(); }

        public override int width { get { return w; } set { } }
        public override int height { get { return h; } set { } }

        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * w - 0.5f, y = v * h - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx), b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(a, b, fy);
        }
        public Color[] GetPixels() { return GetPixels(0, 0, w, h); }
        /// <summary>
        /// The mip level is ignored and the full-size pixels are returned. Unity returns the pixels
        /// of the requested mip level.
        /// </summary>
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public Color[] GetPixels(int x, int y, int bw, int bh)
        {
            var r = new Color[bw * bh];
            for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) r[j * bw + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
        /// <summary>
        /// The mip level is ignored and the full-size pixels are written. Unity writes the
        /// requested mip level.
        /// </summary>
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
        public void SetPixels(int x, int y, int bw, int bh, Color[] colors)
        {
            for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) SetPixel(x + i, y + j, colors[j * bw + i]);
        }
        /// <summary>
        /// This is empty because the pixel array is the only copy. Unity uses Apply to upload
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int width, int height) { Alloc(width, height); return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
        /// <summary>
        /// Every pixel in the rectangle is set to clear. Unity copies the pixels from the active
        /// render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.clear);
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++) { Color32 c = pixels[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(Signature, 0, 8);
            var ihdr = new byte[13];
            BE(ihdr, 0, w); BE(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>
        /// Only 8-bit, non-interlaced RGB or RGBA PNG is accepted; any other input returns false.
        /// Unity's LoadImage also decodes JPG and the other PNG bit depths and colour types.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                if (data == null || data.Length < 8) return false;
                for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
                int pos = 8, iw = 0, ih = 0, bpp = 0;
                var idat = new MemoryStream();
                while (pos + 8 <= data.Length)
                {
                    int len = ReadBE(data, pos);
                    string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                    int body = pos + 8;
                    if (type == "IHDR")
                    {
                        iw = ReadBE(data, body); ih = ReadBE(data, body + 4);
                        byte depth = data[body + 8], color = data[body + 9], interlace = data[body + 12];
                        if (depth != 8 || interlace != 0 || (color != 2 && color != 6)) return false;
                        bpp = color == 6 ? 4 : 3;
                    }
                    else if (type == "IDAT") idat.Write(data, body, len);
                    else if (type == "IEND") break;
                    pos = body + len + 4;
                }
                if (bpp == 0 || iw <= 0 || ih <= 0) return false;
                idat.Position = 0;
                var raw = new MemoryStream();
                using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
                byte[] r = raw.ToArray();
                int stride = iw * bpp;
                if (r.Length < (stride + 1) * ih) return false;
                var prev = new byte[stride];
                var cur = new byte[stride];
                var result = new Color32[iw * ih];
                for (int y = 0; y < ih; y++)
                {
                    int f = r[y * (stride + 1)];
                    Array.Copy(r, y * (stride + 1) + 1, cur, 0, stride);
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                        int p = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
                        cur[i] = (byte)(cur[i] + p);
                    }
                    int row = ih - 1 - y;
                    for (int x = 0; x < iw; x++)
                        result[row * iw + x] = new Color32(cur[x * bpp], cur[x * bpp + 1], cur[x * bpp + 2], bpp == 4 ? cur[x * bpp + 3] : (byte)255);
                    var t = prev; prev = cur; cur = t;
                }
                w = iw; h = ih; pixels = result;
                format = bpp == 4 ? TextureFormat.RGBA32 : TextureFormat.RGB24;
                return true;
            }
            catch (Exception) { return false; }
        }

        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
        static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static int ReadBE(byte[] b, int o) { return b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]; }
        static void Chunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            BE(head, 0, body.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc(Crc(0xFFFFFFFF, head, 4, 4), body, 0, body.Length) ^ 0xFFFFFFFF;
            var c = new byte[4];
            BE(c, 0, (int)crc);
            s.Write(c, 0, 4);
        }
        static uint[] crcTable;
        static uint Crc(uint crc, byte[] b, int o, int n)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint i = 0; i < 256; i++) { uint c = i; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; t[i] = c; }
                crcTable = t;
            }
            for (int i = o; i < o + n; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }
}
