using System;

namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// A process started by the process manager, and the address it serves on.
    /// </summary>
    public class ServiceInformation
    {
        public Uri Uri { get; set; }
    }
}
