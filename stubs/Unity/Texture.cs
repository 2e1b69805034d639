// Stand-in for Unity's textures and images: Texture, Texture2D (real pixels, rows bottom-up as in Unity),
// RenderTexture, ImageConversion (PNG/JPG through StbImageSharp / StbImageWriteSharp), Sprite, and Camera,
// which "renders" its background colour into its target texture.
using System;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width, m_Height;
        internal Color32[] m_Pixels;
        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }

        internal void Alloc(int w, int h)
        {
            m_Width = w; m_Height = h;
            m_Pixels = new Color32[w * h];
        }
    }

    public sealed class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipChain argument is ignored and no mipmaps exist; Unity builds a mip chain when it
        /// is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Alloc(width, height);
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_Pixels[y * m_Width + x];
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color;
        }
        public Color[] GetPixels()
        {
            var r = new Color[m_Pixels.Length];
            for (int i = 0; i < r.Length; i++) r[i] = m_Pixels[i];
            return r;
        }
        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < m_Pixels.Length && i < colors.Length; i++) m_Pixels[i] = colors[i];
        }
        public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
        /// <summary>
        /// Both Apply forms do nothing; in Unity they upload pixel changes to the GPU, which this
        /// stub does not have.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int width, int height) { Alloc(width, height); return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; Alloc(width, height); return true; }

        /// <summary>Copies the source rectangle of RenderTexture.active (the screen, blank, when none) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var src = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y, fx = sx + x, fy = sy + y;
                    if (tx < 0 || ty < 0 || tx >= m_Width || ty >= m_Height) continue;
                    Color32 c = new Color32(0, 0, 0, 255);
                    if (src != null && fx >= 0 && fy >= 0 && fx < src.m_Width && fy < src.m_Height) c = src.m_Pixels[fy * src.m_Width + fx];
                    m_Pixels[ty * m_Width + tx] = c;
                }
        }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { ReadPixels(source, destX, destY); }

        /// <summary>Pixels as RGBA bytes, rows top-down (image file order).</summary>
        internal byte[] TopDownBytes()
        {
            var data = new byte[m_Width * m_Height * 4];
            for (int y = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    var c = m_Pixels[(m_Height - 1 - y) * m_Width + x];
                    int i = (y * m_Width + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            return data;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        /// <summary>
        /// The depth argument is ignored, and Create and Release do nothing; Unity allocates and
        /// frees GPU memory for the texture.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { Alloc(width, height); }
        public void Release() { }
        public bool Create() { return true; }
    }

    public static class ImageConversion
    {
        /// <summary>Decodes PNG/JPG data into the texture (resized to the image), rows flipped to bottom-up.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data) { return LoadImage(tex, data, false); }
        /// <summary>
        /// markNonReadable is ignored, so the pixels stay readable; in Unity true drops the CPU
        /// copy after upload.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null) return false;
            tex.Alloc(img.Width, img.Height);
            for (int y = 0; y < img.Height; y++)
                for (int x = 0; x < img.Width; x++)
                {
                    int i = (y * img.Width + x) * 4;
                    tex.m_Pixels[(img.Height - 1 - y) * img.Width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            return true;
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(tex.TopDownBytes(), tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
        public static byte[] EncodeToJPG(this Texture2D tex) { return EncodeToJPG(tex, 75); }
        public static byte[] EncodeToJPG(this Texture2D tex, int quality)
        {
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(tex.TopDownBytes(), tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
            return ms.ToArray();
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            var s = new Sprite();
            s.texture = texture; s.rect = rect; s.pivot = pivot; s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture;
        public float orthographicSize = 5f;
        public bool orthographic;

        /// <summary>No renderer: fills targetTexture with backgroundColor.</summary>
        public void Render()
        {
            if (targetTexture == null) return;
            Color32 c = backgroundColor;
            for (int i = 0; i < targetTexture.m_Pixels.Length; i++) targetTexture.m_Pixels[i] = c;
        }
    }
}
