// Stand-in for the Unity engine's Texture2D: keeps its pixels (Color32, bottom row first as in
// Unity); ReadPixels copies from RenderTexture.active (blank black screen when none); EncodeToPNG
// writes a real PNG and LoadImage reads one (8-bit, non-interlaced), resizing the texture.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        internal Color32[] m_Pixels;
        TextureFormat m_Format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            m_Format = format;
            Allocate(width, height);
        }

        void Allocate(int w, int h)
        {
            m_Width = Math.Max(0, w);
            m_Height = Math.Max(0, h);
            m_Pixels = new Color32[m_Width * m_Height];
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color32(205, 205, 205, 255);
        }

        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return Color.clear;
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_Pixels[y * m_Width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels() { return GetPixels(0, 0, m_Width, m_Height); }

        public Color[] GetPixels(int miplevel) { return GetPixels(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] result = new Color[Math.Max(0, blockWidth * blockHeight)];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        /// <summary>Writes a block; parts outside the texture are left out.</summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                {
                    int k = j * blockWidth + i;
                    if (k < colors.Length) SetPixel(x + i, y + j, colors[k]);
                }
        }

        /// <summary>Copies a screen rectangle from RenderTexture.active (black when none) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i;
                    int sy = (int)source.y + j;
                    Color32 c = new Color32(0, 0, 0, 255);
                    if ((object)rt != null && sx >= 0 && sy >= 0 && sx < rt.m_Width && sy < rt.m_Height)
                        c = rt.m_Pixels[sy * rt.m_Width + sx];
                    int dx = destX + i;
                    int dy = destY + j;
                    if (dx >= 0 && dy >= 0 && dx < m_Width && dy < m_Height) m_Pixels[dy * m_Width + dx] = c;
                }
        }

        public void Apply() { }

        public byte[] EncodeToPNG() { return Png.Encode(m_Width, m_Height, m_Pixels); }

        /// <summary>Reads a PNG into the texture (size and pixels); false when the data is not a PNG it can read.</summary>
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w, h;
            Color32[] pixels = Png.Decode(data, out w, out h);
            if (pixels == null) return false;
            m_Width = w;
            m_Height = h;
            m_Pixels = pixels;
            return true;
        }

        internal override Object CloneObject()
        {
            Texture2D t = (Texture2D)base.CloneObject();
            t.m_Pixels = (Color32[])m_Pixels.Clone();
            return t;
        }
    }
}
