/*
 * Wraps System.IO file and directory calls behind IFileReaderWriterSync for local storage. The
 * async read and write retry on IOException with a pause between attempts, so a file briefly
 * locked by another process can still be reached. They report final failure as an empty string or
 * false instead of throwing. Writes and stream saves create the parent directory first, and
 * Delete, GetTempDirectory and GetFileInfo log any exception to an attached debugger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Telerik.TestStudio.Interfaces.Storage.Local;

namespace Telerik.TestStudio.Shared.Storage.Local
{
    public class FileReaderWriterSync : IFileReaderWriterSync
    {
        #region Fields
        /// <summary>
        /// Base for the retry count: shifted left by two it gives 40 attempts, which with the 250
        /// ms pause means about 10 seconds before a read or write gives up.
        /// </summary>
        private readonly int _maxRetryTime = 10;
        #endregion
        #region Constructor

        public FileReaderWriterSync()
        {
        }

        #endregion

        public async Task<string> ReadFileAsync(string path)
        {
            var tries = _maxRetryTime << 2;
            for (int i = 0; i < tries; i++)
            {
                try
                {
                    // FileShare.Read admits other readers but makes a concurrent writer fail,
                    // which lands in the retry loop.
                    using (var fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    using (var reader = new StreamReader(fileStream))
                    {
                        return await reader.ReadToEndAsync();
                    }
                }
                catch (IOException e)
                {
                    // Only the first failure is logged, so 40 failures leave one stack trace.
                    // Exceptions other than IOException, such as denied access, are not caught and
                    // leave the loop at once.
                    if (i == 0)
                        Debugger.Log(1, "Telerik.TestStudio.Shared.FileReaderWriterSync", e.StackTrace);
                }
                await TaskEx.Delay(250);
            }
            // After every attempt fails the result is an empty string, the same as reading an
            // empty file.
            return string.Empty;
        }

        public async Task<bool> WriteFileAsync(string path, string contents)
        {
            var tries = _maxRetryTime << 2;
            for (int i = 0; i < tries; i++)
            {
                try
                {
                    var directory = GetDirectoryName(path);
                    if (!DirectoryExists(directory))
                    {
                        CreateDirectory(directory);
                    }

                    // FileMode.Create truncates an existing file, and FileShare.None keeps others
                    // out until the write ends; Encoding.UTF8 makes StreamWriter write a byte
                    // order mark first.
                    using (var fileStream = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None))
                    using (var writer = new StreamWriter(fileStream, Encoding.UTF8))
                    {
                        await writer.WriteAsync(contents);
                    }
                    return true;
                }
                catch (IOException e)
                {
                    if (i == 0)
                        Debugger.Log(1, "Telerik.TestStudio.Shared.FileReaderWriterSync", e.StackTrace);
                }
                await TaskEx.Delay(250);
            }
            return false;
        }

        public bool FileExists(string filename)
        {
            return File.Exists(filename);
        }

        public bool DirectoryExists(string directory)
        {
            return Directory.Exists(directory);
        }

        public bool CreateDirectory(string directory)
        {
            var ddir = Directory.CreateDirectory(directory);
            return ddir != null;
        }

        public string[] GetDirectories(string directory)
        {
            var di = new DirectoryInfo(directory);
            // Returns full paths of immediate subdirectories, skipping reparse points such as
            // junctions and symbolic links so a walk cannot follow a link elsewhere; a missing
            // directory, or one that is itself a reparse point, gives an empty array.
            return di.Exists && (di.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint ? di.GetDirectories().Where(di1 => (di1.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint).Select(di1 => di1.FullName).ToArray() : new string[] { };
        }

        public string[] GetFiles(string directory)
        {
            // Directory.GetFiles throws for a missing directory, unlike GetDirectories, which
            // returns an empty array.
            return Directory.GetFiles(directory);
        }

        public string[] GetFiles(string directory, string filter)
        {
            return Directory.GetFiles(directory, filter);
        }

        public string PathCombine(params string[] parts)
        {
            return Path.Combine(parts);
        }

        public string GetFileNameWithoutExtension(string fullFilePath)
        {
            return Path.GetFileNameWithoutExtension(fullFilePath);
        }

        public string GetFolderName(string fullPath)
        {
            // Gives the last path segment, e.g. C:\data\tests gives tests, whether or not the
            // directory exists.
            var di = new DirectoryInfo(fullPath);
            return di != null ? di.Name : string.Empty;
        }

        public bool Delete(string path)
        {
            try
            {
                var fi = new FileInfo(path);
                // A missing path still yields a FileInfo, whose attributes then have every bit set,
                // Directory among them: Directory.Delete throws and false is returned.
                if ((fi.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    // The recursive flag removes the directory with all its files and
                    // subdirectories.
                    Directory.Delete(path, true);
                }
                else
                {
                    File.Delete(path);
                }
                return true;
            }
            catch (Exception e)
            {
                Debugger.Log(1, "Telerik.TestStudio.Shared.FileReaderWriterSync", e.StackTrace);
            }
            return false;
        }

        public string GetFullPath(string path)
        {
            return Path.GetFullPath(path);
        }

        public string GetTempPath()
        {
            var tempPath = Path.GetTempPath();
            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }
            return tempPath;
        }

        public string GetTempFileName()
        {
            return Path.GetTempFileName();
        }

        public string GetRandomFileName()
        {
            return Path.GetRandomFileName();
        }

        public string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public string GetTempDirectory()
        {
            var tries = 10;
            try
            {
                for (int i = 0; i < tries; i++)
                {
                    // Each attempt uses a fresh GUID name under the temp path; if all 10 names
                    // exist, or anything throws, the result is null.
                    var gen = Path.Combine(GetTempPath(), Guid.NewGuid().ToString());
                    if (!Directory.Exists(gen))
                    {
                        Directory.CreateDirectory(gen);
                        return gen;
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.Log(1, "Telerik.TestStudio.Shared.FileReaderWriterSync", e.StackTrace);
            }
            return null;
        }

        public FileStream OpenRead(string path)
        {
            // FileShare.ReadWrite lets others keep reading and writing the file meanwhile; the
            // caller must dispose the returned stream.
            return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        public Task<Stream> SaveFileToStreamAsync(string filename)
        {
            if (FileExists(filename))
            {
                // The whole file is copied into memory in 16 KB blocks and rewound so the caller
                // reads from the start; the returned task is already complete.
                var ms = new MemoryStream();
                using (var fstream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    fstream.CopyTo(ms, 16384);
                    ms.Seek(0, SeekOrigin.Begin);
                    return TaskEx.FromResult<Stream>(ms);
                }
            }
            // A missing file gives a task holding null.
            return TaskEx.FromResult<Stream>(null);
        }

        public async Task<bool> SaveStreamToFileAsync(string filename, Stream stream)
        {
            var directory = GetDirectoryName(filename);
            if (!DirectoryExists(directory))
            {
                CreateDirectory(directory);
            }
            using (var outstream = File.Open(filename, FileMode.Create))
            {
                // Rewinding copies the whole source whatever its position, so the stream must
                // support seeking. There is no retry, so an IOException reaches the caller.
                stream.Seek(0, SeekOrigin.Begin);
                await stream.CopyToAsync(outstream, 16384);
            }
            return true;
        }

        /// <summary>
        /// Retrieves file metadata for the given file.
        /// </summary>
        /// <param name="path">Path to the file</param>
        /// <returns>Returns the file metadata</returns>
        public IFileMetadata GetFileInfo(string path)
        {
            try
            {
                return new FileMetadata(new FileInfo(path));
            }
            catch (Exception e)
            {
                // Any error, such as an invalid path, is logged and a FileMetadata over null is
                // returned instead.
                Debugger.Log(1, "Telerik.TestStudio.Shared.FileReaderWriterSync", e.StackTrace);
            }
            return new FileMetadata(null);
        }
    }
}
