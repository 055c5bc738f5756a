// Stand-in only: a small PNG writer/reader for Texture2D (RGBA 8-bit, zlib via
// System.IO.Compression). Rows are stored top first in the file and bottom first in the texture.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Encode turns bottom-first Color32 pixels into a PNG made of one IHDR, one IDAT and one IEND
    /// chunk, writes every row with filter type 0, and adds a CRC over each chunk's type and data.
    /// Decode accepts only 8-bit, non-interlaced grayscale, RGB, palette, grayscale-alpha or RGBA
    /// images. It joins all IDAT chunks before inflating them, then undoes each row's filter using
    /// the previous decoded row. On malformed input it returns null.
    /// </summary>
    internal static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] s_CrcTable;

        internal static byte[] Encode(int width, int height, Color32[] pixels)
        {
            byte[] raw = new byte[height * (width * 4 + 1)];
            int k = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[k++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw[k++] = c.r; raw[k++] = c.g; raw[k++] = c.b; raw[k++] = c.a;
                }
            }
            byte[] compressed;
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(Signature, 0, Signature.Length);
                byte[] ihdr = new byte[13];
                WriteBE(ihdr, 0, (uint)width);
                WriteBE(ihdr, 4, (uint)height);
                ihdr[8] = 8;   // bit depth
                ihdr[9] = 6;   // RGBA
                WriteChunk(png, "IHDR", ihdr);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        internal static Color32[] Decode(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 33) return null;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return null;
            int pos = 8;
            int bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null;
            byte[] trns = null;
            MemoryStream idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = (int)ReadBE(data, pos);
                string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (start + len > data.Length) return null;
                if (type == "IHDR")
                {
                    width = (int)ReadBE(data, start);
                    height = (int)ReadBE(data, start + 4);
                    bitDepth = data[start + 8];
                    colorType = data[start + 9];
                    interlace = data[start + 12];
                }
                else if (type == "PLTE") { palette = new byte[len]; Array.Copy(data, start, palette, 0, len); }
                else if (type == "tRNS") { trns = new byte[len]; Array.Copy(data, start, trns, 0, len); }
                else if (type == "IDAT") idat.Write(data, start, len);
                else if (type == "IEND") break;
                pos = start + len + 4;
            }
            if (width <= 0 || height <= 0 || bitDepth != 8 || interlace != 0) return null;
            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return null;
            }
            byte[] raw;
            try
            {
                idat.Position = 0;
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                using (MemoryStream outMs = new MemoryStream())
                {
                    z.CopyTo(outMs);
                    raw = outMs.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
            int stride = width * channels;
            if (raw.Length < height * (stride + 1)) return null;
            byte[] prev = new byte[stride];
            byte[] cur = new byte[stride];
            Color32[] pixels = new Color32[width * height];
            for (int row = 0; row < height; row++)
            {
                int off = row * (stride + 1);
                int filter = raw[off];
                for (int i = 0; i < stride; i++)
                {
                    int x = raw[off + 1 + i];
                    int a = i >= channels ? cur[i - channels] : 0;
                    int b = prev[i];
                    int c = i >= channels ? prev[i - channels] : 0;
                    switch (filter)
                    {
                        case 1: x += a; break;
                        case 2: x += b; break;
                        case 3: x += (a + b) / 2; break;
                        case 4: x += Paeth(a, b, c); break;
                    }
                    cur[i] = (byte)x;
                }
                int y = height - 1 - row;
                for (int px = 0; px < width; px++)
                {
                    int s = px * channels;
                    Color32 col;
                    switch (colorType)
                    {
                        case 0: col = new Color32(cur[s], cur[s], cur[s], 255); break;
                        case 2: col = new Color32(cur[s], cur[s + 1], cur[s + 2], 255); break;
                        case 3:
                            int idx = cur[s];
                            byte alpha = trns != null && idx < trns.Length ? trns[idx] : (byte)255;
                            col = palette != null && idx * 3 + 2 < palette.Length
                                ? new Color32(palette[idx * 3], palette[idx * 3 + 1], palette[idx * 3 + 2], alpha)
                                : new Color32(0, 0, 0, alpha);
                            break;
                        case 4: col = new Color32(cur[s], cur[s], cur[s], cur[s + 1]); break;
                        default: col = new Color32(cur[s], cur[s + 1], cur[s + 2], cur[s + 3]); break;
                    }
                    pixels[y * width + px] = col;
                }
                byte[] t = prev; prev = cur; cur = t;
            }
            return pixels;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc) return a;
            return pb <= pc ? b : c;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            WriteBE(len, 0, (uint)data.Length);
            s.Write(len, 0, 4);
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            s.Write(typeBytes, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = Crc(typeBytes, 0xFFFFFFFFu);
            crc = Crc(data, crc) ^ 0xFFFFFFFFu;
            byte[] crcBytes = new byte[4];
            WriteBE(crcBytes, 0, crc);
            s.Write(crcBytes, 0, 4);
        }

        static uint Crc(byte[] data, uint crc)
        {
            if (s_CrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            foreach (byte b in data) crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        static void WriteBE(byte[] buf, int off, uint v)
        {
            buf[off] = (byte)(v >> 24); buf[off + 1] = (byte)(v >> 16); buf[off + 2] = (byte)(v >> 8); buf[off + 3] = (byte)v;
        }

        static uint ReadBE(byte[] buf, int off)
        {
            return ((uint)buf[off] << 24) | ((uint)buf[off + 1] << 16) | ((uint)buf[off + 2] << 8) | buf[off + 3];
        }
    }
}
