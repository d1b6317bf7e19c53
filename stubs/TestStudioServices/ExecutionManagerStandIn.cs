// Stand-in: the execution manager service, which keeps the drones' reports, queues test list jobs
// and tells where the storage service is. Its licence answer is always unlicensed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace TestStudioServices
{
    /// <summary>
    /// Drones, jobs and their runs are kept in memory; jobs are queued, never run.
    /// </summary>
    public class ExecutionManagerStandIn : ServiceStandIn
    {
        private readonly Dictionary<string, JObject> _reports = new Dictionary<string, JObject>();
        private readonly Dictionary<Guid, JObject> _jobs = new Dictionary<Guid, JObject>();
        private readonly Dictionary<Guid, string> _runs = new Dictionary<Guid, string>();
        private readonly Uri _storageServiceUri;

        public ExecutionManagerStandIn(int port, Uri storageServiceUri) : base(port)
        {
            _storageServiceUri = storageServiceUri;
            Plugins = new Dictionary<string, object>();
        }

        /// <summary>
        /// The plugins that the service reports, by name; none by default.
        /// </summary>
        public Dictionary<string, object> Plugins { get; private set; }

        protected override string Name
        {
            get { return "ExecutionManager"; }
        }

        protected override bool HandleService(HttpListenerContext context, string method, string[] segments)
        {
            var resource = segments.FirstOrDefault();
            var item = segments.Length > 1 ? segments[1] : null;
            lock (_jobs)
            {
                switch (resource)
                {
                    case "machinereport":
                        return HandleMachineReport(context, method, item);
                    case "jobs":
                        return HandleJobs(context, method, item);
                    case "jobruns":
                        Answer(context, HttpStatusCode.OK, _runs.ToDictionary(r => r.Key, r => new { JobId = r.Key, State = r.Value }));
                        return true;
                    case "plugins":
                        Answer(context, HttpStatusCode.OK, Plugins);
                        return true;
                    case "licensinginfo":
                        Answer(context, HttpStatusCode.OK, new { IsLicensed = false });
                        return true;
                    case "storageservice":
                        Answer(context, HttpStatusCode.OK, _storageServiceUri);
                        return true;
                    case "processes":
                        JObject report;
                        if (!_reports.TryGetValue(item, out report))
                        {
                            return NotFound(context, "No report from machine " + item);
                        }
                        Answer(context, HttpStatusCode.OK, report["Processes"] ?? new JArray());
                        return true;
                }
            }
            return false;
        }

        private bool HandleMachineReport(HttpListenerContext context, string method, string machineName)
        {
            JObject report;
            switch (method)
            {
                case "GET":
                    if (machineName == null)
                    {
                        Answer(context, HttpStatusCode.OK, _reports.ToDictionary(r => r.Key, r => new { State = r.Value["State"] }));
                        return true;
                    }
                    if (!_reports.TryGetValue(machineName, out report))
                    {
                        return NotFound(context, "No report from machine " + machineName);
                    }
                    Answer(context, HttpStatusCode.OK, new { State = report["State"] });
                    return true;
                case "PUT":
                    _reports[machineName] = ReadJson<JObject>(context);
                    Answer(context, HttpStatusCode.OK);
                    return true;
                case "DELETE":
                    Answer(context, HttpStatusCode.OK, _reports.Remove(machineName));
                    return true;
            }
            return false;
        }

        private bool HandleJobs(HttpListenerContext context, string method, string item)
        {
            Guid id = Guid.Empty;
            if (item != null && (!Guid.TryParse(item, out id) || !_jobs.ContainsKey(id)))
            {
                return NotFound(context, "No job " + item);
            }
            switch (method)
            {
                case "GET":
                    Answer(context, HttpStatusCode.OK, item == null ? (object)_jobs.Values : _jobs[id]);
                    return true;
                case "POST":
                    var job = ReadJson<JObject>(context);
                    id = Guid.NewGuid();
                    job["Id"] = id;
                    _jobs[id] = job;
                    _runs[id] = "Queued";
                    Answer(context, HttpStatusCode.OK, id);
                    return true;
                case "PUT":
                    var update = ReadJson<JObject>(context);
                    update["Id"] = id;
                    _jobs[id] = update;
                    Answer(context, HttpStatusCode.OK, id);
                    return true;
                case "DELETE":
                    var cancelled = item == null ? _jobs.Keys.ToList() : new List<Guid> { id };
                    foreach (var cancelledId in cancelled)
                    {
                        _jobs.Remove(cancelledId);
                        _runs[cancelledId] = "Cancelled";
                    }
                    Answer(context, HttpStatusCode.OK, new { CancelledJobIds = cancelled });
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Answers 404 with the error in the shape that the client reads as an HttpError.
        /// </summary>
        private static bool NotFound(HttpListenerContext context, string message)
        {
            Answer(context, HttpStatusCode.NotFound, new { Message = message });
            return true;
        }
    }
}
