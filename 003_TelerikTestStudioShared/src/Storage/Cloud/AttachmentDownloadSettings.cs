/*
 * Holds three flags for attachment downloads: whether to fetch attachments, deserialize them and
 * close their streams. The constructor sets all three together, and each stays writable afterwards
 * through its property.
 */
using Telerik.TestStudio.Interfaces.Storage;

namespace Telerik.TestStudio.Shared.Storage.Cloud
{
    public class AttachmentDownloadSettings : IAttachmentDownloadSettings
    {
        public bool ShouldGetAttachments { get; set; }
        public bool ShouldDeserializeAttachments { get; set; }
        public bool ShouldCloseAttachmentStreams { get; set; }

        public AttachmentDownloadSettings(bool getAttachments, bool deserializeAttachments, bool closeAttachmentStreams)
        {
            ShouldGetAttachments = getAttachments;
            ShouldDeserializeAttachments = deserializeAttachments;
            ShouldCloseAttachmentStreams = closeAttachmentStreams;
        }
    }
}
