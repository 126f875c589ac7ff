// Stand-in for the Unity engine's API: Texture2D (holds its size, pixels and loaded image bytes; nothing is drawn).
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Object
    {
        private Color32[] pixels;
        private byte[] imageBytes;

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The format and mipmap arguments are ignored in this stub and every texture keeps one
        /// 32-bit colour per pixel, whereas Unity stores the pixels in the requested format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }


        // Keeps the bytes and takes the image size from a PNG or JPEG header; the pixels are not decoded.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (data == null || !(ReadPngSize(data, out w, out h) || ReadJpegSize(data, out w, out h))) return false;
            width = w;
            height = h;
            pixels = new Color32[w * h];
            imageBytes = data;
            return true;
        }

        // Nothing is drawn, so the screen reads as opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            imageBytes = null;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height)
                        pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
        }

        /// <summary>
        /// Unity uploads the changed pixels to the GPU here; this stub has nothing to upload, so it
        /// does nothing.
        /// </summary>
        public void Apply() { }

        // A loaded PNG comes back as it was given; otherwise the kept pixels are encoded (8-bit RGBA).
        public byte[] EncodeToPNG()
        {
            int w, h;
            if (imageBytes != null && ReadPngSize(imageBytes, out w, out h)) return imageBytes;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    zlib.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        zlib.WriteByte(c.r); zlib.WriteByte(c.g); zlib.WriteByte(c.b); zlib.WriteByte(c.a);
                    }
                }
            }
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static bool ReadPngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 24 || d[0] != 137 || d[1] != 80 || d[2] != 78 || d[3] != 71) return false;
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return true;
        }

        private static bool ReadJpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length && d[i] == 0xFF)
            {
                byte marker = d[i + 1];
                int length = (d[i + 2] << 8) | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return true;
                }
                i += 2 + length;
            }
            return false;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            png.Write(head, 0, 8);
            png.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            WriteBigEndian(tail, 0, (int)~crc);
            png.Write(tail, 0, 4);
        }
    }
}
