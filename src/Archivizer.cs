/*
 * Packs a header and files or whole folders (their paths relative to basePath kept) into one
 * archive of ZipTool's records, written and read by ZipTool, the first holding the header as JSON,
 * and unpacks it with an optional header check. A scuffled archive has every byte XOR-ed with a
 * running key; the work runs off the main thread through Async, with progress and callbacks on the
 * main thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using PELVIREX;

public static class Archivizer
{
    /// <summary>callback(exportPath) when written, callback(null) on failure.</summary>
    public static void PackArchive(Dictionary<string, object> parameters, string basePath, string[] files, string exportPath, StringMethod progress, ObjectMethod callback, bool scuffled = false)
    {
        Dictionary<string, string> header = new Dictionary<string, string>();
        foreach (KeyValuePair<string, object> p in parameters)
            header[p.Key] = p.Value == null ? "" : p.Value.ToString();
        MemoryStream memory = new MemoryStream();
        GZipStream zip = new GZipStream(memory, CompressionMode.Compress);
        PackPart(zip, -1, Encoding.UTF8.GetBytes(new JSONObject(header).ToString()), basePath, files, memory, exportPath, scuffled, progress, callback);
    }

    static void PackPart(GZipStream zip, int i, byte[] header, string basePath, string[] files, MemoryStream memory, string exportPath, bool scuffled, StringMethod progress, ObjectMethod callback)
    {
        Async.OperationToDo(o =>
        {
            if (i < 0)
                ZipTool.WriteRecord("", header, zip);
            else
            {
                string full = Path.Combine(basePath, files[i]);
                if (Directory.Exists(full))
                    foreach (string f in Directory.GetFiles(full, "*", SearchOption.AllDirectories))
                        ZipTool.CompressFile(basePath, Path.GetRelativePath(basePath, f).Replace('\\', '/'), zip);
                else if (File.Exists(full))
                    ZipTool.CompressFile(basePath, files[i].Replace('\\', '/'), zip);
            }
            if (i + 1 == files.Length)
            {
                zip.Dispose();
                byte[] bytes = memory.ToArray();
                if (scuffled)
                    Scuffle(bytes);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(exportPath)));
                File.WriteAllBytes(exportPath, bytes);
            }
            return true;
        }, null, r =>
        {
            if (r == null)
            {
                zip.Dispose();
                callback(null);
                return;
            }
            if (i >= 0 && progress != null)
                progress(files[i]);
            if (i + 1 < files.Length)
                PackPart(zip, i + 1, null, basePath, files, memory, exportPath, scuffled, progress, callback);
            else
                callback(exportPath);
        });
    }

    /// <summary>callback(ArchiveHeader) when unpacked; callback(null) on failure or when headerCheck returns true.</summary>
    public static void UnpackArchive(string archivePath, string destinationPath, StringMethod progress, ObjectMethod callback, Func<Dictionary<string, object>, bool> headerCheck = null)
    {
        GZipStream zip = null;
        Async.OperationToDo(o =>
        {
            byte[] bytes = File.ReadAllBytes(archivePath);
            if (bytes.Length < 2 || bytes[0] != 0x1F || bytes[1] != 0x8B)
                Scuffle(bytes);
            string name;
            // Every record is read once before the header goes to headerCheck, so a damaged archive
            // is refused before the caller changes anything.
            using (GZipStream check = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
                while (ZipTool.ReadRecord(check, out name) != null) ;
            zip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress);
            byte[] content = ZipTool.ReadRecord(zip, out name);
            if (name != "")
                throw new InvalidDataException(archivePath);
            ArchiveHeader header = new ArchiveHeader();
            JSONObject json = new JSONObject(Encoding.UTF8.GetString(content));
            for (int k = 0; k < json.keys.Count; k++)
                header.parameters[json.keys[k]] = json.list[k].str;
            return header;
        }, null, r =>
        {
            ArchiveHeader header = r as ArchiveHeader;
            if (header == null || (headerCheck != null && headerCheck(header.parameters)))
            {
                if (zip != null)
                    zip.Dispose();
                callback(null);
            }
            else
                UnpackRecord(zip, Path.GetFullPath(destinationPath), header, progress, callback);
        });
    }

    static void UnpackRecord(GZipStream zip, string destination, ArchiveHeader header, StringMethod progress, ObjectMethod callback)
    {
        Async.OperationToDo(o =>
        {
            string name = "";
            ZipTool.DecompressFile(destination, zip, n => name = n);
            return name;
        }, null, r =>
        {
            string name = r as string;
            if (name != null && name != "")
            {
                if (progress != null)
                    progress(name);
                UnpackRecord(zip, destination, header, progress, callback);
                return;
            }
            zip.Dispose();
            callback(name == null ? null : header);
        });
    }

    static void Scuffle(byte[] bytes)
    {
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] ^= (byte)(0x5B + i * 29);
    }
}
