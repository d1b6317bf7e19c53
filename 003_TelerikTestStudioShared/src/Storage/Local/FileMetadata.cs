/*
 * Wraps a FileInfo passed at construction to expose the file's last write time in UTC through
 * IFileMetadata.
 */
using System;
using Telerik.TestStudio.Interfaces.Storage.Local;

namespace Telerik.TestStudio.Shared.Storage.Local
{
    public class FileMetadata : IFileMetadata
    {
        private readonly System.IO.FileInfo _fileInfo;

        public DateTime? LastWriteTimeUtc
        {
            get
            {
                // The constructor accepts null, and then this returns null instead of throwing.
                if (_fileInfo != null)
                {
                    return _fileInfo.LastWriteTimeUtc;
                }

                return null;
            }
        }

        public FileMetadata(System.IO.FileInfo fileInfo)
        {
            this._fileInfo = fileInfo;
        }
    }
}
