/*
 * The app's HTTP client for forms, fields, textures, file downloads and the image sync; callbacks
 * get success and the response text or error on the main thread. Pending requests are kept by
 * category so that a view can dispose of them together.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace PELVIREX
{
    /// <summary>
    /// Wraps WWW requests for forms, fields, textures and files. Request files each WWW under its
    /// category, if any, and starts Wait on a single host object made on first use; Wait polls each
    /// frame, drops the request from its category and hands it to an answer callback that turns it
    /// into success plus text, texture or a written file. DisposeCollection disposes a category's
    /// requests and marks them so their Wait ends without answering. Synchronize and Download go
    /// through Fetch, and files Synchronize stages wait in staged until FlushFiles moves them.
    /// </summary>
    public class ServerManager : MonoBehaviour
    {
        public static ServerManager self;
        public UnityAction<float> defaultProgSMStream;

        /// <summary>
        /// Set by SetStatusMethods; a request calls its one with 0 when it starts and with 1 after
        /// its answer.
        /// </summary>
        static UnityAction<float> uploadStatus;
        static UnityAction<float> downloadStatus;
        /// <summary>
        /// Category to requests still pending; a finished request leaves its list, but the key
        /// stays with an empty list.
        /// </summary>
        static Dictionary<string, List<WWW>> collections = new Dictionary<string, List<WWW>>();
        /// <summary>
        /// Requests disposed by DisposeCollection that their Wait has not yet seen; Wait removes
        /// each when it ends.
        /// </summary>
        static HashSet<WWW> disposed = new HashSet<WWW>();
        /// <summary>
        /// Staging path to final path, filled by Synchronize when commitNow is false.
        /// </summary>
        static Dictionary<string, string> staged = new Dictionary<string, string>();

        void Awake()
        {
            self = this;
        }

        static ServerManager Host()
        {
            // AddComponent runs Awake, which sets self, so the returned value is set.
            if (self == null)
                new GameObject("ServerManager").AddComponent<ServerManager>();
            return self;
        }

        public static WWW SendForm(WWWForm form, string url, bool arg3 = false, UnityAction<bool, object> callback = null, string category = null, int arg6 = 0, bool arg7 = false, object arg8 = null, object arg9 = null)
        {
            return Request(new WWW(url, form), category, uploadStatus, delegate (WWW w)
            {
                // On success the callback gets true and the response text, otherwise false and the
                // error string.
                if (callback != null)
                    callback(w.error == null, w.error == null ? w.text : w.error);
            });
        }

        public static WWW SendField(string fieldName, string value, string url, bool arg4 = false, UnityAction<bool, object> callback = null, string category = null)
        {
            WWWForm form = new WWWForm();
            form.AddField(fieldName, value);
            return SendForm(form, url, arg4, callback, category);
        }

        public static WWW GetTextureFromServer(string url, UnityAction<bool, Texture2D> callback, object arg3 = null, string category = null)
        {
            return Request(new WWW(url), category, downloadStatus, delegate (WWW w)
            {
                if (callback != null)
                    callback(w.error == null, w.error == null ? w.texture : null);
            });
        }

        public static void DisposeCollection(string category)
        {
            List<WWW> list;
            // An unknown category does nothing. Disposed requests never answer nor report status
            // 1.
            if (!collections.TryGetValue(category, out list))
                return;
            collections.Remove(category);
            foreach (WWW w in list)
            {
                w.Dispose();
                disposed.Add(w);
            }
        }

        /// <summary>Moves the files that Synchronize staged into their places.</summary>
        public static void FlushFiles()
        {
            foreach (KeyValuePair<string, string> f in staged)
                if (File.Exists(f.Key))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(f.Value));
                    // Deleting first lets File.Move succeed when the target already exists;
                    // entries whose staged file is absent are skipped, and all entries are
                    // cleared.
                    File.Delete(f.Value);
                    File.Move(f.Key, f.Value);
                }
            staged.Clear();
        }

        /// <summary>Downloads each of files (paths relative to localPath) that is not there yet from
        /// serverPath + file + extension, into place (commitNow) or staged for FlushFiles; reports
        /// progress(fraction, done, all) when showProgress, then onFinished(every download succeeded).</summary>
        public static void Synchronize(HashSet<string> files, BoolMethod onFinished, string serverPath, string localPath, bool showProgress, UnityAction<float, int, int> progress, bool commitNow, object arg8, string extension)
        {
            List<string> missing = new List<string>();
            foreach (string f in files)
                if (!File.Exists(Path.Combine(localPath, f)))
                    missing.Add(f);
            if (missing.Count == 0)
            {
                if (onFinished != null)
                    onFinished(true);
                return;
            }
            string stage = Path.Combine(Application.persistentDataPath, "Synchronize");
            // With commitNow the files go straight to localPath, else under the Synchronize folder
            // in persistent data; progress is passed on only when showProgress is set.
            Fetch(missing, serverPath, extension, commitNow ? localPath : stage, showProgress ? progress : null, delegate (bool ok)
            {
                if (!commitNow)
                    foreach (string f in missing)
                        staged[Path.Combine(stage, f)] = Path.Combine(localPath, f);
                if (onFinished != null)
                    onFinished(ok);
            });
        }

        public static void Download(List<string> files, string serverPath, string localPath, BoolMethod callback)
        {
            Fetch(files, serverPath, "", localPath, null, callback);
        }

        public static void SetStatusMethods(UnityAction<float> upload, UnityAction<float> download)
        {
            uploadStatus = upload;
            downloadStatus = download;
        }

        static void Fetch(List<string> files, string serverPath, string extension, string localPath, UnityAction<float, int, int> progress, BoolMethod done)
        {
            // All requests start at once; finished and ok are shared by their callbacks, and done
            // runs once, after the last, with ok false if any failed. An empty list starts nothing
            // and never calls done; Synchronize returns before that case.
            int finished = 0;
            bool ok = true;
            foreach (string f in files)
            {
                string file = f;
                // The URL uses forward slashes plus the extension, e.g. "a\b" with ".png" asks for
                // serverPath + "a/b.png"; with no category these requests cannot be disposed.
                Request(new WWW(serverPath + file.Replace('\\', '/') + extension), null, downloadStatus, delegate (WWW w)
                {
                    if (w.error == null)
                    {
                        // The local path keeps the file name as given.
                        string path = Path.Combine(localPath, file);
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.WriteAllBytes(path, w.bytes);
                    }
                    else
                        ok = false;
                    finished++;
                    if (progress != null)
                        progress((float)finished / files.Count, finished, files.Count);
                    if (finished == files.Count && done != null)
                        done(ok);
                });
            }
        }

        static WWW Request(WWW www, string category, UnityAction<float> status, UnityAction<WWW> answer)
        {
            if (category != null)
            {
                if (!collections.ContainsKey(category))
                    collections[category] = new List<WWW>();
                collections[category].Add(www);
            }
            Host().StartCoroutine(Wait(www, category, status, answer));
            return www;
        }

        static IEnumerator Wait(WWW www, string category, UnityAction<float> status, UnityAction<WWW> answer)
        {
            if (status != null)
                status(0f);
            // Remove returns true only for a disposed request, which ends the loop without an
            // answer; otherwise isDone is checked once a frame.
            while (!disposed.Remove(www))
            {
                if (www.isDone)
                {
                    if (category != null && collections.ContainsKey(category))
                        collections[category].Remove(www);
                    answer(www);
                    if (status != null)
                        status(1f);
                    yield break;
                }
                yield return null;
            }
        }
    }
}
