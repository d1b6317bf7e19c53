using System;

namespace Telerik.TestStudio.Interfaces.Storage.Local
{
    /// <summary>
    /// What is known of a stored file.
    /// </summary>
    public interface IFileMetadata
    {
        DateTime? LastWriteTimeUtc { get; }
    }
}
