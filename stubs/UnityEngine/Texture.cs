// Stand-in for the Unity engine's textures (Texture, Texture2D, RenderTexture) and their enums: a real pixel array with SetPixel/GetPixel, raw bytes and PNG encode/decode; nothing is uploaded anywhere.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGBA32 = 4,
        RGBAHalf = 17
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object
    {
        internal int w;
        internal int h;

        public int width => w;

        public int height => h;

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;

        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        // Row-major from the bottom row, as Unity orders pixels; null until the first write (all clear).
        private Color[] pixels;
        private TextureFormat fmt;
        private bool readable = true;

        // A blank placeholder (Resources).
        internal Texture2D() : this(100, 100)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture dimensions must not be negative.");
            }
            w = width;
            h = height;
            fmt = textureFormat;
        }

        /// <summary>False once Apply was told makeNoLongerReadable; then pixel reads throw.</summary>
        public bool isReadable => readable;

        /// <summary>Coordinates outside the texture wrap or clamp by wrapMode.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (w == 0 || h == 0)
            {
                return;
            }
            Pixels()[Wrap(y, h) * w + Wrap(x, w)] = Quantize(color);
        }

        /// <summary>Coordinates outside the texture wrap or clamp by wrapMode.</summary>
        public Color GetPixel(int x, int y)
        {
            CheckReadable();
            if (w == 0 || h == 0)
            {
                return Color.clear;
            }
            x = Wrap(x, w);
            y = Wrap(y, h);
            return pixels != null ? pixels[y * w + x] : Color.clear;
        }

        public Color[] GetPixels()
        {
            CheckReadable();
            return pixels != null ? (Color[])pixels.Clone() : new Color[w * h];
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckReadable();
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
            {
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + ", " + y + ", " + blockWidth + ", " + blockHeight + ") for a " + w + "x" + h + " texture.");
            }
            var block = new Color[blockWidth * blockHeight];
            if (pixels != null)
            {
                for (int j = 0; j < blockHeight; j++)
                {
                    Array.Copy(pixels, (y + j) * w + x, block, j * blockWidth, blockWidth);
                }
            }
            return block;
        }

        /// <summary>Replaces every pixel from the first width * height colours of the array.</summary>
        public void SetPixels(Color[] colors)
        {
            if (colors == null)
            {
                throw new ArgumentNullException(nameof(colors));
            }
            if (colors.Length < w * h)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            var p = Pixels();
            for (int i = 0; i < p.Length; i++)
            {
                p[i] = Quantize(colors[i]);
            }
        }

        /// <summary>Pixels already live here, so only the readable flag can change.</summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            if (makeNoLongerReadable)
            {
                readable = false;
            }
        }

        /// <summary>Compression would change only the GPU copy here; the pixels stay as they are.</summary>
        public void Compress(bool highQuality)
        {
        }

        /// <summary>Decodes a PNG: the texture takes the image's size and becomes RGBA32. False (texture unchanged) for other data.</summary>
        public bool LoadImage(byte[] data)
        {
            int iw, ih;
            Color[] decoded;
            if (data == null || !RenderPng.Decode(data, out iw, out ih, out decoded))
            {
                return false;
            }
            w = iw;
            h = ih;
            fmt = TextureFormat.RGBA32;
            pixels = decoded;
            readable = true;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            CheckReadable();
            return RenderPng.Encode(w, h, pixels ?? new Color[w * h]);
        }

        /// <summary>The pixels as the format stores them: RGBA32 4 bytes, RGBAHalf 4 little-endian halves, Alpha8 1 byte each.</summary>
        public byte[] GetRawTextureData()
        {
            CheckReadable();
            int size = BytesPerPixel;
            var bytes = new byte[w * h * size];
            if (pixels == null)
            {
                return bytes;
            }
            for (int i = 0; i < pixels.Length; i++)
            {
                var c = pixels[i];
                switch (fmt)
                {
                    case TextureFormat.Alpha8:
                        bytes[i] = ToByte(c.a);
                        break;
                    case TextureFormat.RGBAHalf:
                        WriteHalf(bytes, i * 8, c.r);
                        WriteHalf(bytes, i * 8 + 2, c.g);
                        WriteHalf(bytes, i * 8 + 4, c.b);
                        WriteHalf(bytes, i * 8 + 6, c.a);
                        break;
                    default:
                        bytes[i * 4] = ToByte(c.r);
                        bytes[i * 4 + 1] = ToByte(c.g);
                        bytes[i * 4 + 2] = ToByte(c.b);
                        bytes[i * 4 + 3] = ToByte(c.a);
                        break;
                }
            }
            return bytes;
        }

        /// <summary>Reads pixels in the texture's own format; data shorter than the texture fills only the pixels it covers.</summary>
        public void LoadRawTextureData(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            int size = BytesPerPixel;
            var p = Pixels();
            int count = Math.Min(p.Length, data.Length / size);
            for (int i = 0; i < count; i++)
            {
                switch (fmt)
                {
                    case TextureFormat.Alpha8:
                        p[i] = new Color(1f, 1f, 1f, data[i] / 255f);
                        break;
                    case TextureFormat.RGBAHalf:
                        p[i] = new Color(ReadHalf(data, i * 8), ReadHalf(data, i * 8 + 2), ReadHalf(data, i * 8 + 4), ReadHalf(data, i * 8 + 6));
                        break;
                    default:
                        p[i] = new Color(data[i * 4] / 255f, data[i * 4 + 1] / 255f, data[i * 4 + 2] / 255f, data[i * 4 + 3] / 255f);
                        break;
                }
            }
        }

        private int BytesPerPixel => fmt == TextureFormat.Alpha8 ? 1 : fmt == TextureFormat.RGBAHalf ? 8 : 4;

        private Color[] Pixels()
        {
            return pixels ?? (pixels = new Color[w * h]);
        }

        private void CheckReadable()
        {
            if (!readable)
            {
                throw new InvalidOperationException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
            }
        }

        private int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                return v < 0 ? 0 : v >= size ? size - 1 : v;
            }
            v %= size;
            return v < 0 ? v + size : v;
        }

        // What the format can hold: 8 bits per channel, half floats, or alpha alone.
        private Color Quantize(Color c)
        {
            switch (fmt)
            {
                case TextureFormat.Alpha8:
                    return new Color(1f, 1f, 1f, ToByte(c.a) / 255f);
                case TextureFormat.RGBAHalf:
                    return new Color((float)(Half)c.r, (float)(Half)c.g, (float)(Half)c.b, (float)(Half)c.a);
                default:
                    return new Color(ToByte(c.r) / 255f, ToByte(c.g) / 255f, ToByte(c.b) / 255f, ToByte(c.a) / 255f);
            }
        }

        internal static byte ToByte(float v)
        {
            return (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f);
        }

        private static void WriteHalf(byte[] b, int at, float v)
        {
            ushort bits = BitConverter.HalfToUInt16Bits((Half)v);
            b[at] = (byte)bits;
            b[at + 1] = (byte)(bits >> 8);
        }

        private static float ReadHalf(byte[] b, int at)
        {
            return (float)BitConverter.UInt16BitsToHalf((ushort)(b[at] | b[at + 1] << 8));
        }
    }

    /// <summary>A render target; nothing renders here, so it holds no pixels.</summary>
    public class RenderTexture : Texture
    {
        internal RenderTexture()
        {
        }
    }
}
