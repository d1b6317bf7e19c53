/*
 * Declares the session through which cloud repositories reach the storage service. Each call names
 * an HTTP method and a resource and returns the raw response for the caller to read. T is the
 * stored document over payload U. The optional entity, field list, schema settings and expression
 * criteria shape the request.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telerik.TestStudio.Interfaces.Serialization;

namespace Telerik.TestStudio.Interfaces.Storage.Cloud
{
    /// <summary>
    /// Sends the storage requests of cloud repositories to the storage service.
    /// </summary>
    public interface ICloudStorageSession
    {
        /// <summary>
        /// The address of the storage service.
        /// </summary>
        string RepositoryUri { get; }

        Task<HttpResponseMessage> GetResponse<T, U>(HttpMethod method, string resourceUri, CancellationToken cancelToken, T entity = null, List<string> fieldsList = null, ISerializationSchemaSettings schemaSettings = null, Expression<Func<T, bool>> criteria = null)
            where T : class, IStorageDocument<U>
            where U : class, IDataTransport;

        /// <summary>
        /// This is the same request, but it takes a sequence of entities instead of one, so several
        /// documents go in one request.
        /// </summary>
        Task<HttpResponseMessage> GetBulkPostResponse<T, U>(HttpMethod method, string resourceUri, CancellationToken cancelToken, IEnumerable<T> bulkEntityList = null, List<string> fieldsList = null, ISerializationSchemaSettings schemaSettings = null, Expression<Func<T, bool>> criteria = null)
            where T : class, IStorageDocument<U>
            where U : class, IDataTransport;
    }
}
