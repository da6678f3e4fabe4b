// Stand-in for Unity's Texture, Texture2D, RenderTexture, Sprite and U2D.SpriteAtlas (UnityEngine): textures keep their size and pixels (PNG decoded; other images keep their bytes and size); nothing is drawn on a GPU.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7,
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
    }

    public class Texture : Object
    {
        internal Color32[] pixels = new Color32[0];

        public int width { get; protected set; }
        public int height { get; protected set; }

        internal void SetSize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color32[w * h];
        }
    }

    public class Texture2D : Texture
    {
        static Texture2D black;
        byte[] encoded;   // the image as last loaded, while the pixels still match it

        // A blank texture (missing art loaded through Resources).
        Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height)
        {
            SetSize(width, height);
        }

        public static Texture2D blackTexture
        {
            get
            {
                if (black == null)
                {
                    black = new Texture2D(4, 4);
                    for (int i = 0; i < black.pixels.Length; i++) black.pixels[i] = new Color32(0, 0, 0, 255);
                }
                return black;
            }
        }

        // Takes a PNG (decoded) or a JPEG (size read, pixels left blank) and keeps the bytes.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            Color32[] px;
            if (PngCodec.Decode(data, out w, out h, out px))
            {
                width = w;
                height = h;
                pixels = px;
            }
            else if (PngCodec.IsJpeg(data) && PngCodec.ReadJpegSize(data, out w, out h))
            {
                SetSize(w, h);
            }
            else
            {
                return false;
            }
            encoded = (byte[])data.Clone();
            return true;
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public void Compress(bool highQuality) { }

        public bool Resize(int width, int height)
        {
            SetSize(width, height);
            encoded = null;
            return true;
        }

        // Copies from the active render texture into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null) return;
            pixels = (Color32[])pixels.Clone();
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < rt.width && sy < rt.height && dx < width && dy < height)
                        pixels[dy * width + dx] = rt.pixels[sy * rt.width + sx];
                }
            encoded = null;
        }

        public byte[] EncodeToPNG()
        {
            return encoded != null && PngCodec.IsPng(encoded) ? (byte[])encoded.Clone() : PngCodec.Encode(width, height, pixels);
        }

        // There is no JPEG writer here: an unchanged loaded image gives its own bytes, anything else a PNG (which LoadImage reads back).
        public byte[] EncodeToJPG()
        {
            return encoded != null ? (byte[])encoded.Clone() : PngCodec.Encode(width, height, pixels);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            SetSize(width, height);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null) temp.Release();
        }

        public bool Create() { return true; }
        public void Release() { }
    }

    public static class Graphics
    {
        // Copies the source into the target, scaled (nearest pixel).
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (source == null || dest == null || source.width == 0 || source.height == 0) return;
            Color32[] p = new Color32[dest.width * dest.height];
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    p[y * dest.width + x] = source.pixels[(y * source.height / dest.height) * source.width + x * source.width / dest.width];
            dest.pixels = p;
        }

        // Nothing is drawn here.
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color)
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, textureRect = rect };
        }
    }
}

namespace UnityEngine.U2D
{
    // No atlas art here: each name asked for gives one blank sprite of that name.
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name)
        {
            Sprite s;
            if (!sprites.TryGetValue(name, out s) || s == null) sprites[name] = s = new Sprite { name = name };
            return s;
        }
    }
}
