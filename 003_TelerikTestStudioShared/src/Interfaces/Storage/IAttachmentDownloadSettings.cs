namespace Telerik.TestStudio.Interfaces.Storage
{
    /// <summary>
    /// How the attachments of a downloaded document are handled.
    /// </summary>
    public interface IAttachmentDownloadSettings
    {
        bool ShouldGetAttachments { get; set; }
        bool ShouldDeserializeAttachments { get; set; }
        bool ShouldCloseAttachmentStreams { get; set; }
    }
}
