// Stands in for the app's own component PELVIREX.ServerManager (missing from the first commit): the app's HTTP client
// (forms, fields, textures, file sync), keeping the pending requests by category so a view can dispose them together.
// The networking bodies are filled in by a later issue.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace PELVIREX
{
    public class ServerManager : MonoBehaviour
    {
        public static ServerManager self;
        public UnityAction<float> defaultProgSMStream;

        static UnityAction<float> downloadStatus;
        static UnityAction<float> uploadStatus;
        static Dictionary<string, List<WWW>> collections = new Dictionary<string, List<WWW>>();

        void Awake()
        {
            self = this;
        }

        public static WWW SendForm(WWWForm form, string url, bool arg3 = false, UnityAction<bool, object> callback = null, string category = null, int arg6 = 0, bool arg7 = false, object arg8 = null, object arg9 = null)
        {
            throw new System.NotImplementedException();
        }

        public static WWW SendField(string fieldName, string value, string url, bool arg4 = false, UnityAction<bool, object> callback = null, string category = null)
        {
            throw new System.NotImplementedException();
        }

        public static WWW GetTextureFromServer(string url, UnityAction<bool, Texture2D> callback, object arg3 = null, string category = null)
        {
            throw new System.NotImplementedException();
        }

        public static void DisposeCollection(string category)
        {
            List<WWW> list;
            if (!collections.TryGetValue(category, out list))
                return;
            collections.Remove(category);
            foreach (WWW w in list)
                w.Dispose();
        }

        public static void FlushFiles()
        {
            throw new System.NotImplementedException();
        }

        public static void Synchronize(HashSet<string> files, BoolMethod onFinished, string serverPath, string localPath, bool arg5, UnityAction<float, int, int> progress, bool arg7, object arg8, string extension)
        {
            throw new System.NotImplementedException();
        }

        public static void Download(List<string> files, string serverPath, string localPath, BoolMethod callback)
        {
            throw new System.NotImplementedException();
        }

        public static void SetStatusMethods(UnityAction<float> arg1, UnityAction<float> arg2)
        {
            downloadStatus = arg1;
            uploadStatus = arg2;
        }
    }
}
