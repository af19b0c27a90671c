// Stand-in for the Unity engine's asset types Material, Shader, Texture, Texture2D, TextAsset and Resources (UnityEngine).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader, unlike Unity, which gives null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>Keeps its named colours.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, Color> props = new Dictionary<string, Color>();
        public Material(Shader shader) { }
        public void SetColor(string n, Color c) { props[n] = c; }
        public Color GetColor(string n) { return props.TryGetValue(n, out var c) ? c : Color.white; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }


    /// <summary>No pixels: keeps the bytes it was loaded from; EncodeToPNG gives them back, or a blank PNG of its size.</summary>
    public class Texture2D : Texture
    {
        byte[] data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>
        /// Any non-empty bytes give true, and only a PNG header sets the size; Unity decodes PNG
        /// and JPG and returns false on data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return false;
            data = bytes;
            // PNG header: width and height are the IHDR's first two big-endian ints.
            if (bytes.Length > 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            { width = BE(bytes, 16); height = BE(bytes, 20); }
            return true;
        }

        /// <summary>
        /// Gives back the loaded bytes unchanged, unlike Unity, which encodes the pixels as PNG.
        /// </summary>
        public byte[] EncodeToPNG() { return data != null ? (byte[])data.Clone() : BlankPng(Math.Max(1, width), Math.Max(1, height)); }

        static int BE(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
        static byte[] BlankPng(int w, int h)
        {
            var raw = new byte[(w * 4 + 1) * h]; // filter byte 0 + transparent RGBA pixels per row
            byte[] z;
            using (var ms = new MemoryStream()) { using (var zs = new ZLibStream(ms, CompressionLevel.Optimal)) zs.Write(raw, 0, raw.Length); z = ms.ToArray(); }
            var outp = new MemoryStream();
            outp.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13]; PutBE(ihdr, 0, w); PutBE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(outp, "IHDR", ihdr); Chunk(outp, "IDAT", z); Chunk(outp, "IEND", new byte[0]);
            return outp.ToArray();
        }
        static void PutBE(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] body)
        {
            var head = new byte[4]; PutBE(head, 0, body.Length); s.Write(head, 0, 4);
            var tb = Encoding.ASCII.GetBytes(type); s.Write(tb, 0, 4); s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var b in tb.Concat(body)) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            PutBE(head, 0, (int)~crc); s.Write(head, 0, 4);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { var s = Encoding.UTF8.GetString(data); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
    }

    /// <summary>Loads text assets from Resources/&lt;path&gt;.* beside the running assembly.</summary>
    public static class Resources
    {
        static string Locate(string path)
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name);
        }
        /// <summary>
        /// Anything but a TextAsset gives null here, unlike Unity, which loads any asset type.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Locate(path);
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) } as T;
        }
        public static void UnloadUnusedAssets() { }
    }
}
