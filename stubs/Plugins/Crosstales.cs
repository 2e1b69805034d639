// Stands in for the Crosstales "File Browser" plugin: its file-type filter and the save and open dialogs, which are
// device parts here: the save dialog returns the path written in APP_DATA/device/save_path.txt, or
// APP_DATA/<defaultName> (with the first filter's extension) without it; the open dialog returns the path written in
// APP_DATA/device/open_path.txt, or an empty string (cancelled) without it.
using System.IO;
using UnityEngine;

namespace Crosstales.FB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class FileBrowser
    {
        public static string SaveFile(string title, string directory, string defaultName, params ExtensionFilter[] extensions)
        {
            string answer = Path.Combine(Application.persistentDataPath, "device", "save_path.txt");
            if (File.Exists(answer)) return File.ReadAllText(answer).Trim();
            bool typed = Path.HasExtension(defaultName) || extensions.Length == 0 || extensions[0].Extensions.Length == 0;
            return Path.Combine(Application.persistentDataPath, typed ? defaultName : defaultName + "." + extensions[0].Extensions[0]);
        }

        public static string OpenSingleFile(string title, string directory, params ExtensionFilter[] extensions)
        {
            string answer = Path.Combine(Application.persistentDataPath, "device", "open_path.txt");
            return File.Exists(answer) ? File.ReadAllText(answer).Trim() : "";
        }
    }
}
