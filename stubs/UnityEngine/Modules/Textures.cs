// Stand-in for Unity's Texture, Texture2D, RenderTexture and Cubemap: sizes and a plain pixel array; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and the mipmap flag are ignored; pixels are always kept as Color32.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        Color32[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != width * height) m_Pixels = new Color32[width * height];
                return m_Pixels;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color;
        }
        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
        /// <summary>
        /// Does nothing here; Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        // No screen is rendered: the read area becomes black pixels.
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }

        // Places the textures side by side in this texture; returns their UV rects.
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            int w = 0, h = 0;
            foreach (var t in textures) { w += t.width + padding; h = Math.Max(h, t.height); }
            // Only sizes change here, unlike Unity's packer: no source pixels are copied in.
            // Widths over maximumAtlasSize are clipped, not scaled, so later rects can reach past
            // 1. For example, widths 64 and 64 with padding 2 and a maximum of 100 give a width of
            // 100 and rects starting at 0 and 0.66.
            width = Math.Max(1, Math.Min(w, maximumAtlasSize)); height = Math.Max(1, Math.Min(h, maximumAtlasSize));
            var rects = new Rect[textures.Length];
            int x = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                rects[i] = new Rect((float)x / width, 0f, (float)textures[i].width / width, (float)textures[i].height / height);
                x += textures[i].width + padding;
            }
            return rects;
        }

        // Reads the image size from PNG or JPEG bytes; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BigEndian(data, 16); height = BigEndian(data, 20); m_Pixels = null;
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8]; m_Pixels = null;
                        return true;
                    }
                    i += 2 + ((data[i + 2] << 8) | data[i + 3]);
                }
            }
            return false;
        }

        static int BigEndian(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];

        // A real RGBA PNG of the pixel array.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++) { var c = Pixels[y * width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            Put(ihdr, 0, width); Put(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // The stand-in has no JPEG encoder: the image is returned PNG-encoded.
        public byte[] EncodeToJPG() => EncodeToPNG();

        static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Put(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4];
            Put(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
    }

    public class Cubemap : Texture { }
}
