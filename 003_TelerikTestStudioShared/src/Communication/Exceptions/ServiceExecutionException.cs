using System;
using System.Net;
using System.Web.Http;

namespace Telerik.TestStudio.Shared.Communication.Exceptions
{
    /// <summary>
    /// An exception raised by a service and carried to the client as an <see cref="HttpError"/>.
    /// Each derived type stands for one status code.
    /// </summary>
    public class ServiceExecutionException : Exception
    {
        public ServiceExecutionException()
        {
        }

        /// <summary>
        /// Builds the exception from the error that the service answered; a null error gives the
        /// default message.
        /// </summary>
        public ServiceExecutionException(HttpError httpError)
            : base(httpError == null ? null : httpError.Message)
        {
        }

        /// <summary>
        /// The status code that the service answers with for this exception.
        /// </summary>
        public virtual HttpStatusCode StatusCode
        {
            get { return HttpStatusCode.InternalServerError; }
        }
    }
}
