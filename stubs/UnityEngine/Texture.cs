// Stand-in for the Unity engine: textures (Texture, Texture2D with blank PNG/JPG encoding, RenderTexture).
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels_;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipmap flag is ignored: this stub keeps a single level of pixels, unlike Unity,
        /// which builds a mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }

        public TextureFormat format { get; private set; }
        Color[] Pixels { get { return pixels_ ?? (pixels_ = new Color[width * height]); } }
        Color Pixel(int x, int y) { return Pixels[(y % height + height) % height * width + (x % width + width) % width]; }

        /// <summary>
        /// The mip level is ignored and the base level is always returned, unlike Unity, which
        /// returns the pixels of the requested level.
        /// </summary>
        public Color[] GetPixels(int miplevel) { return (Color[])Pixels.Clone(); }
        /// <summary>
        /// The mip level is ignored here as well; only as many colours as fit are copied.
        /// </summary>
        public void SetPixels(Color[] colors, int miplevel) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
        /// <summary>
        /// Apply does nothing in this stub, unlike Unity, which uploads the changed pixels to the
        /// GPU.
        /// </summary>
        public void Apply() { }

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            Color bottom = Color.Lerp(Pixel(x0, y0), Pixel(x0 + 1, y0), x - x0), top = Color.Lerp(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), x - x0);
            return Color.Lerp(bottom, top, y - y0);
        }

        // Nothing is drawn, so the active render target reads back black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
                for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++) Pixels[y * width + x] = new Color(0f, 0f, 0f);
        }

        // Takes the size from a PNG or JPEG header; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            int w = 0, h = 0;
            if (data.Length > 24 && data[0] == 137 && data[1] == 'P') { w = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16)); h = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20)); }
            else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
                for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + (data[i + 2] << 8 | data[i + 3]))
                {
                    int m = data[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = data[i + 5] << 8 | data[i + 6]; w = data[i + 7] << 8 | data[i + 8]; break; }
                }
            if (w <= 0 || h <= 0) return false;
            width = w; height = h; pixels_ = null;
            return true;
        }

        // A blank (black) RGB PNG of the texture's size.
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8; header[9] = 2;
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal)) z.Write(new byte[(1 + width * 3) * height]);
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            data.CopyTo(b, 8);
            BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(b.Length - 4), Crc32(b, 4, data.Length + 4));
            s.Write(b);
        }

        internal static uint Crc32(byte[] b, int start, int count)
        {
            uint c = ~0u;
            for (int i = start; i < start + count; i++)
            {
                c ^= b[i];
                for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320u & (0u - (c & 1)));
            }
            return ~c;
        }

        // A blank (mid-grey) greyscale JPEG of the texture's size: every 8x8 block is the two bits "DC 0, end of block".
        public byte[] EncodeToJPG()
        {
            var j = new MemoryStream();
            j.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 });
            for (int i = 0; i < 64; i++) j.WriteByte(1);
            j.Write(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0 });
            foreach (byte table in new byte[] { 0x00, 0x10 })
            {
                j.Write(new byte[] { 0xFF, 0xC4, 0, 20, table, 1 });
                j.Write(new byte[16]);
            }
            j.Write(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 });
            int bits = (width + 7) / 8 * ((height + 7) / 8) * 2;
            j.Write(new byte[bits / 8]);
            if (bits % 8 != 0) j.WriteByte((byte)(0xFF >> (bits % 8)));
            j.Write(new byte[] { 0xFF, 0xD9 });
            return j.ToArray();
        }
    }
}
