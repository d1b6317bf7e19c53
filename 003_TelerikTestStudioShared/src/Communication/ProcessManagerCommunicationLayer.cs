using System;
using Telerik.TestStudio.Interfaces.Serialization;
using Telerik.TestStudio.Shared.Communication.Interfaces;
using System.Threading.Tasks;
using System.Net.Http;
using Telerik.TestStudio.Shared.Communication.Transports;

namespace Telerik.TestStudio.Shared.Communication
{
    /// <summary>
    /// Defines wrapper between any components and ProcessManager HTTP server.
    /// </summary>
    public class ProcessManagerCommunicationLayer : BaseCommunicationLayer, IProcessManagerCommunicationLayer
    {
        #region Private constant strings
        /// <summary>
        /// The controller path.
        /// </summary>
        private const string ControllerPath = "process/controller";

        /// <summary>
        /// The agent path.
        /// </summary>
        private const string AgentPath = "process/agent";

        /// <summary>
        /// The executor path.
        /// </summary>
        private const string ExecutorPath = "process/executor";

        /// <summary>
        /// The profiler path.
        /// </summary>
        private const string ProfilerPath = "process/profiler";

        /// <summary>
        /// The status path.
        /// </summary>
        private const string StatusPath = "status";

        /// <summary>
        /// The kill path.
        /// </summary>
        private const string KillPath = "process/";
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref = "ProcessManagerCommunicationLayer" /> class.
        /// </summary>
        /// <param name = "processManagerUri">The process manager URI.</param>
        /// <param name="serializer">The serializer.</param>
        /// <param name="httpClient">The HTTP client.</param>
        /// <param name="exceptionMapper">A <see cref="IStatusCodeToExceptionMapper" /> instance used to map exceptions </param>
        public ProcessManagerCommunicationLayer(Uri processManagerUri, ISerializerService serializer, HttpClient httpClient, IStatusCodeToExceptionMapper exceptionMapper) :
            base(processManagerUri, serializer, httpClient, exceptionMapper) { }
        
        /// <summary>
        /// Starts the process asynchronously.
        /// </summary>
        /// <param name="typeOfProcess">The type of process.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Service information for the remote service</returns>
        private async Task<ServiceInformation> StartProcessAsync(string typeOfProcess, string parameters = "")
        {
            // The parameters string is posted as the request body. It defaults to empty rather
            // than null, so the controller start still sends a body.
            return await Post<ServiceInformation, string>(typeOfProcess, parameters);
        }

        /// <summary>
        /// Starts the agent asynchronously.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <returns>Service information for the started process manger.</returns>
        public async Task<ServiceInformation> StartAgentAsync(Uri controller)
        {
            // The controller URI travels as its string form, so the agent knows which controller
            // to report to. A null controller throws here, before any request is made.
            return await StartProcessAsync(AgentPath, controller.ToString());
        }       

        /// <summary>
        /// Starts the controller asynchronously.
        /// </summary>
        /// <returns>Service information about about the started controller.</returns>
        public async Task<ServiceInformation> StartControllerAsync()
        {
            // No parameters are sent, so the default empty string is posted to the controller
            // path.
            return await StartProcessAsync(ControllerPath);
        }

        /// <summary>
        /// Gets the remote runner path asynchronously.
        /// </summary>
        /// <returns>URI of the remote runner.</returns>
        public async Task<Uri> GetRemoteRunnerPathAsync()
        {
            // The executor path resolves to the remote runner's address, so the returned URI comes
            // from the executor endpoint, not from a runner-named route.
            return await Get<Uri>(ExecutorPath);
        }

        /// <summary>
        /// Gets the profiler path asynchronously.
        /// </summary>
        /// <returns>URI of theprofiler.</returns>
        public async Task<Uri> GetProfilerPathAsync()
        {
            // Whether an address comes back depends on the process manager's response; the reply
            // body is read as a Uri.
            return await Get<Uri>(ProfilerPath);
        }
        
        /// <summary>
        /// Gets the status of the process manager asynchronously.
        /// </summary>
        /// <returns>Status of the process manager.</returns>
        public async Task<ProcessManagerStatus> GetStatus()
        {
            // The status path sits at the root of the service, not under the "process/" prefix
            // that the other routes share.
            return await Get<ProcessManagerStatus>(StatusPath);
        }

        /// <summary>
        /// Kills the child process asynchronous.
        /// </summary>
        /// <param name="portChildProcessIsBoundTo">The port child process is bound to.</param>
        /// <returns>Flag indicating whether the child process was killed successfully or not.</returns>
        public async Task<bool> KillChildProcess(int portChildProcessIsBoundTo)
        {
            // The port number is appended straight to "process/", so port 8080 gives
            // "process/8080". The port names which child process to stop.
            return await Delete<bool>(KillPath + portChildProcessIsBoundTo);
        }
    }
}
