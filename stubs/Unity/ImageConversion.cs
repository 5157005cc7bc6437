// Stand-in for the engine's image loading: Texture2D.LoadImage decodes a PNG or JPEG (StbImageSharp)
// into the texture's pixels, which GetPixel reads with y = 0 at the bottom row, as in the engine.
using StbImageSharp;

namespace UnityEngine
{
    public partial class Texture2D
    {
        public Color GetPixel(int x, int y)
        {
            if (pixels == null || width == 0 || height == 0) return Color.white;
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        internal bool Load(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (System.Exception) { return false; }
            width = image.Width;
            height = image.Height;
            pixels = new Color32[width * height];
            for (int row = 0; row < height; row++)
                for (int x = 0; x < width; x++)
                {
                    int i = (row * width + x) * 4;
                    pixels[(height - 1 - row) * width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            return true;
        }
    }

    public static partial class ImageConversion
    {
        /// <summary>Replaces the texture's size and pixels with the image's; false if the data is no image.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data) => data != null && tex.Load(data);
    }
}
