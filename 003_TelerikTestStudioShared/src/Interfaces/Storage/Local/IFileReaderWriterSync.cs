/*
 * Declares the file system calls for local storage, reading and writing file text asynchronously
 * and checking, listing, joining paths and deleting synchronously.
 */
using System.Threading.Tasks;

namespace Telerik.TestStudio.Interfaces.Storage.Local
{
    /// <summary>
    /// File system access for local storage, with retries on locked files.
    /// </summary>
    public interface IFileReaderWriterSync
    {
        Task<string> ReadFileAsync(string path);
        Task<bool> WriteFileAsync(string path, string contents);
        bool FileExists(string filename);
        bool DirectoryExists(string directory);
        bool CreateDirectory(string directory);
        string[] GetDirectories(string directory);
        string[] GetFiles(string directory);
        /// <summary>
        /// Takes the parts as params, so a caller joins a folder, subfolders and a file name in one
        /// call.
        /// </summary>
        string PathCombine(params string[] parts);
        string GetFolderName(string fullPath);
        bool Delete(string path);
    }
}
