// Stands in for Stan's Assets "Android Native" plugin (SA.Common.*, AN_*, PermissionsManager, AndroidCamera,
// AndroidNativeSettings, AndroidNativeUtility) as a device stand-in on this machine:
// - permissions: the "device" grants what is requested, except the names (e.g. CAMERA) listed one a line
//   in APP_DATA/device/denied_permissions.txt;
// - the camera returns APP_DATA/device/camera.png; the gallery receives PNGs under APP_DATA/gallery/;
// - opening a settings page prints the intent.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _Instance;

        public static T Instance
        {
            get
            {
                if (_Instance == null) _Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return _Instance;
            }
        }
    }
}

namespace SA.Common.Models
{
    public class Result
    {
        protected bool _IsSucceeded;

        public Result(bool succeeded) { _IsSucceeded = succeeded; }

        public bool IsSucceeded { get { return _IsSucceeded; } }
    }
}

public enum AN_Permission
{
    CAMERA,
    READ_EXTERNAL_STORAGE,
    WRITE_EXTERNAL_STORAGE,
    MANAGE_EXTERNAL_STORAGE,
    RECORD_AUDIO,
    RECORD_VIDEO,
    PROCESS_OUTGOING_CALLS,
    READ_PHONE_NUMBERS,
    READ_CALL_LOG,
    READ_PHONE_STATE,
    INTERNET,
    FOREGROUND_SERVICE
}

public enum AN_CameraCaptureType { Thumbnail, Image }

public class PermissionsManager : SA.Common.Pattern.Singleton<PermissionsManager>
{
    static HashSet<AN_Permission> granted = new HashSet<AN_Permission>();

    /// <summary>
    /// Reads only what RequestPermissions granted earlier in this process, so a permission never
    /// requested, INTERNET included, reads false; on Android, install-time permissions such as
    /// INTERNET are granted without any request.
    /// </summary>
    public static bool IsPermissionGranted(AN_Permission permission)
    {
        return granted.Contains(permission);
    }

    /// <summary>
    /// Answers at once and shows no prompt: each permission not named in the denied file is granted
    /// immediately, unlike Android, where the user answers a system dialog later.
    /// </summary>
    public void RequestPermissions(params AN_Permission[] permissions)
    {
        string deniedFile = Path.Combine(Application.persistentDataPath, "device", "denied_permissions.txt");
        HashSet<string> denied = new HashSet<string>();
        if (File.Exists(deniedFile))
            foreach (string line in File.ReadAllLines(deniedFile)) denied.Add(line.Trim());
        foreach (AN_Permission p in permissions)
        {
            bool ok = !denied.Contains(p.ToString());
            if (ok) granted.Add(p);
            Debug.Log("Android: permission " + p + (ok ? " granted" : " denied"));
        }
    }
}

public class GallerySaveResult : SA.Common.Models.Result
{
    public GallerySaveResult(bool succeeded) : base(succeeded) { }
}

public class AndroidImagePickResult : SA.Common.Models.Result
{
    Texture2D _Image;

    public AndroidImagePickResult(Texture2D image) : base(image != null) { _Image = image; }

    public Texture2D Image { get { return _Image; } }
}

public class AndroidCamera : SA.Common.Pattern.Singleton<AndroidCamera>
{
    public Action<GallerySaveResult> OnImageSaved = delegate { };
    public Action<AndroidImagePickResult> OnImagePicked = delegate { };

    /// <summary>Writes the image as APP_DATA/gallery/&lt;name&gt;.png ("Screenshot" when no name is given).</summary>
    public void SaveImageToGallery(Texture2D image, string name)
    {
        string dir = Path.Combine(Application.persistentDataPath, "gallery");
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, (string.IsNullOrEmpty(name) ? "Screenshot" : name) + ".png");
        File.WriteAllBytes(path, image.EncodeToPNG());
        Debug.Log("Android: image saved to gallery " + path);
        OnImageSaved(new GallerySaveResult(true));
    }

    /// <summary>The "camera" takes APP_DATA/device/camera.png; without it the pick fails.</summary>
    public void GetImageFromCamera()
    {
        string path = Path.Combine(Application.persistentDataPath, "device", "camera.png");
        Texture2D image = null;
        if (File.Exists(path))
        {
            image = new Texture2D(2, 2);
            image.LoadImage(File.ReadAllBytes(path));
        }
        Debug.Log("Android: camera " + (image != null ? path : "cancelled"));
        OnImagePicked(new AndroidImagePickResult(image));
    }
}

public class AndroidNativeSettings
{
    static AndroidNativeSettings _Instance;

    public AN_CameraCaptureType CameraCaptureMode = AN_CameraCaptureType.Thumbnail;
    public int MaxImageLoadSize = 512;

    public static AndroidNativeSettings Instance
    {
        get
        {
            if (_Instance == null) _Instance = new AndroidNativeSettings();
            return _Instance;
        }
    }
}

public class AndroidNativeUtility
{
    /// <summary>
    /// Only logs the intent, and no settings screen opens, unlike Android, where the intent starts
    /// one.
    /// </summary>
    public static void OpenSettingsPage(string action)
    {
        Debug.Log("Android: startActivity(new Intent(\"" + action + "\"))");
    }
}
