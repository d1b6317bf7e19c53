namespace Telerik.TestStudio.Shared.Communication
{
    /// <summary>
    /// Provides names for the most used Media types
    /// </summary>
    public static class MediaTypes
    {
        /// <summary>
        /// Value for application/json
        /// </summary>
        public static string ApplicationJson
        {
            // Each property returns its literal, so these values cannot be reassigned at run time
            // the way a public static field could.
            get { return "application/json"; }
        }

        /// <summary>
        /// Value for application/xml
        /// </summary>
        public static string ApplicationXml
        {
            get { return "application/xml"; }
        }

        /// <summary>
        /// Value for text/json
        /// </summary>
        public static string TextJson
        {
            get { return "text/json"; }
        }

        /// <summary>
        /// Value for text/xml
        /// </summary>
        public static string TextXml
        {
            get { return "text/xml"; }
        }

        /// <summary>
        /// Value for application/octet-stream
        /// </summary>
        public static string ApplicationOctet
        {
            // Generic binary body type, for payloads that are neither JSON nor XML.
            get { return "application/octet-stream"; }
        }

        /// <summary>
        /// Value for application/x-www-form-urlencoded
        /// </summary>
        public static string ApplicationUrlEncoded
        {
            // Matches the Content-Type of HTML form posts, where the body is key=value pairs
            // joined with ampersands.
            get { return "application/x-www-form-urlencoded"; }
        }
    }
}
