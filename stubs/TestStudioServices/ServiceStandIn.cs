// Stand-in: the calls that every test-run service answers (version, ping, its log, shutdown),
// shared by the execution manager, process manager and profiler stand-ins.
using System.Linq;
using System.Net;
using System.Text;

namespace TestStudioServices
{
    /// <summary>
    /// A service with a log: while the log is enabled, every request adds a line to it. DELETE on
    /// the base address answers 202 Accepted and stops the service.
    /// </summary>
    public abstract class ServiceStandIn : StandInServer
    {
        private readonly StringBuilder _log = new StringBuilder();
        private bool _logEnabled = true;

        protected ServiceStandIn(int port) : base(port)
        {
        }

        /// <summary>
        /// The name that ping answers with.
        /// </summary>
        protected abstract string Name { get; }

        protected override bool Handle(HttpListenerContext context, string method, string[] segments)
        {
            lock (_log)
            {
                if (_logEnabled)
                {
                    _log.AppendLine(method + " " + context.Request.Url.PathAndQuery);
                }
            }

            var resource = segments.FirstOrDefault();
            if (resource == null && method == "DELETE")
            {
                Answer(context, HttpStatusCode.Accepted);
                Stop();
                return true;
            }
            if (resource == "serviceversion" && method == "GET")
            {
                Answer(context, HttpStatusCode.OK, new { Version = GetType().Assembly.GetName().Version.ToString() });
                return true;
            }
            if (resource == "ping" && method == "GET")
            {
                Answer(context, HttpStatusCode.OK, Name);
                return true;
            }
            if (resource == "log")
            {
                return HandleLog(context, method);
            }
            return HandleService(context, method, segments);
        }

        private bool HandleLog(HttpListenerContext context, string method)
        {
            lock (_log)
            {
                switch (method)
                {
                    case "HEAD":
                        context.Response.Headers["Log-Enabled"] = _logEnabled.ToString();
                        context.Response.Headers["Log-Size"] = Encoding.UTF8.GetByteCount(_log.ToString()).ToString();
                        Answer(context, HttpStatusCode.OK);
                        return true;
                    case "GET":
                        WriteBody(context, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(_log.ToString()));
                        context.Response.Close();
                        return true;
                    case "DELETE":
                        _log.Clear();
                        Answer(context, HttpStatusCode.OK);
                        return true;
                    case "POST":
                        _logEnabled = bool.Parse(context.Request.QueryString["enableFlag"]);
                        Answer(context, HttpStatusCode.OK);
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Answers the service's own calls; false when no route matches.
        /// </summary>
        protected abstract bool HandleService(HttpListenerContext context, string method, string[] segments);
    }
}
