// Stand-in for the PNG part of the Unity engine's ImageConversion (EncodeToPNG/LoadImage), handing on to the BigGustave package.
using System;
using BigGustave;

namespace UnityEngine
{
    internal static class RenderPng
    {
        /// <summary>Pixels are bottom row first (Unity's order); PNG rows go top first.</summary>
        internal static byte[] Encode(int width, int height, Color[] pixels)
        {
            var builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    builder.SetPixel(new Pixel(Texture2D.ToByte(c.r), Texture2D.ToByte(c.g), Texture2D.ToByte(c.b), Texture2D.ToByte(c.a), false), x, height - 1 - y);
                }
            }
            return builder.Save();
        }

        /// <summary>False when the bytes are not a PNG it can read.</summary>
        internal static bool Decode(byte[] data, out int width, out int height, out Color[] pixels)
        {
            width = height = 0;
            pixels = null;
            Png png;
            try
            {
                png = Png.Open(data);
            }
            catch (Exception)
            {
                return false;
            }
            width = png.Width;
            height = png.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var p = png.GetPixel(x, height - 1 - y);
                    pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            }
            return true;
        }
    }
}
