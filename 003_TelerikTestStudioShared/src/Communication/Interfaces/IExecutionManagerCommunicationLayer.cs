/*
 * Declares the asynchronous calls a client makes to the execution manager, on top of the base
 * layer's calls such as Ping and GetVersion that the example uses. Drones are keyed by machine
 * name, job runs by job id, and plugin details come back as loosely typed ExpandoObject values.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using Telerik.TestStudio.Shared.Communication.Transports;

namespace Telerik.TestStudio.Shared.Communication.Interfaces
{
    /// <summary>
    /// Calls to the execution manager: drones, jobs, plugins, licensing and storage.
    /// </summary>
    public interface IExecutionManagerCommunicationLayer : IBaseCommunicationLayer
    {
        Task<IDictionary<string, DroneStatus>> GetAvailableDronesAsync();
        Task<DroneStatus> GetDroneAsync(string machineName);
        Task<IDictionary<string, DroneStatus>> GetAllDronesAsync();
        Task<IDictionary<Guid, TestListExecutionStatus>> GetJobRunsAsync();
        Task<IDictionary<string, ExpandoObject>> GetPluginsInfo();
        Task<bool> IsEmailSetUp();
        Task<IEnumerable<Job>> GetJobsAsync();
        Task<Job> GetJob(Guid id);
        Task<LicenseInfo> GetLicensingInfo();
        /// <summary>
        /// Gives the queued job's id as a nullable Guid. The example prints it and then lists the
        /// jobs with GetJobsAsync.
        /// </summary>
        Task<Guid?> QueueJobRun(Job testListJob);
        Task<Guid?> UpdateJobRun(Job testListJob);
        Task<bool> ReportProcessManagerToExecutionManager(ProcessManagerReport machinereport);
        Task<JobCancelResult> AbortAllJobsAsync();
        Task<JobCancelResult> AbortJobAsync(Guid id);
        /// <summary>
        /// The example resolves its ICloudStorageSession with the Uri this returns, so storage is
        /// found through the execution manager.
        /// </summary>
        Task<Uri> GetStorageServiceUriAsync();
        Task<bool> ReportProcessManagerShutdown(string machineName);
        Task<IEnumerable<ProcessInformation>> GetProcessesForMachineAsync(string machineName);
    }
}
