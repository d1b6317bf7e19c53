// Stand-in: the process manager service of a machine, which starts the controller and agent
// processes and knows where its remote runner and profiler are.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace TestStudioServices
{
    /// <summary>
    /// Starting a process records it on a free port of its own; nothing is really started.
    /// </summary>
    public class ProcessManagerStandIn : ServiceStandIn
    {
        private readonly Dictionary<int, string> _processes = new Dictionary<int, string>();
        private readonly Uri _remoteRunnerUri;
        private readonly Uri _profilerUri;

        public ProcessManagerStandIn(int port, Uri remoteRunnerUri, Uri profilerUri) : base(port)
        {
            _remoteRunnerUri = remoteRunnerUri;
            _profilerUri = profilerUri;
        }

        protected override string Name
        {
            get { return "ProcessManager"; }
        }

        protected override bool HandleService(HttpListenerContext context, string method, string[] segments)
        {
            var route = method + " " + string.Join("/", segments);
            lock (_processes)
            {
                switch (route)
                {
                    case "POST process/controller":
                    case "POST process/agent":
                        // The body holds the start parameters (the controller's address for an agent);
                        // nothing is started, so they are not read.
                        var port = FreePort();
                        _processes[port] = segments[1];
                        Answer(context, HttpStatusCode.OK, new { Uri = new Uri("http://127.0.0.1:" + port + "/") });
                        return true;
                    case "GET process/executor":
                        Answer(context, HttpStatusCode.OK, _remoteRunnerUri);
                        return true;
                    case "GET process/profiler":
                        Answer(context, HttpStatusCode.OK, _profilerUri);
                        return true;
                    case "GET status":
                        Answer(context, HttpStatusCode.OK, new { Processes = _processes.Select(p => new { Name = p.Value, Port = p.Key }) });
                        return true;
                }
                int killPort;
                if (method == "DELETE" && segments.Length == 2 && segments[0] == "process" && int.TryParse(segments[1], out killPort))
                {
                    Answer(context, HttpStatusCode.OK, _processes.Remove(killPort));
                    return true;
                }
            }
            return false;
        }
    }
}
