/*
 * Resolves the execution manager, process manager and profiler communication layers from an
 * Autofac container built with SharedModule. Each layer is driven against its own server on a free
 * local port. Layer starts a server, keeps it for Dispose and resolves the layer with the server's
 * base URI as its Uri parameter, so each layer talks only to that server. Tests can still change a
 * server's state directly, as the email test does with Plugins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Telerik.TestStudio.Interfaces.Serialization;
using Telerik.TestStudio.Shared;
using Telerik.TestStudio.Shared.Communication.Exceptions;
using Telerik.TestStudio.Shared.Communication.Interfaces;
using Telerik.TestStudio.Shared.Communication.Transports;
using TestStudioServices;
using Xunit;

namespace Tests.Shared
{
    /// <summary>
    /// The communication layers, resolved through SharedModule, against the service stand-ins.
    /// </summary>
    public class ServiceLayerTests : IDisposable
    {
        private readonly IContainer _container;
        /// <summary>
        /// Holds every started server, so Dispose can stop them all even when a test fails midway.
        /// </summary>
        private readonly List<StandInServer> _servers = new List<StandInServer>();

        public ServiceLayerTests()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<SharedModule>();
            // ISerializerService is supplied here with NoteSerializer, the same way
            // SharedModuleTests does it.
            builder.RegisterInstance(new NoteSerializer()).As<ISerializerService>();
            _container = builder.Build();
        }

        public void Dispose()
        {
            // Servers are stopped before the container is disposed.
            _servers.ForEach(s => s.Dispose());
            _container.Dispose();
        }

        private T Layer<T>(StandInServer server)
        {
            // Start returns the server itself, so it is recorded and used in one step.
            _servers.Add(server.Start());
            return _container.Resolve<T>(new TypedParameter(typeof(Uri), server.BaseUri));
        }

        private IExecutionManagerCommunicationLayer ExecutionManager(out ExecutionManagerStandIn standIn)
        {
            // The storage URI is only data for the server to report back; the test checks that it
            // comes back unchanged.
            standIn = new ExecutionManagerStandIn(StandInServer.FreePort(), new Uri("http://127.0.0.1:1/storage/"));
            return Layer<IExecutionManagerCommunicationLayer>(standIn);
        }

        [Fact]
        public async Task ExecutionManagerQueuesUpdatesAndAbortsJobs()
        {
            ExecutionManagerStandIn standIn;
            var layer = ExecutionManager(out standIn);

            var id = (await layer.QueueJobRun(new Job { Name = "nightly" })).Value;
            var other = (await layer.QueueJobRun(new Job { Name = "smoke" })).Value;
            Assert.Equal("nightly", (await layer.GetJob(id)).Name);
            Assert.Equal(id, await layer.UpdateJobRun(new Job { Id = id, Name = "weekly" }));
            Assert.Equal("weekly", (await layer.GetJob(id)).Name);
            Assert.Equal(2, (await layer.GetJobsAsync()).Count());

            // Aborting one job cancels only its id, and its run then reports the Cancelled state.
            Assert.Equal(new[] { id }, (await layer.AbortJobAsync(id)).CancelledJobIds);
            Assert.Equal("Cancelled", (await layer.GetJobRunsAsync())[id].State);
            // AbortAll lists only the job still queued, not the one already cancelled, and leaves
            // the job list empty.
            Assert.Equal(new[] { other }, (await layer.AbortAllJobsAsync()).CancelledJobIds);
            Assert.Empty(await layer.GetJobsAsync());

            // Looking up the removed job fails with ResourceNotFoundException, and the message
            // names the id.
            var error = await Assert.ThrowsAsync<ResourceNotFoundException>(() => layer.GetJob(id));
            Assert.Contains(id.ToString(), error.Message);
            Assert.False((await layer.GetLicensingInfo()).IsLicensed);
            Assert.Equal(new Uri("http://127.0.0.1:1/storage/"), await layer.GetStorageServiceUriAsync());
        }

        [Fact]
        public async Task ExecutionManagerKeepsOnlyReadyDronesAvailable()
        {
            ExecutionManagerStandIn standIn;
            var layer = ExecutionManager(out standIn);
            var processes = new List<ProcessInformation> { new ProcessInformation { Name = "agent", Port = 8123 } };

            Assert.True(await layer.ReportProcessManagerToExecutionManager(new ProcessManagerReport { MachineDetail = new MachineDetail { MachineName = "ready1" }, State = DroneState.Ready, Processes = processes }));
            await layer.ReportProcessManagerToExecutionManager(new ProcessManagerReport { MachineDetail = new MachineDetail { MachineName = "busy1" }, State = DroneState.Busy });

            // Both drones are known, but only the one reporting Ready is available.
            Assert.Equal(new[] { "ready1" }, (await layer.GetAvailableDronesAsync()).Keys);
            Assert.Equal(2, (await layer.GetAllDronesAsync()).Count);
            Assert.Equal(DroneState.Busy, (await layer.GetDroneAsync("busy1")).State);
            Assert.Equal(8123, (await layer.GetProcessesForMachineAsync("ready1")).Single().Port);
            Assert.True(await layer.ReportProcessManagerShutdown("busy1"));
            // A second shutdown report for the same machine returns false, because that machine is
            // already gone.
            Assert.False(await layer.ReportProcessManagerShutdown("busy1"));
            Assert.Single(await layer.GetAllDronesAsync());
        }

        [Fact]
        public async Task EmailIsSetUpOnlyWithAPluginThatCanSendEmail()
        {
            ExecutionManagerStandIn standIn;
            var layer = ExecutionManager(out standIn);
            // A plugin without CanSendEmail leaves email unset. Adding one whose CanSendEmail is
            // true turns it on.
            standIn.Plugins["Reports"] = new { Version = "1" };
            Assert.False(await layer.IsEmailSetUp());

            standIn.Plugins["Smtp"] = new { CanSendEmail = true };
            Assert.True(await layer.IsEmailSetUp());
        }

        [Fact]
        public async Task ProcessManagerStartsAndKillsChildProcesses()
        {
            var layer = Layer<IProcessManagerCommunicationLayer>(new ProcessManagerStandIn(StandInServer.FreePort(), new Uri("http://127.0.0.1:2/runner/"), new Uri("http://127.0.0.1:3/profiler/")));

            var controller = await layer.StartControllerAsync();
            // The agent is started with the controller's URI. Each child process is later found by
            // its port.
            var agent = await layer.StartAgentAsync(controller.Uri);
            Assert.Equal(new[] { "agent", "controller" }, (await layer.GetStatus()).Processes.Select(p => p.Name).OrderBy(n => n));
            Assert.Equal(new Uri("http://127.0.0.1:2/runner/"), await layer.GetRemoteRunnerPathAsync());
            Assert.Equal(new Uri("http://127.0.0.1:3/profiler/"), await layer.GetProfilerPathAsync());

            Assert.True(await layer.KillChildProcess(agent.Uri.Port));
            // Killing the same port twice gives true, then false, and only the controller remains.
            Assert.False(await layer.KillChildProcess(agent.Uri.Port));
            Assert.Equal(controller.Uri.Port, (await layer.GetStatus()).Processes.Single().Port);
        }

        [Fact]
        public async Task BaseCallsReadTheLogAndKillTheService()
        {
            var standIn = new ProfilerStandIn(StandInServer.FreePort());
            var layer = Layer<IProfilerCommunicationLayer>(standIn);

            Assert.Equal("Profiler", await layer.Ping());
            Assert.False(string.IsNullOrEmpty((await layer.GetVersion()).Version));
            Assert.True(await layer.LogEnabled());
            var logFile = await layer.GetShadowCopiedLogFileName();
            // The server's log records each request, so the shadow copy already holds the earlier
            // ping. The copy is deleted afterwards.
            Assert.Contains("GET /ping", File.ReadAllText(logFile));
            File.Delete(logFile);
            Assert.True(await layer.LogSize() > 0);

            await layer.DisableLog();
            await layer.ClearLog();
            // With logging disabled and the log cleared, this ping is not recorded, so the size
            // stays 0.
            await layer.Ping();
            Assert.False(await layer.LogEnabled());
            Assert.Equal(0, await layer.LogSize());
            await layer.EnableLog();
            Assert.True(await layer.LogEnabled());

            Assert.True(await layer.Kill());
            // SpinUntil polls for up to 2000 ms until the server no longer listens.
            Assert.True(SpinWait.SpinUntil(() => !standIn.IsListening, 2000));
        }
    }
}
