// Stands in for the Crosstales "File Browser" plugin: only its file-type filter (the app's own
// PELVIREX.IO.FileBrowser takes an array of them).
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
}
