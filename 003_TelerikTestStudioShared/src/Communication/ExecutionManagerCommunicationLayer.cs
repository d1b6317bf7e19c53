/*
 * Wraps an execution manager's HTTP API in typed async calls. Each method builds a relative
 * resource path, such as machine reports, jobs, job runs, plugins, licensing, the storage service
 * or processes. It then hands that path to the base class's Get, Post, Put or Delete helpers,
 * which work from the URI, serializer, HttpClient and exception mapper passed to the constructor.
 * Most methods return the deserialized result as it comes. Two add logic of their own: keeping
 * only drones in the Ready state, and reading an email capability flag out of loosely typed plugin
 * data.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Telerik.TestStudio.Interfaces.Serialization;
using Telerik.TestStudio.Shared.Communication.Interfaces;
using Telerik.TestStudio.Shared.Communication.Transports;

namespace Telerik.TestStudio.Shared.Communication
{
    public class ExecutionManagerCommunicationLayer : BaseCommunicationLayer, IExecutionManagerCommunicationLayer
    {
        public ExecutionManagerCommunicationLayer(Uri executionManagerUri, ISerializerService serializer, HttpClient httpClient, IStatusCodeToExceptionMapper exceptionMapper)
            : base(executionManagerUri, serializer, httpClient, exceptionMapper)
        {
        }

        /// <summary>
        /// Fetches the same machine-report map as GetAllDronesAsync, then drops every entry whose
        /// State is not Ready; for example, with A Ready and B in any other state, only A is
        /// returned. A null response is passed back as null.
        /// </summary>
        public async Task<IDictionary<string, DroneStatus>> GetAvailableDronesAsync()
        {
            var machineReports = await Get<IDictionary<string, DroneStatus>>("machinereport");
            // Keys are gathered first and removed afterwards because removing entries from a
            // dictionary while enumerating it invalidates the enumerator.
            var unavailableDrones = new List<string>();

            if (machineReports != null)
            {
                foreach (var machineReport in machineReports)
                {
                    if (machineReport.Value.State != DroneState.Ready)
                    {
                        unavailableDrones.Add(machineReport.Key);
                    }
                }

                foreach (var unavailableDrone in unavailableDrones)
                {
                    machineReports.Remove(unavailableDrone);
                }
            }

            return machineReports;
        }

        public async Task<DroneStatus> GetDroneAsync(string machineName)
        {
            var drone = await Get<DroneStatus>("machinereport/" + machineName);

            return drone;
        }

        public async Task<IDictionary<string, DroneStatus>> GetAllDronesAsync()
        {
            return await Get<IDictionary<string, DroneStatus>>("machinereport");
        }

        public async Task<IDictionary<Guid, TestListExecutionStatus>> GetJobRunsAsync()
        {
            var testListExecutions = await Get<IDictionary<Guid, TestListExecutionStatus>>("jobruns");

            return testListExecutions;
        }

        public async Task<IDictionary<string, ExpandoObject>> GetPluginsInfo()
        {
            var plugins = await Get<IDictionary<string, ExpandoObject>>("plugins");

            return plugins;
        }

        /// <summary>
        /// Returns false when no plugin info comes back, otherwise true if any plugin reports
        /// CanSendEmail as true.
        /// </summary>
        public async Task<bool> IsEmailSetUp()
        {
            var pluginsInfo = await GetPluginsInfo();
            if (pluginsInfo == null)
            {
                return false;
            }

            // Plugins arrive as ExpandoObject, so the dictionary cast checks that the member
            // exists before the dynamic read, which would fail at run time for a missing member.
            // Null entries are skipped, and the value must convert to bool.
            var smtpPlugin = pluginsInfo.Values.Where(plugin => plugin != null && ((IDictionary<string, object>)plugin).ContainsKey("CanSendEmail")).Any(plugin => ((dynamic)plugin).CanSendEmail);

            return smtpPlugin;
        }

        public async Task<IEnumerable<Job>> GetJobsAsync()
        {
            return await Get<IEnumerable<Job>>("jobs");
        }

        public async Task<Job> GetJob(Guid id)
        {
            return await Get<Job>("jobs/" + id);
        }

        public async Task<LicenseInfo> GetLicensingInfo()
        {
            return await Get<LicenseInfo>("licensinginfo");
        }

        public async Task<Guid?> QueueJobRun(Job testListJob)
        {
            return await Post<Guid?, Job>("jobs", testListJob);
        }

        public async Task<Guid?> UpdateJobRun(Job testListJob)
        {
            // The job's own Id forms the path, so the job addressed is the one sent in the body.
            return await Put<Guid?, Job>("jobs/" + testListJob.Id, testListJob);
        }

        public async Task<bool> ReportProcessManagerToExecutionManager(ProcessManagerReport machinereport)
        {
            // The report is stored under its machine name, the same path segment that
            // GetDroneAsync reads and ReportProcessManagerShutdown deletes.
            return await Put("machinereport/" + machinereport.MachineDetail.MachineName, machinereport);
        }

        public async Task<JobCancelResult> AbortAllJobsAsync()
        {
            // Deletes the whole jobs collection, while AbortJobAsync targets a single job by id.
            return await Delete<JobCancelResult>("jobs");
        }

        public async Task<JobCancelResult> AbortJobAsync(Guid id)
        {
            return await Delete<JobCancelResult>("jobs/" + id);
        }

        public async Task<Uri> GetStorageServiceUriAsync()
        {
            return await Get<Uri>("storageservice/");
        }

        public async Task<bool> ReportProcessManagerShutdown(string machineName)
        {
            return await Delete<bool>("machinereport/" + machineName);
        }

        public async Task<IEnumerable<ProcessInformation>> GetProcessesForMachineAsync(string machineName)
        {
            return await Get<IEnumerable<ProcessInformation>>("processes/" + machineName);
        }
    }
}
