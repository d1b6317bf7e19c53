using System;
using Telerik.TestStudio.Shared.Communication.Enums;

namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// Transfers information about a browser
    /// </summary>
    public class BrowserInformationTransport
    {
        /// <summary>
        /// The type of the browser
        /// </summary>
        private BrowserType _type;
        
        /// <summary>
        /// The version of the browser
        /// </summary>
        private string _version;

        /// <summary>
        /// Gets or sets the type of the browser.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public BrowserType Type
        {
            // A BrowserType is returned even when never set, because the field then holds the
            // enum's zero value.
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version
        {
            // The version stays null until a value is assigned, and it is kept as free text rather
            // than parsed into a number.
            get { return _version; }
            set { _version = value; }
        }
    }
}
