/*
 * Where pictogram images live and how they get into UI Images: server images in
 * persistentDataPath/Images/<size>/<name>, the user's own in
 * persistentDataPath/CustomImages/<size>/<name>, in the size folders "50", "150", "400", "700" and
 * "1000".
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using PELVIREX;

public static class ImageUtility
{
    /// <summary>Values 0..4 in this order (GridToPDF.cs casts the index).</summary>
    public enum ImageSize { _50, _150, _400, _700, _1000 }

    public static string ServerImagesPath { get { return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Images")).FullName; } }
    public static string CustomImagesPath { get { return Path.Combine(Application.persistentDataPath, "CustomImages"); } }
    /// <summary>Size folders, smallest first.</summary>
    public static string[] ImageSizesPaths = { "50", "150", "400", "700", "1000" };

    static ulong lastID;
    static Dictionary<ulong, Texture2D> loaded = new Dictionary<ulong, Texture2D>();

    public static string GetBestImagePath(string image, ImageSize size)
    {
        ImageSize found;
        return GetBestImagePath(image, size, out found);
    }

    /// <summary>The asked size if it is on disk, else the nearest smaller, else the nearest bigger; null if none.</summary>
    public static string GetBestImagePath(string image, ImageSize size, out ImageSize foundSize)
    {
        foundSize = size;
        if (string.IsNullOrEmpty(image))
            return null;
        int asked = (int)size;
        for (int step = 0; step < ImageSizesPaths.Length * 2; step++)
        {
            int i = step <= asked ? asked - step : step;
            if (i >= ImageSizesPaths.Length)
                break;
            string custom = Path.Combine(CustomImagesPath, GetLocalCustomImagePath(image, (ImageSize)i));
            string server = Path.Combine(Path.Combine(ServerImagesPath, ImageSizesPaths[i]), image);
            string path = File.Exists(custom) ? custom : File.Exists(server) ? server : null;
            if (path != null)
            {
                foundSize = (ImageSize)i;
                return path;
            }
        }
        return null;
    }

    /// <summary>The path of an own image of this size, relative to CustomImagesPath.</summary>
    public static string GetLocalCustomImagePath(string image, ImageSize size)
    {
        return Path.Combine(ImageSizesPaths[(int)size], image);
    }

    public static ulong? AddImage(GridContainer container, Pictogram pictogram, Image target, object onLoaded, ImageSize size, ImageSize firstSize)
    {
        return AddImage(pictogram, target, onLoaded, size);
    }

    /// <summary>Reads the pictogram's image file and puts it into target; returns the handle RemoveImage frees,
    /// or null when the pictogram has no image on disk. onLoaded (a VoidMethod or UnityEvent, or null) runs after.</summary>
    public static ulong? AddImage(Pictogram pictogram, Image target, object onLoaded, ImageSize size)
    {
        string path = GetBestImagePath(pictogram.GetImage(), size);
        if (path == null)
            return null;
        ulong id = ++lastID;
        IO.AddRequest(path, delegate (byte[] bytes, object o)
        {
            if (bytes == null || target == null)
                return;
            Texture2D tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            tex.LoadImage(bytes);
            loaded[id] = tex;
            target.sprite = tex.ToSprite();
            if (onLoaded is VoidMethod) ((VoidMethod)onLoaded)();
            else if (onLoaded is UnityEvent) ((UnityEvent)onLoaded).Invoke();
        });
        return id;
    }

    public static void RemoveImage(ulong? id, bool destroyTexture)
    {
        Texture2D tex;
        if (id == null || !loaded.TryGetValue(id.Value, out tex))
            return;
        loaded.Remove(id.Value);
        if (destroyTexture)
            Object.Destroy(tex);
    }

    /// <summary>Hands the bytes of the pictogram's image file to callback (null bytes when there is none).</summary>
    public static void GetTextureSeparated(Pictogram pictogram, UnityAction<byte[], object> callback, ImageSize size)
    {
        string path = GetBestImagePath(pictogram.GetImage(), size);
        if (path == null)
            callback(null, null);
        else
            IO.AddRequest(path, delegate (byte[] bytes, object o) { callback(bytes, o); });
    }
}
