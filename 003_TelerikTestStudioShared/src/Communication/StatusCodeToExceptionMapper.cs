using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Telerik.TestStudio.Shared.Communication.Exceptions;
using Telerik.TestStudio.Shared.Communication.Interfaces;

namespace Telerik.TestStudio.Shared.Communication
{
    /// <summary>
    /// Provides mechansim to bubble exceptions from the server to the client side
    /// </summary>
    public class StatusCodeToExceptionMapper : IStatusCodeToExceptionMapper
    {
        private readonly IDictionary<int, Type> _knownExceptionTypes;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusCodeToExceptionMapper"/> class.
        /// </summary>
        /// <param name="knownExceptions">The known exceptions.</param>
        public StatusCodeToExceptionMapper(IEnumerable<ServiceExecutionException> knownExceptions)
        {
            // Exceptions are indexed by status code. Two known exceptions sharing a code make
            // ToDictionary throw, so each code must map to exactly one type.
            _knownExceptionTypes = knownExceptions.ToDictionary(
                                        exception => (int) exception.StatusCode,
                                        exception => exception.GetType());
        }

        /// <summary>
        /// Gets the exception from HTTP response.
        /// </summary>
        /// <remarks>
        /// The first check is for <see cref="HttpError" />, where the exception is being first serialized/deserialized
        /// and only then is being rethrown by the client
        /// </remarks>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public async Task<Exception> GetExceptionFromResponse(HttpResponseMessage response)
        {
            var statusCode = (int) response.StatusCode;
            Type exceptionType;
            // A status code with no registered exception type yields null, and the caller must
            // handle that response by other means.
            if (_knownExceptionTypes.TryGetValue(statusCode, out exceptionType))
            {
                HttpError httpError = null;
                // An empty response leaves the error null, and the exception is still built from
                // that null.
                if (response.Content != null)
                    httpError = await response.Content.ReadAsAsync<HttpError>();

                // Each known exception type needs a public constructor that accepts an HttpError.
                // Without one, Activator.CreateInstance throws instead of returning the mapped
                // exception.
                return Activator.CreateInstance(exceptionType, httpError) as Exception;
            }
            return null;
        }
    }
}
