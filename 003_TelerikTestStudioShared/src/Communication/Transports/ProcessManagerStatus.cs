using System.Collections.Generic;

namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// The child processes that a process manager runs.
    /// </summary>
    public class ProcessManagerStatus
    {
        public List<ProcessInformation> Processes { get; set; }
    }
}
