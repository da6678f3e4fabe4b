// Stand-in for the image coding under Unity's Texture2D.LoadImage/EncodeToPNG (UnityEngine): 8-bit PNG read and write, JPEG size read.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class PngCodec
    {
        static readonly byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        static uint[] crcTable;

        static int BE(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

        public static bool IsPng(byte[] b)
        {
            if (b == null || b.Length < 8) return false;
            for (int i = 0; i < 8; i++) if (b[i] != signature[i]) return false;
            return true;
        }

        public static bool IsJpeg(byte[] b) { return b != null && b.Length > 3 && b[0] == 0xFF && b[1] == 0xD8; }

        // Size from the first SOFn segment.
        public static bool ReadJpegSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            int i = 2;
            while (i + 9 < b.Length && b[i] == 0xFF)
            {
                int marker = b[i + 1], len = (b[i + 2] << 8) | b[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = (b[i + 5] << 8) | b[i + 6];
                    w = (b[i + 7] << 8) | b[i + 8];
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }

        // Pixels bottom row first, as Unity keeps them. Sizes other than 8 bits per sample give the size with blank pixels.
        public static bool Decode(byte[] b, out int w, out int h, out Color32[] pixels)
        {
            w = h = 0;
            pixels = null;
            if (!IsPng(b)) return false;
            int depth = 0, type = 0, interlace = 0;
            byte[] palette = null, alpha = null;
            MemoryStream idat = new MemoryStream();
            for (int i = 8; i + 8 <= b.Length;)
            {
                int len = BE(b, i);
                string kind = System.Text.Encoding.ASCII.GetString(b, i + 4, 4);
                int d = i + 8;
                if (kind == "IHDR") { w = BE(b, d); h = BE(b, d + 4); depth = b[d + 8]; type = b[d + 9]; interlace = b[d + 12]; }
                else if (kind == "PLTE") { palette = new byte[len]; Array.Copy(b, d, palette, 0, len); }
                else if (kind == "tRNS") { alpha = new byte[len]; Array.Copy(b, d, alpha, 0, len); }
                else if (kind == "IDAT") idat.Write(b, d, len);
                else if (kind == "IEND") break;
                i = d + len + 4;
            }
            pixels = new Color32[w * h];
            int channels = type == 0 || type == 3 ? 1 : type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (depth != 8 || interlace != 0 || channels == 0) return true;
            int stride = w * channels;
            byte[] raw = new byte[(stride + 1) * h];
            idat.Position = 0;
            using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int got = 0, n;
                while (got < raw.Length && (n = z.Read(raw, got, raw.Length - got)) > 0) got += n;
            }
            byte[] prev = new byte[stride], row = new byte[stride];
            for (int y = 0; y < h; y++)
            {
                int filter = raw[y * (stride + 1)];
                Array.Copy(raw, y * (stride + 1) + 1, row, 0, stride);
                for (int x = 0; x < stride; x++)
                {
                    int a = x >= channels ? row[x - channels] : 0, up = prev[x], c = x >= channels ? prev[x - channels] : 0;
                    int p = filter == 1 ? a : filter == 2 ? up : filter == 3 ? (a + up) / 2 : filter == 4 ? Paeth(a, up, c) : 0;
                    row[x] = (byte)(row[x] + p);
                }
                int o = (h - 1 - y) * w;
                for (int x = 0; x < w; x++)
                {
                    int s = x * channels;
                    switch (type)
                    {
                        case 0: pixels[o + x] = new Color32(row[s], row[s], row[s], 255); break;
                        case 2: pixels[o + x] = new Color32(row[s], row[s + 1], row[s + 2], 255); break;
                        case 3:
                            int k = row[s];
                            pixels[o + x] = new Color32(palette[k * 3], palette[k * 3 + 1], palette[k * 3 + 2], alpha != null && k < alpha.Length ? alpha[k] : (byte)255);
                            break;
                        case 4: pixels[o + x] = new Color32(row[s], row[s], row[s], row[s + 1]); break;
                        default: pixels[o + x] = new Color32(row[s], row[s + 1], row[s + 2], row[s + 3]); break;
                    }
                }
                byte[] t = prev; prev = row; row = t;
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        // 8-bit RGBA, no filtering.
        public static byte[] Encode(int w, int h, Color32[] pixels)
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[w * 4 + 1];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = pixels[y * w + x];
                        row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(signature, 0, 8);
            byte[] ihdr = new byte[13];
            Put(ihdr, 0, w); Put(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

        static void Chunk(Stream s, string kind, byte[] data)
        {
            byte[] head = new byte[8];
            Put(head, 0, data.Length);
            System.Text.Encoding.ASCII.GetBytes(kind, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            Put(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte[] b, int start, int count)
        {
            if (crcTable == null)
            {
                uint[] t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
