using System.Net;
using System.Web.Http;

namespace Telerik.TestStudio.Shared.Communication.Exceptions
{
    /// <summary>
    /// The service has no resource at the requested address (404).
    /// </summary>
    public class ResourceNotFoundException : ServiceExecutionException
    {
        public ResourceNotFoundException()
        {
        }

        public ResourceNotFoundException(HttpError httpError)
            : base(httpError)
        {
        }

        public override HttpStatusCode StatusCode
        {
            get { return HttpStatusCode.NotFound; }
        }
    }
}
