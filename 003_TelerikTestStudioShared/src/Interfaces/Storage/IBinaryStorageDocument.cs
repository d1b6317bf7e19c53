using System.IO;

namespace Telerik.TestStudio.Interfaces.Storage
{
    /// <summary>
    /// A file attached to a storage document.
    /// </summary>
    public interface IBinaryStorageDocument
    {
        string ContentType { get; set; }

        string Filename { get; set; }

        Stream StreamData { get; set; }
    }
}
