// Stands in for the app's own Archivizer (missing from the first commit): packs a header (string values) and files
// (relative paths under basePath, folders included) into one archive, and unpacks it with an optional header check.
// Callers: Data.cs (communication-table and book packages), View_Backups.cs (backups).
using System;
using System.Collections.Generic;
using PELVIREX;

public static class Archivizer
{
    /// <summary>callback(non-null) on success, callback(null) on failure.</summary>
    public static void PackArchive(Dictionary<string, object> parameters, string basePath, string[] files, string exportPath, StringMethod progress, ObjectMethod callback, bool scuffled = false)
    {
        throw new NotImplementedException();
    }

    /// <summary>callback(ArchiveHeader) on success, callback(null) on failure or refusal by headerCheck.</summary>
    public static void UnpackArchive(string archivePath, string destinationPath, StringMethod progress, ObjectMethod callback, Func<Dictionary<string, object>, bool> headerCheck = null)
    {
        throw new NotImplementedException();
    }
}
