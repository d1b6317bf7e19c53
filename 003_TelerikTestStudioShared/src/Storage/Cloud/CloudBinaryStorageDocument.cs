/*
 * Plain data holder for a binary document from cloud storage: its content type, file name and
 * content stream.
 */
using System.IO;
using Telerik.TestStudio.Interfaces.Storage;

namespace Telerik.TestStudio.Shared.Storage.Cloud
{
    public class CloudBinaryStorageDocument : IBinaryStorageDocument
    {
        public string ContentType { get; set; }

        public string Filename { get; set; }

        public Stream StreamData { get; set; }
    }
}
