// Stands in for Unity's assets: Resources (reads the Resources/ folder copied beside the program),
// TextAsset, Sprite, Texture2D (blank pixels, real PNG encoding) and RenderTexture.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load<Object>(path);

        // path names a file under Resources/ without its extension; a missing file gives null.
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? ""), name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Files(dir))
                if (Path.GetFileNameWithoutExtension(f) == name && Make(f) is T t) return t;
            return null;
        }

        // One asset per file of the folder, in file-name order (or the one file the path names).
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) { var one = Load<T>(path); return one != null ? new[] { one } : new T[0]; }
            return Files(dir).Select(Make).OfType<T>().ToArray();
        }

        static string[] Files(string dir) => Directory.GetFiles(dir).OrderBy(Path.GetFileName, StringComparer.Ordinal).ToArray();

        static Object Make(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            Object o;
            if (".txt .xml .properties .json .csv .bytes .html .htm .yaml".Split(' ').Contains(ext)) o = new TextAsset(File.ReadAllText(file));
            else if (".png .jpg .jpeg .tga .psd .bmp .gif".Split(' ').Contains(ext)) o = new Sprite();
            else if (".wav .ogg .mp3 .aif .aiff".Split(' ').Contains(ext)) o = new AudioClip();
            else return null;
            o.name = name;
            return o;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
        /// <summary>
        /// Sprites from Resources keep this 1 by 1 unit size whatever the image, unlike Unity,
        /// where it comes from the pixel size and pixels per unit.
        /// </summary>
        public Bounds bounds { get; private set; } = new Bounds { size = new Vector3(1, 1, 0) };
        // A blank sprite; its size in world units is rect / pixelsPerUnit.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { bounds = new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) } };
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class RenderTexture : Object
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { }
    }

    // Its pixels stay blank (zero); EncodeToPNG writes them as a real PNG of the texture's size.
    public class Texture2D : Object
    {
        readonly int width, height;
        readonly TextureFormat format;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
        }

        /// <summary>
        /// Does nothing, so the pixels stay blank, unlike Unity, which copies them from the active
        /// RenderTexture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public byte[] EncodeToPNG()
        {
            int channels = format == TextureFormat.RGB24 ? 3 : 4;
            var raw = new byte[(width * channels + 1) * height]; // each row: filter byte 0, then the pixels
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            header.Write(BigEndian((uint)width)); header.Write(BigEndian((uint)height));
            header.Write(new byte[] { 8, (byte)(channels == 3 ? 2 : 6), 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Fastest, true)) z.Write(raw);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(BigEndian((uint)data.Length));
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian(~crc));
        }
    }
}
