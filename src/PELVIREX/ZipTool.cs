/*
 * Packs chosen files and folders into one GZip stream using its own record layout: for each file,
 * a 4-byte name length, the name as 2-byte chars, a 4-byte content length, then the content. Zip
 * passes the work to Compress, which queues it through Async.OperationToDo; there every exception
 * is caught and the lambda returns false, otherwise true. progress receives each stored name after
 * its record is written. DecompressFile reads one record in the same layout and writes the file
 * under a target directory.
 */
using System;
using System.IO;
using UnityEngine;
using System.IO.Compression;
using System.Text;

namespace PELVIREX
{
    public class ZipTool : MonoBehaviour
    {
        /// <summary>
        /// Exceptions thrown while queuing the work are logged and passed to fun as text. Failures
        /// during the background work are caught inside Compress instead.
        /// </summary>
        public static void Zip(string exportZipPath, string filePartsPath, string[] fileParts, ObjectMethod fun = null, StringMethod progressFun = null)
        {
            try
            {
                Compress(filePartsPath, fileParts, exportZipPath, progressFun, fun);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                if (fun != null)
                    fun(e.ToString());
            }
        }

        public static void Unzip(string zipfilePath, string exportLocation, ObjectMethod fun = null, StringMethod progressFun = null)
        {
            Async.OperationToDo(o =>
            {
                try
                {
                    using (FileStream inputFile = new FileStream(zipfilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    using (GZipStream zipStream = new GZipStream(inputFile, CompressionMode.Decompress))
                    {
                        while (DecompressFile(exportLocation, zipStream, progressFun)) ;
                    }
                    return true;
                }
                catch (Exception) { return false; }
            }, null, fun);
        }

        /// <summary>
        /// Reads exactly one record, so it is meant to be called in a loop until it returns null.
        /// Numbers are read with BitConverter, so their byte order is the machine's, matching
        /// CompressFile on the same kind of machine.
        /// </summary>
        public static byte[] ReadRecord(GZipStream zipStream, out string fileName)
        {
            fileName = null;
            byte[] bytes = new byte[sizeof(Int32)];

            // A short read of the first length marks the end of the stream.
            if (!Fill(zipStream, bytes))
                return null;

            int FileNameLength = BitConverter.ToInt32(bytes, 0);

            bytes = new byte[sizeof(Char)];
            StringBuilder nameBuilder = new StringBuilder();
            for (int i = 0; i < FileNameLength; i++)
            {
                // Each char takes two bytes, so a 5-char name consumes 10 bytes.
                if (!Fill(zipStream, bytes))
                    throw new EndOfStreamException();
                char Letter = BitConverter.ToChar(bytes, 0);
                nameBuilder.Append(Letter);
            }
            fileName = nameBuilder.ToString();

            bytes = new byte[sizeof(Int32)];
            if (!Fill(zipStream, bytes))
                throw new EndOfStreamException();
            int FileLength = BitConverter.ToInt32(bytes, 0);

            // The whole file content is held in memory, gathered as it is read, so a stored length
            // larger than the stream holds allocates no more than the stream gives, and is refused.
            MemoryStream content = new MemoryStream();
            bytes = new byte[81920];
            for (int r = 0, n; r < FileLength && (n = zipStream.Read(bytes, 0, Math.Min(bytes.Length, FileLength - r))) > 0; r += n)
                content.Write(bytes, 0, n);
            if (content.Length < FileLength)
                throw new EndOfStreamException();
            return content.ToArray();
        }

        // A read may return fewer bytes than asked, so it is repeated until bytes is full or the stream ends.
        static bool Fill(Stream stream, byte[] bytes)
        {
            int r = 0, n;
            while (r < bytes.Length && (n = stream.Read(bytes, r, bytes.Length - r)) > 0)
                r += n;
            return r == bytes.Length;
        }

        /// <summary>Reads one record and writes it under sourceDirectory; false at the end of the stream.</summary>
        public static bool DecompressFile(string sourceDirectory, GZipStream zipStream, StringMethod progress)
        {
            string fileName;
            byte[] bytes = ReadRecord(zipStream, out fileName);
            if (bytes == null)
                return false;
            if (progress != null)
                progress(fileName);

            // A stored name may include subfolders, which are created before the file is written;
            // a name that leads outside sourceDirectory is refused.
            string outpath = Path.GetFullPath(Path.Combine(sourceDirectory, fileName));
            if (!outpath.StartsWith(Path.GetFullPath(sourceDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar))
                throw new InvalidDataException(fileName);
            string dir = Path.GetDirectoryName(outpath);
            if(!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            using (FileStream file = new FileStream(outpath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                file.Write(bytes, 0, bytes.Length);
            }
            return true;
        }

        /// <summary>
        /// Each entry of fileParts is resolved against filePartsDirectory. A file is stored under
        /// that relative name, a directory is expanded, and an entry that is neither is skipped.
        /// </summary>
        public static void Compress(string filePartsDirectory, string[] fileParts, string sOutFile, StringMethod progress, ObjectMethod callback)
        {
            Async.OperationToDo(o =>
            {
                try
                {
                    // FileMode.Create overwrites an existing archive at sOutFile.
                    using (FileStream outputFile = new FileStream(sOutFile, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        // The GZip stream is disposed before the file stream, so its final
                        // compressed block reaches the file before the file closes.
                        using (GZipStream zipStream = new GZipStream(outputFile, CompressionMode.Compress))
                        {
                            foreach (string filepart in fileParts)
                            {
                                string realPath = Path.Combine(filePartsDirectory, filepart);
                                if (File.Exists(realPath))
                                {
                                    CompressFile(filePartsDirectory, filepart, zipStream);
                                    if (progress != null)
                                        progress(filepart);
                                }
                                else if (Directory.Exists(realPath))
                                {
                                    // Files from a directory are stored by bare name, so the
                                    // folder name is not part of their record.
                                    CompressDirectory(realPath, zipStream, progress);
                                }
                            }
                        }
                    }
                    return true;
                }
                catch (Exception) { return false; }
            }, null, callback);
        }

        static void CompressDirectory(string directory, GZipStream zipStream, StringMethod progress)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(directory);
            // Each file is stored with its name alone, so extraction places it directly under the
            // target directory.
            foreach (FileSystemInfo entry in directoryInfo.GetFileSystemInfos())
            {
                if (File.Exists(entry.FullName))
                {
                    CompressFile(directory, entry.Name, zipStream);
                    if (progress != null)
                        progress(entry.Name);

                }
                else if (Directory.Exists(entry.FullName))
                {
                    CompressDirectory(entry.FullName, zipStream, progress);
                }
            }
        }

        /// <summary>
        /// Writes one record. For "a.txt" with n bytes of content, that is 4 + 10 + 4 + n bytes
        /// before compression.
        /// </summary>
        public static void CompressFile(string sourceDirectory, string fileName, GZipStream zipStream)
        {
            WriteRecord(fileName, File.ReadAllBytes(Path.Combine(sourceDirectory, fileName)), zipStream);
        }

        public static void WriteRecord(string fileName, byte[] bytes, GZipStream zipStream)
        {
            //Write file name
            char[] filenameChars = fileName.ToCharArray();
            zipStream.Write(BitConverter.GetBytes(filenameChars.Length), 0, sizeof(Int32));
            foreach (char chr in filenameChars)
                zipStream.Write(BitConverter.GetBytes(chr), 0, sizeof(Char));

            //Write file length and content
            zipStream.Write(BitConverter.GetBytes(bytes.Length), 0, sizeof(Int32));
            zipStream.Write(bytes, 0, bytes.Length);
        }
    }
}
