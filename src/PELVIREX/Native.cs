/*
 * Wraps Android services for the app: checking and requesting runtime permissions, saving a
 * texture to the gallery, loading images from the camera or gallery into textures, and sharing a
 * texture as a JPEG through the system chooser. The nested classes do not depend on each other,
 * and each image operation reports back through a callback supplied by the caller rather than a
 * return value. SaveImage and the instance camera path subscribe to AndroidCamera events and
 * unsubscribe inside their handlers, so each instance handles a single result. Share does all of
 * its work in its constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Assertions;
using System.Linq;
using UnityEngine.UI;

namespace PELVIREX
{
    public class Native
    {
        public class Permissions
        {
            /// <summary>
            /// Reports the permissions that were missing when checked. Any exception is logged and
            /// swallowed, so in that case the callback may never run.
            /// </summary>
            public static void Grant(UnityAction<List<AN_Permission>> Callback)
            {
                try {
                    TryToResolve((nongranted) =>
                    {
                        Callback.Invoke(nongranted);
                    });
                }
                catch (Exception e)
                {
                    Debug.Log("EXCEPTION:" + e.ToString());
                }
            }

            /// <summary>
            /// The callback receives the list gathered before the request call and is invoked right
            /// after that call. The user's answer is not awaited here, so callers can re-test the
            /// list later with CheckPermissions.
            /// </summary>
            static void TryToResolve(Action<List<AN_Permission>> callback)
            {
                try
                {
                    List<AN_Permission> permissions = new List<AN_Permission>()
                {
                    AN_Permission.CAMERA,
                    AN_Permission.READ_EXTERNAL_STORAGE,
                    AN_Permission.WRITE_EXTERNAL_STORAGE,
                    AN_Permission.MANAGE_EXTERNAL_STORAGE,
                    AN_Permission.RECORD_AUDIO,
                    AN_Permission.RECORD_VIDEO,
                    AN_Permission.PROCESS_OUTGOING_CALLS,
                    AN_Permission.READ_PHONE_NUMBERS,
                    AN_Permission.READ_CALL_LOG,
                    AN_Permission.READ_PHONE_STATE,
                    AN_Permission.INTERNET,
                    AN_Permission.FOREGROUND_SERVICE
                };
                List<AN_Permission> nongranted = new List<AN_Permission>();
                foreach (AN_Permission per in permissions)
                {
                    if (!PermissionsManager.IsPermissionGranted(per))
                    {
                        nongranted.Add(per);
                    }
                }
                // A request is made only when at least one permission is missing. If all are
                // granted, the callback gets an empty list.
                if (nongranted.Count > 0)
                {
                    PermissionsManager.Instance.RequestPermissions(nongranted.ToArray());
                }
                callback.Invoke(nongranted);
                }
                catch (Exception e)
                {
                    Debug.Log("EXCEPTION:" + e.ToString());
                }
            }

            /// <summary>
            /// Returns true only if every listed permission is now granted. An empty list returns
            /// true.
            /// </summary>
            public static bool CheckPermissions(List<AN_Permission> nonGrantedPermissions)
            {
                foreach (AN_Permission per in nonGrantedPermissions)
                {
                    if (!PermissionsManager.IsPermissionGranted(per))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public class SaveImage
        {
            UnityAction<bool> Callback;

            public static void Texture(Texture2D texture, string filename = null, UnityAction<bool> Callback = null)
            {
                new SaveImage() { Callback = Callback }.SaveTextureToGallery(texture, filename);
            }

            public void SaveTextureToGallery(Texture2D texture, string filename = null) {
                // The handler is attached before the save starts so that the result event cannot
                // be missed.
                AndroidCamera.Instance.OnImageSaved += OnImageSaved;
                AndroidCamera.Instance.SaveImageToGallery(texture, filename);
            }

             void OnImageSaved (GallerySaveResult result) {
                // The handler detaches itself, so one SaveImage instance reports a single save
                // result.
                AndroidCamera.Instance.OnImageSaved -= OnImageSaved;
                Callback?.Invoke(result.IsSucceeded);
            }
        }
        public class LoadImage
        {
            UnityAction<Texture2D> Callback;

            public static void FromCamera(UnityAction<Texture2D> Callback = null)
            {
                // The -1 is passed as the size limit argument of TakePicture.
                NativeCamera.TakePicture((string path) =>
                {

                    Debug.Log("PICTURE FROM CAMERA");
                    Debug.Log(path);
                        // A cancelled capture or a path to a missing file gives the callback null
                        // instead of a texture.
                        if (!string.IsNullOrEmpty(path) && File.Exists(path))
                        {
                            byte[] bytes = IO.BytesFromFile(path);
                            Debug.Log(bytes.Length);
                            // The 2x2 size is only a starting size: LoadImage resizes the texture
                            // to the decoded image's dimensions.
                            Texture2D texture = new Texture2D(2, 2);
                            texture.LoadImage(bytes);
                            texture.Apply();
                            Callback?.Invoke(texture);
                        }
                        else 
                        {
                            Callback?.Invoke(null);
                        }
                },-1);
            }
            /// <summary>
            /// Stores the callback for OnImagePicked and caps loaded images at 1024 in the plugin
            /// settings before the camera opens. The setting is global, so it also affects later
            /// picks.
            /// </summary>
            public void GetImageFromCamera (UnityAction<Texture2D> Callback = null)
            {
                this.Callback = Callback;
                AndroidCamera.Instance.OnImagePicked += OnImagePicked;
                AndroidNativeSettings.Instance.CameraCaptureMode = AN_CameraCaptureType.Image;
                AndroidNativeSettings.Instance.MaxImageLoadSize = 1024;
                AndroidCamera.Instance.GetImageFromCamera();
            }

            public static void MultiFromGallery(UnityAction<bool, string[]> Callback = null)
            {
                NativeGallery.GetImagesFromGallery(new NativeGallery.MediaPickMultipleCallback(
                    (string[] paths) =>
                    {
                        // A null result means nothing was picked. The callback then gets false and
                        // an empty array, never null.
                        if (paths == null)
                        {
                            Callback?.Invoke(false, new string[0]);
                            return;
                        }
                        Callback?.Invoke(true, paths);
                    }),"","image/*",-1);
            }

            public static void FromGallery(UnityAction<Texture2D> Callback = null)
            {
                NativeGallery.GetImageFromGallery(new NativeGallery.MediaPickCallback((string path) =>
                {
                    // A missing file, including a cancelled pick, yields null. The texture is
                    // RGB24 without mipmaps, so any alpha channel in the image is dropped.
                    if (!File.Exists(path))
                    {
                        Callback?.Invoke(null);
                        return;
                    }
                    byte[] bytes = IO.BytesFromFile(path);
                    Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
                    texture.LoadImage(bytes);
                    texture.Apply();
                    Callback?.Invoke(texture);
                }),"","image/*",-1);
            }

            void OnImagePicked(AndroidImagePickResult result) {
                if (result.IsSucceeded) {
                        Debug.Log("IMG W: " + result.Image.width);
                    Callback.Invoke(result.Image);

                }
                else {
                // On failure the user sees a localized information dialog, and the caller still
                // gets a null texture.
                PELVIREX.UI.Dialogs.Information.Create(MyExtensions.LangGet("information"), MyExtensions.LangGet("pickImgFailed"), null, PELVIREX.UI.Dialogs.Information.InfoType.Info);
                Callback.Invoke(null);
                }
                // Unsubscribing after the callback ends this instance's interest in further pick
                // events.
                AndroidCamera.Instance.OnImagePicked -= OnImagePicked;
            }

        }

        public class Share
        {
            public string subject;
            public string url;
            /// <summary>
            /// Field initializers run before the constructor body, so each share writes to, and
            /// overwrites, this same file in persistent data.
            /// </summary>
            public string ScreenshotName = "screenshot.png";

            public Share(Texture2D texture, string message, string caption, UnityAction callback)
            {

                string filePath = Path.Combine(Application.persistentDataPath, ScreenshotName);

                // The file is JPEG-encoded even though it is named .png, and the intent type below
                // is image/jpg.
                IO.SaveToFile(filePath, texture.EncodeToJPG());
                
        
                AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

               
                // This authority must match a FileProvider declared in the app's Android manifest,
                // or getUriForFile throws.
                string fileProvider = "com.pelvirex.cyrorix.fileprovider";

                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
                // Without the read-URI grant, the receiving app could not open the content URI.
                int FLAG_GRANT_READ_URI_PERMISSION = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");
                intentObject.Call<AndroidJavaObject>("addFlags", FLAG_GRANT_READ_URI_PERMISSION);

                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", filePath);
                AndroidJavaClass fileProviderClass = new AndroidJavaClass("android.support.v4.content.FileProvider");
                AndroidJavaObject uri = fileProviderClass.CallStatic<AndroidJavaObject>("getUriForFile", currentActivity, fileProvider, fileObject);

                intentObject.Call<AndroidJavaObject>("setType", "image/jpg");
                // The image travels as EXTRA_STREAM and the message as EXTRA_TEXT. The caption
                // becomes the chooser's title.
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uri);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

                AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject intentChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, caption);
                activity.Call("startActivity", intentChooser);

                // The callback runs as soon as the chooser has been started, not when the share
                // completes.
                callback?.Invoke();
            }

            /// <summary>
            /// A Share is constructed only for its side effects, and the instance is discarded.
            /// </summary>
            public static void Image (Texture2D texture, string message, string caption, UnityAction callback = null)
            {
                new Share(texture, message, caption, callback);
            }
        }
    }
}
