/*
 * The app's file helpers: SaveToFile writes an object's runtime type name and its XML and
 * LoadFromFile reads it back as that type, AddRequest reads a file on a worker thread and calls
 * back on the main thread, and FileBrowser asks the file browser plugin's save and open dialogs
 * for a path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;

namespace PELVIREX
{
    public static class IO
    {
        public static string ReadFromFile(string path)
        {
            if (!File.Exists(path))
                return "";
            return File.ReadAllText(path);
        }

        public static void SaveToFile(string path, string text)
        {
            File.WriteAllText(path, text);
        }

        public static void SaveToFile(string path, byte[] bytes)
        {
            File.WriteAllBytes(path, bytes);
        }

        public static void SaveToFile(string path, object obj)
        {
            Type type = obj.GetType();
            StringWriter xml = new StringWriter();
            new XmlSerializer(type).Serialize(xml, obj);
            File.WriteAllText(path, type.AssemblyQualifiedName + "\n" + xml);
        }

        public static object LoadFromFile(string path)
        {
            string text = File.ReadAllText(path);
            int nl = text.IndexOf('\n');
            Type type = Type.GetType(text.Substring(0, nl));
            return new XmlSerializer(type).Deserialize(new StringReader(text.Substring(nl + 1)));
        }

        public static byte[] BytesFromFile(string path)
        {
            return File.ReadAllBytes(path);
        }

        // The name after the last separator of either kind (packages may carry Windows paths).
        public static string GetFileName(string path)
        {
            return path.Substring(path.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
        }

        public static void Remove(List<string> paths)
        {
            foreach (string path in paths)
            {
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
                else if (File.Exists(path))
                    File.Delete(path);
            }
        }

        public static void AddRequest(string path, UnityAction<byte[], object> callback, object state = null, bool arg4 = true)
        {
            Async.OperationToDo(o => File.ReadAllBytes(path), null, o =>
            {
                if (o != null)
                    callback((byte[])o, state);
            });
        }

        public static class FileBrowser
        {
            public static string SaveSingleFile(Crosstales.FB.ExtensionFilter[] extensions, string defaultName)
            {
                return Crosstales.FB.FileBrowser.SaveFile("", "", defaultName, extensions);
            }

            /// <summary>The path of the file picked in the plugin's open dialog; empty when cancelled.</summary>
            public static string OpenSingleFile(Crosstales.FB.ExtensionFilter[] extensions)
            {
                return Crosstales.FB.FileBrowser.OpenSingleFile("", "", extensions);
            }
        }
    }
}
