/*
 * Makes a pictogram's own image, under a new unique name, as a PNG fitted into every size folder
 * under ImageUtility.CustomImagesPath, from a texture or from the gallery or the camera through the
 * app's native image helpers.
 */
using System;
using System.IO;
using UnityEngine;
using PELVIREX;

public static class ImageEditor
{
    public static void SetImage(Pictogram pictogram, Texture2D texture, VoidMethod done, string path)
    {
        string name = CommonManager.GetUniqueString();
        for (int i = 0; i < ImageUtility.ImageSizesPaths.Length; i++)
        {
            string file = Path.Combine(ImageUtility.CustomImagesPath, ImageUtility.GetLocalCustomImagePath(name, (ImageUtility.ImageSize)i));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, Fit(texture, int.Parse(ImageUtility.ImageSizesPaths[i])).EncodeToPNG());
        }
        pictogram.image = name;
        if (done != null)
            done();
    }

    static Texture2D Fit(Texture2D src, int size)
    {
        float k = Math.Min(1f, (float)size / Math.Max(src.width, src.height));
        int w = Math.Max(1, (int)(src.width * k)), h = Math.Max(1, (int)(src.height * k));
        Color32[] from = src.GetPixels32(), to = new Color32[w * h];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                to[y * w + x] = from[y * src.height / h * src.width + x * src.width / w];
        Texture2D t = new Texture2D(w, h, TextureFormat.RGBA32, false);
        t.SetPixels32(to);
        t.Apply();
        return t;
    }

    static void SetImageFromTexture(Pictogram pictogram, BoolMethod done, Texture2D tex)
    {
        if (tex == null)
        {
            done(false);
            return;
        }
        SetImage(pictogram, tex, delegate ()
        {
            Data.Save();
            done(true);
        }, null);
    }

    public static void SetImageFromGallery(Pictogram pictogram, BoolMethod done)
    {
        Native.LoadImage.FromGallery(tex => SetImageFromTexture(pictogram, done, tex));
    }

    public static void SetImageFromCamera(Pictogram pictogram, BoolMethod done)
    {
        Native.LoadImage.FromCamera(tex => SetImageFromTexture(pictogram, done, tex));
    }

    /// <summary>The picture from an image file the user picks in the file browser; none picked: done(false).</summary>
    public static void SetImageFromPC(Pictogram pictogram, BoolMethod done)
    {
        string path = IO.FileBrowser.OpenSingleFile(new Crosstales.FB.ExtensionFilter[] { new Crosstales.FB.ExtensionFilter("Image Files", "png", "jpg", "jpeg") });
        Texture2D tex = null;
        if (!string.IsNullOrEmpty(path))
        {
            tex = new Texture2D(2, 2);
            tex.LoadImage(IO.BytesFromFile(path));
        }
        SetImageFromTexture(pictogram, done, tex);
    }
}
