// Stand-in for Unity's rendering to textures: a render texture holds pixels, and a camera's Render
// fills its target with the camera's background colour. This is a renderer stand-in: it draws no
// scene, so a rendered image is blank, of the right size. Texture2D.EncodeToPNG writes a real PNG
// of a texture's pixels; ColorUtility writes colours as hex.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        [NonSerialized] internal readonly Color32[] Pixels;
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            Pixels = new Color32[width * height];
        }
        internal void Fill(Color c) => Array.Fill(Pixels, (Color32)c);
    }

    public static partial class ImageConversion
    {
        /// <summary>An 8-bit PNG of the texture: RGB for an RGB24 texture, RGBA otherwise.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int channels = tex.format == TextureFormat.RGB24 ? 3 : 4;
            var raw = new byte[(tex.width * channels + 1) * tex.height];
            int i = 0;
            for (int y = tex.height - 1; y >= 0; y--)   // PNG rows go from the top
            {
                raw[i++] = 0;
                for (int x = 0; x < tex.width; x++)
                {
                    Color32 c = tex.Pixels[y * tex.width + x];
                    raw[i++] = c.r;
                    raw[i++] = c.g;
                    raw[i++] = c.b;
                    if (channels == 4) raw[i++] = c.a;
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) z.Write(raw);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, tex.width);
            BigEndian(header, 4, tex.height);
            header[8] = 8;
            header[9] = (byte)(channels == 3 ? 2 : 6);
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string kind, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(kind, 0, 4, head, 4);
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in head[4..]) crc = Crc(crc, b);
            foreach (byte b in data) crc = Crc(crc, b);
            var tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            s.Write(tail);
        }

        private static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return $"{c.r:X2}{c.g:X2}{c.b:X2}";
        }
    }
}
