using System.Collections.Generic;

namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// What a process manager reports of its machine to the execution manager.
    /// </summary>
    public class ProcessManagerReport
    {
        public MachineDetail MachineDetail { get; set; }

        public DroneState State { get; set; }

        public List<ProcessInformation> Processes { get; set; }
    }
}
