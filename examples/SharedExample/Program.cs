using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json;
using Telerik.TestStudio.Interfaces.Serialization;
using Telerik.TestStudio.Interfaces.Storage;
using Telerik.TestStudio.Interfaces.Storage.Cloud;
using Telerik.TestStudio.Interfaces.Storage.Local;
using Telerik.TestStudio.Shared;
using Telerik.TestStudio.Shared.Communication.Interfaces;
using Telerik.TestStudio.Shared.Communication.Transports;
using Telerik.TestStudio.Shared.Storage;
using Telerik.TestStudio.Shared.Storage.Cloud;
using Telerik.TestStudio.Shared.Storage.Local;
using TestStudioServices;

namespace SharedExample
{
    /// <summary>
    /// A test result, the data that the example stores.
    /// </summary>
    public class RunResult : IDataTransport
    {
        public Guid Id { get; set; }
        public string Test { get; set; }
        public bool Passed { get; set; }
    }

    /// <summary>
    /// The example's serializer service: Json.NET with its default settings.
    /// </summary>
    public class JsonSerializerService : ISerializerService
    {
        public JsonSerializerSettings SerializerSettings { get; } = new JsonSerializerSettings();

        /// <summary>
        /// useConverters is ignored; every call uses the same SerializerSettings.
        /// </summary>
        public T DeserializeFromJSON<T>(string json, bool useConverters)
        {
            return JsonConvert.DeserializeObject<T>(json, SerializerSettings);
        }
    }

    /// <summary>
    /// Local results, one file each: {folder}/results/{id}.json.
    /// </summary>
    public class ResultFiles : LocalSimplePathBuilder
    {
        public ResultFiles(IFileReaderWriterSync files, string folder) : base(files, folder) { }
        /// <summary>
        /// Path.Combine puts the platform separator between the placeholder and "results", giving
        /// "{0}/results" on Linux and "{0}\results" on Windows.
        /// </summary>
        protected override string CollectionPathFormat { get { return Path.Combine("{0}", "results"); } }
        protected override string FilenameFormat { get { return "{0}.json"; } }
    }

    /// <summary>
    /// Starts the service stand-ins on loopback, resolves the shared library's services through
    /// SharedModule and makes one round of calls, printing what comes back.
    /// </summary>
    public static class Program
    {
        public static async Task Main()
        {
            using (var storage = new CloudStorageStandIn(StandInServer.FreePort()))
            using (var profiler = new ProfilerStandIn(StandInServer.FreePort()))
            using (var executionManager = new ExecutionManagerStandIn(StandInServer.FreePort(), storage.BaseUri))
            using (var processManager = new ProcessManagerStandIn(StandInServer.FreePort(), new Uri("http://127.0.0.1:1/runner/"), profiler.BaseUri))
            {
                storage.Start();
                profiler.Start();
                executionManager.Start();
                processManager.Start();

                var builder = new ContainerBuilder();
                builder.RegisterModule<SharedModule>();
                // This is registered after the module. In Autofac the last registration wins, so
                // resolving ISerializerService gives JsonSerializerService.
                builder.RegisterType<JsonSerializerService>().As<ISerializerService>();
                using (var container = builder.Build())
                {
                    var manager = container.Resolve<IExecutionManagerCommunicationLayer>(new TypedParameter(typeof(Uri), executionManager.BaseUri));
                    var machine = container.Resolve<IProcessManagerCommunicationLayer>(new TypedParameter(typeof(Uri), processManager.BaseUri));

                    Console.WriteLine("Ping: " + await manager.Ping() + ", version " + (await manager.GetVersion()).Version);

                    var jobId = await manager.QueueJobRun(new Job { Name = "Nightly regression" });
                    Console.WriteLine("Queued job " + jobId);
                    foreach (var job in await manager.GetJobsAsync())
                    {
                        Console.WriteLine("Job: " + job.Id + " " + job.Name);
                    }

                    // Two reports with different states go in before the available drones are
                    // listed.
                    await manager.ReportProcessManagerToExecutionManager(new ProcessManagerReport { MachineDetail = new MachineDetail { MachineName = "drone1" }, State = DroneState.Ready });
                    await manager.ReportProcessManagerToExecutionManager(new ProcessManagerReport { MachineDetail = new MachineDetail { MachineName = "drone2" }, State = DroneState.Busy });
                    Console.WriteLine("Available drones: " + string.Join(", ", (await manager.GetAvailableDronesAsync()).Keys));

                    var controller = await machine.StartControllerAsync();
                    Console.WriteLine("Controller started at " + controller.Uri);
                    foreach (var process in (await machine.GetStatus()).Processes)
                    {
                        Console.WriteLine("Process: " + process.Name + " on port " + process.Port);
                    }

                    // The session can only be resolved here, because its Uri comes from the
                    // execution manager at run time.
                    var session = container.Resolve<ICloudStorageSession>(new TypedParameter(typeof(Uri), await manager.GetStorageServiceUriAsync()));
                    // Both repositories are passed to Store as IStorageRepository, so the same
                    // routine runs unchanged on each.
                    var cloud = new CloudStorageRepository<StorageDocument<RunResult>, RunResult>(session, "results", "result");
                    await Store(cloud, "cloud");

                    var files = container.Resolve<IFileReaderWriterSync>();
                    // A GUID-named temporary folder keeps separate runs apart. It is deleted
                    // recursively after the local run.
                    var folder = Path.Combine(Path.GetTempPath(), "shared-example-" + Guid.NewGuid());
                    // The factory hands the local repository a new JsonSerializerService each time
                    // it is called.
                    var local = new LocalStorageRepository<StorageDocument<RunResult>, RunResult>(files, new ResultFiles(files, folder), () => new JsonSerializerService());
                    await Store(local, "local");
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// Adds two results to a repository and prints the ones that passed.
        /// </summary>
        private static async Task Store(IStorageRepository<StorageDocument<RunResult>> repository, string name)
        {
            // Each result gets a new random Id, so repeated calls never produce equal payloads.
            await repository.Add(new StorageDocument<RunResult> { Data = new RunResult { Id = Guid.NewGuid(), Test = "Login", Passed = true } });
            await repository.Add(new StorageDocument<RunResult> { Data = new RunResult { Id = Guid.NewGuid(), Test = "Logout", Passed = false } });
            // The criteria is an expression tree, so each repository can translate or compile it.
            // Only Login has Passed set to true, so a repository that filters correctly prints
            // just Login.
            var passed = await repository.All(r => r.Data.Passed == true);
            Console.WriteLine("Passed in " + name + " storage: " + string.Join(", ", passed.Select(r => r.Data.Test)));
        }
    }
}
