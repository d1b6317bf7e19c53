using System;
using System.Threading.Tasks;
using Telerik.TestStudio.Shared.Communication.Transports;

namespace Telerik.TestStudio.Shared.Communication.Interfaces
{
    /// <summary>
    /// Calls to the process manager of one machine: start and stop its child processes.
    /// </summary>
    public interface IProcessManagerCommunicationLayer : IBaseCommunicationLayer
    {
        Task<ServiceInformation> StartAgentAsync(Uri controller);
        Task<ServiceInformation> StartControllerAsync();
        Task<Uri> GetRemoteRunnerPathAsync();
        Task<Uri> GetProfilerPathAsync();
        Task<ProcessManagerStatus> GetStatus();
        Task<bool> KillChildProcess(int portChildProcessIsBoundTo);
    }
}
