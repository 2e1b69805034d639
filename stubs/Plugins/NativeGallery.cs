// Stands in for yasirkula's NativeGallery and NativeCamera plugins as device stand-ins: the "gallery" picks
// APP_DATA/device/gallery.png (several: every image in APP_DATA/device/gallery/, else gallery.png) and the
// "camera" takes APP_DATA/device/camera.png; a missing file answers null, as when the user cancels.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class NativeGallery
{
    public delegate void MediaPickCallback(string path);
    public delegate void MediaPickMultipleCallback(string[] paths);

    internal static string DevicePath(string name)
    {
        return Path.Combine(Application.persistentDataPath, "device", name);
    }

    /// <summary>
    /// The callback runs before this method returns, and nothing is returned; the plugin's pick
    /// returns a permission result and calls back only after the user chooses.
    /// </summary>
    public static void GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*", int maxSize = -1)
    {
        string path = DevicePath("gallery.png");
        if (!File.Exists(path)) path = null;
        Debug.Log("NativeGallery: picked " + (path ?? "nothing"));
        callback(path);
    }

    public static void GetImagesFromGallery(MediaPickMultipleCallback callback, string title = "", string mime = "image/*", int maxSize = -1)
    {
        string dir = DevicePath("gallery");
        string[] paths = null;
        if (Directory.Exists(dir))
            paths = Directory.GetFiles(dir).Where(p => new[] { ".png", ".jpg", ".jpeg" }.Contains(Path.GetExtension(p).ToLowerInvariant())).OrderBy(p => p, StringComparer.Ordinal).ToArray();
        if ((paths == null || paths.Length == 0) && File.Exists(DevicePath("gallery.png"))) paths = new[] { DevicePath("gallery.png") };
        if (paths != null && paths.Length == 0) paths = null;
        Debug.Log("NativeGallery: picked " + (paths == null ? "nothing" : string.Join(", ", paths)));
        callback(paths);
    }
}

public static class NativeCamera
{
    public delegate void CameraCallback(string path);

    public static void TakePicture(CameraCallback callback, int maxSize = -1)
    {
        string path = NativeGallery.DevicePath("camera.png");
        if (!File.Exists(path)) path = null;
        Debug.Log("NativeCamera: picture " + (path ?? "cancelled"));
        callback(path);
    }
}
