// Stand-in: the profiler service, which answers the base calls alone.
using System.Net;

namespace TestStudioServices
{
    public class ProfilerStandIn : ServiceStandIn
    {
        public ProfilerStandIn(int port) : base(port)
        {
        }

        protected override string Name
        {
            get { return "Profiler"; }
        }

        protected override bool HandleService(HttpListenerContext context, string method, string[] segments)
        {
            return false;
        }
    }
}
