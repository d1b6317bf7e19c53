using System.Net;

namespace Telerik.TestStudio.Shared.Communication
{
    /// <summary>
    /// Helpers for reading status codes of the storage service.
    /// </summary>
    public static class HttpStatusCodeExtensions
    {
        /// <summary>
        /// True for 207 Multi-Status, the answer to a bulk post that reports each item on its own.
        /// </summary>
        public static bool IsBulkPost(this HttpStatusCode statusCode)
        {
            return statusCode == HttpStatusCode.MultiStatus;
        }
    }
}
