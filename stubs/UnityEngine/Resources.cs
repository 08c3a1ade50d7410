// Stand-in for UnityEngine.Resources, TextAsset, Sprite and Texture2D. Text assets are read from the
// Resources folder next to the program; prefabs are what the host registered under their path; an
// image under "Textures/" that has no file is a blank placeholder (the game's art is not here).
// Texture2D holds real pixels: ReadPixels gives blank ones, EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public const int PlaceholderSize = 64;

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>
        /// Unlike Unity's Resources.Load, which returns only an object of the requested type, this
        /// stub ignores type for registered objects and text files. So Load&lt;Sprite&gt; on a path
        /// that has a .txt file finds the TextAsset, and the as cast then gives null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var registered = Engine.LoadResource(path);
            if (registered != null) return registered;
            foreach (var ext in new[] { ".json", ".txt", ".bytes" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            if (!path.StartsWith("Textures/")) return null;
            var tex = new Texture2D(PlaceholderSize, PlaceholderSize) { name = Path.GetFileName(path) };
            if (type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            return tex;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Object
    {
        Color[] _pixels;

        /// <summary>
        /// format and mipChain are ignored here: pixels are always kept as Color values with no
        /// mipmaps, whereas Unity stores a Texture2D in the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            Reinitialize(width, height);
        }

        public int width { get; private set; }

        public int height { get; private set; }

        public bool Reinitialize(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
            return true;
        }

        public Color[] GetPixels() { return (Color[])_pixels.Clone(); }

        public void SetPixels(Color[] colors) { _pixels = (Color[])colors.Clone(); }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        /// <summary>A real PNG (8-bit RGBA) of the pixels.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = _pixels[y * width + x];
                    foreach (var v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)(Mathf.Clamp01(v) * 255));
                }
            }
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] buffer, int offset, uint value)
        {
            for (int i = 0; i < 4; i++) buffer[offset + i] = (byte)(value >> (24 - 8 * i));
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            var typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            Array.Copy(typeBytes, 0, head, 4, 4);
            s.Write(head);
            s.Write(data);
            var crc = new byte[4];
            BigEndian(crc, 0, Crc32(typeBytes.Concat(data)));
            s.Write(crc);
        }

        static uint Crc32(System.Collections.Generic.IEnumerable<byte> bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public Rect textureRect { get { return rect; } }

        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture.name };
        }
    }
}
