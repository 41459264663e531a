// Stand-in for UnityEngine.Texture2D: pixels in memory (blank placeholders) and PNG encoding.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        int m_Width;
        int m_Height;
        Color[] m_Pixels;

        /// <summary>
        /// The mipmap argument is ignored: only one level of pixels is kept, whereas Unity builds a
        /// mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Allocate(width, height);
            this.format = format;
        }

        public TextureFormat format { get; private set; }

        public override int width
        {
            get { return m_Width; }
        }

        public override int height
        {
            get { return m_Height; }
        }

        void Allocate(int w, int h)
        {
            m_Width = Math.Max(0, w);
            m_Height = Math.Max(0, h);
            m_Pixels = new Color[m_Width * m_Height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
            {
                m_Pixels[y * m_Width + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])m_Pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    block[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
                }
            }
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_Pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            m_Pixels = (Color[])colors.Clone();
        }

        // Nothing is drawn here, so the screen reads as opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // Only the size of source is used and its x and y are ignored, while Unity reads from
            // that position in the active render target.
            int w = (int)source.width;
            int h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    SetPixel(destX + i, destY + j, Color.black);
                }
            }
        }

        /// <summary>
        /// Empty: Unity uploads the changed pixels to the GPU here, but this stub keeps pixels only
        /// in memory, so SetPixel and SetPixels take effect at once.
        /// </summary>
        public void Apply()
        {
        }

        // PNG, 8-bit RGBA, rows top first (the texture's row 0 is the bottom).
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[m_Height * (1 + m_Width * 4)];
            int k = 0;
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw[k++] = 0;
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    raw[k++] = c.r;
                    raw[k++] = c.g;
                    raw[k++] = c.b;
                    raw[k++] = c.a;
                }
            }
            byte[] packed;
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true))
                {
                    z.Write(raw, 0, raw.Length);
                }
                packed = ms.ToArray();
            }
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] ihdr = new byte[13];
                PutInt(ihdr, 0, m_Width);
                PutInt(ihdr, 4, m_Height);
                ihdr[8] = 8;
                ihdr[9] = 6;
                WriteChunk(png, "IHDR", ihdr);
                WriteChunk(png, "IDAT", packed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            PutInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            crc = Crc(crc, head, 4, 4);
            crc = Crc(crc, data, 0, data.Length);
            byte[] tail = new byte[4];
            PutInt(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte[] data, int start, int count)
        {
            for (int i = start; i < start + count; i++)
            {
                crc ^= data[i];
                for (int b = 0; b < 8; b++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            return crc;
        }

        static void PutInt(byte[] buf, int at, int v)
        {
            buf[at] = (byte)(v >> 24);
            buf[at + 1] = (byte)(v >> 16);
            buf[at + 2] = (byte)(v >> 8);
            buf[at + 3] = (byte)v;
        }
    }
}
