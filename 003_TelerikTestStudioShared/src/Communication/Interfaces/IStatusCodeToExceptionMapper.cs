using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Telerik.TestStudio.Shared.Communication.Interfaces
{
    /// <summary>
    /// Turns an error response into the exception that the server raised.
    /// </summary>
    public interface IStatusCodeToExceptionMapper
    {
        /// <summary>
        /// The exception for the response's status code, or null when the code is not known.
        /// </summary>
        Task<Exception> GetExceptionFromResponse(HttpResponseMessage response);
    }
}
