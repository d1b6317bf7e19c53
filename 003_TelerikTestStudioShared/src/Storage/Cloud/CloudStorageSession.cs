using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Telerik.TestStudio.Interfaces.Serialization;
using Telerik.TestStudio.Interfaces.Storage;
using Telerik.TestStudio.Interfaces.Storage.Cloud;
using Telerik.TestStudio.Shared.Communication;
using Telerik.TestStudio.Shared.Serialization;

namespace Telerik.TestStudio.Shared.Storage.Cloud
{
    /// <summary>
    /// Sends storage requests over HTTP; all instances share one process-wide limit of 10
    /// concurrent requests, so one busy session can delay others.
    /// </summary>
    public class CloudStorageSession : ICloudStorageSession
    {
        // for throttling
        static readonly AsyncSemaphore _maxOpenConnectionsFromProcess = new AsyncSemaphore(10);

        public string RepositoryUri { get; private set; }

        public string SessionId
        {
            get { return this._token; }
        }

        /// <summary>
        /// Counts callers currently waiting for one of the 10 request slots, across every session
        /// in the process.
        /// </summary>
        public static int PendingOperations
        {
            get
            {
                return CloudStorageSession._maxOpenConnectionsFromProcess.TasksWaitingForResource;
            }
        }

        private readonly CloudStorageQueryBuilder _queryBuilder = new CloudStorageQueryBuilder(); 
        private string _token = String.Empty;
        
        /// <summary>
        /// Keeps the URI as a string; a null repositoryUri throws here rather than at the first
        /// request.
        /// </summary>
        public CloudStorageSession(Uri repositoryUri)
        {
            RepositoryUri = repositoryUri.ToString();
        }

        /// <summary>
        /// Returns null when cancellation was requested before sending, and also when all three
        /// attempts threw, so callers must check for null. If an attempt got a response, the last
        /// one is returned even if it is an error status.
        /// </summary>
        private async Task<HttpResponseMessage> SendRequestAsync<T, U>(HttpMethod method, string resourceUri, CancellationToken cancelToken, Action<HttpRequestMessage> contentAdderAction, List<string> fieldsList = null, ISerializationSchemaSettings schemaSettings = null, Expression<Func<T, bool>> criteria = null)
            where T : class, IStorageDocument<U>
        {
            // to avoid overload
            await CloudStorageSession._maxOpenConnectionsFromProcess.WaitOne();
            // The slot is released in finally, so an exception or early return never leaks one of
            // the 10 slots.
            try
            {
                // check if we have to cancel the operation (we are disposing)
                if (cancelToken.IsCancellationRequested)
                {
                    return null;
                }

                // max retry to 3
                var maxRetry = 3;

                HttpResponseMessage result = null;
                // The client is created once per call and reused for every retry, so all attempts
                // share its settings.
                var client = new HttpClient();               
                // copy the reference so that it stays same even though the session changes
                var copiedToken = this._token;
                // resend the same request several times
                for (var i = 0; i < maxRetry; ++i)
                {
                    // an request has to have an unqiue instance to use it concurrently - prevents:
                    // "The request message was already sent. Cannot send the same request message multiple times."
                    var request = new HttpRequestMessage(method, resourceUri);

                    // add the authentication if we have
                    if (!String.IsNullOrEmpty(copiedToken))
                    {
                        // The token is sent raw as the Basic credential, with no encoding applied
                        // here.
                        request.Headers.Authorization = new AuthenticationHeaderValue(AuthenticationSchemes.Basic.ToString(), copiedToken);
                    }

                    // call append action
                    if (contentAdderAction != null) contentAdderAction(request);

                    // send the fields if any
                    if (fieldsList != null && fieldsList.Count > 0)
                    {
                        // Fields are added only for a non-empty list, so an empty list sends no
                        // "fields" header.
                        this.AddFieldsToRequest(request, fieldsList);
                    }

                    // add the query if exists
                    if (criteria != null)
                    {
                        this.AddCriteriaToRequest(request, criteria, schemaSettings);
                    }

                    // try to send it
                    try
                    {
                        // Cancellation during the send throws, and that exception is caught below,
                        // so the loop still runs its remaining attempts.
                        result = await client.SendAsync(request, cancelToken);
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Debugger.Log(1, "SendAsync", e.Message);
                        // catch clause added just in case of a network error from server side
                        // skip the status check and retry
                        continue;
                    }

                    // check if success
                    // in cases of failure an error response is returned 500 for example
                    // which triggers the retry
                    if (result.IsSuccessStatusCode)
                    {
                        // Only a success status stops retrying; 3 failing responses mean 3 full
                        // sends.
                        break;
                    }
                }
                return result;
            }
            finally
            {
                // release the open connection lock
                CloudStorageSession._maxOpenConnectionsFromProcess.Release();
            }
        }

        /// <summary>
        /// The entity's attachment streams are closed after the send whether it succeeded or not,
        /// so an entity cannot be resent with the same streams.
        /// </summary>
        public async Task<HttpResponseMessage> GetResponse<T, U>(HttpMethod method, string resourceUri, CancellationToken cancelToken, T entity = null, List<string> fieldsList = null, ISerializationSchemaSettings schemaSettings = null, Expression<Func<T, bool>> criteria = null)
            where T : class, IStorageDocument<U>
            where U : class, IDataTransport
        {
            HttpResponseMessage response;
            // to avoid assigning variable to reach a delegate inside an iteration
            Action<HttpRequestMessage> entityAdder = null;

            // if we have any entity data to send (POST / PUT)
            if (entity != null)
            {
                // The delegate builds fresh content on every retry, because each attempt uses a
                // new request message.
                entityAdder = (request) =>
                {
                    this.AddEntityDataToRequest<T, U>(request, entity, schemaSettings);
                };
            }            

            // send it
            response = await this.SendRequestAsync<T, U>(method, resourceUri, cancelToken, entityAdder, fieldsList, schemaSettings, criteria);

            // dispose the attached streams since we were using when creating the request
            // and IDisposable should be implemented in a way that it can be called multiple times
            if (entity != null && entity.Attachments != null)
            {
                foreach (var item in entity.Attachments)
                {
                    item.StreamData.Close();
                }
            }

            return response;
        }

        /// <summary>
        /// Bulk variant: sends only each document's Data as one JSON array, and attachments are
        /// never included.
        /// </summary>
        public async Task<HttpResponseMessage> GetBulkPostResponse<T, U>(HttpMethod method, string resourceUri, CancellationToken cancelToken, IEnumerable<T> bulkEntityList = null, List<string> fieldsList = null, ISerializationSchemaSettings schemaSettings = null, Expression<Func<T, bool>> criteria = null)
            where T : class, IStorageDocument<U>
            where U : class, IDataTransport
        {
            HttpResponseMessage response;
            Action<HttpRequestMessage> entityAdder = null;

            // to avoid assigning variable to reach a delegate inside an iteration
            if (bulkEntityList != null)
            {
                entityAdder = (request) =>
                {
                    this.AddBulkDataToRequest<T, U>(request, bulkEntityList, schemaSettings);
                };
            }

            // send it
            response = await this.SendRequestAsync<T, U>(method, resourceUri, cancelToken, entityAdder, fieldsList, schemaSettings, criteria);

            return response;
        }

        /// <summary>
        /// With attachments the body is multipart/mixed, with the JSON document first, then one
        /// octet-stream part per file in list order.
        /// </summary>
        private void AddEntityDataToRequest<T, U>(HttpRequestMessage request, T entity, ISerializationSchemaSettings schemaSettings)
            where T : class, IStorageDocument<U>
            where U : IDataTransport
        {
            // configure formatter and data
            var formatter = new TelerikJsonMediaTypeFormatter(); // ensure we use our special serializer 
            if (schemaSettings != null)
            {
                var settingsDelegate = schemaSettings.SerializerSettings as JsonSerializerSettingsDelegate;
                if (settingsDelegate != null)
                {
                    // The custom settings replace the formatter's whole settings object, not just
                    // some of its values.
                    formatter.SerializerSettings = settingsDelegate();
                }
            }

            var objectContent = new ObjectContent<U>(entity.Data, formatter);

            objectContent.Headers.ContentType = new MediaTypeHeaderValue(MediaTypes.ApplicationJson);
            objectContent.Headers.ContentType.CharSet = "utf-8";

            if (entity.Attachments != null && entity.Attachments.Count > 0)
            {
                // use the mixed multipart to deal with json + attachments
                var multipartData = new MultipartContent("mixed");

                // attach the document
                multipartData.Add(objectContent);
                
                // attach all the file streams
                foreach (var file in entity.Attachments)
                {
                    // The filename goes between quotes unescaped, so a name containing a quote
                    // makes Parse throw.
                    var contentDisposition = string.Format(@"attachment; filename=""{0}""", file.Filename);

                    // A retry sends the stream again from its start.
                    if (file.StreamData.CanSeek) file.StreamData.Seek(0, SeekOrigin.Begin);
                    var contentFileData = new StreamContent(file.StreamData);
                    contentFileData.Headers.ContentType = new MediaTypeHeaderValue(MediaTypes.ApplicationOctet);
                    contentFileData.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse(contentDisposition);

                    multipartData.Add(contentFileData);
                }

                request.Content = multipartData;
            }
            else 
            {
                request.Content = objectContent;
            }
        }

        private void AddBulkDataToRequest<T, U>(HttpRequestMessage request, IEnumerable<T> bulkEntityList, ISerializationSchemaSettings schemaSettings)
            where T : class, IStorageDocument<U>
            where U : IDataTransport
        {
            // configure formatter and data
            var formatter = new TelerikJsonMediaTypeFormatter(); // ensure we use our special serializer 
            if (schemaSettings != null)
            {
                var settingsDelegate = schemaSettings.SerializerSettings as JsonSerializerSettingsDelegate;
                if (settingsDelegate != null)
                {
                    formatter.SerializerSettings = settingsDelegate();
                }
            }

            // The Select is lazy and runs when the content is serialized, so the source list is
            // enumerated once per attempt.
            var objectContent = new ObjectContent<IEnumerable<U>>(bulkEntityList.Select<T, U>(GetEntityData<T, U>), formatter);

            objectContent.Headers.ContentType = new MediaTypeHeaderValue(MediaTypes.ApplicationJson);
            objectContent.Headers.ContentType.CharSet = "utf-8";

            request.Content = objectContent;
        }

        private static U GetEntityData<T, U>(T entity)
            where T : class, IStorageDocument<U>
            where U : IDataTransport
        {
            return entity.Data;
        }

        private void AddFieldsToRequest(HttpRequestMessage request, List<string> fieldsList)
        {
            if (fieldsList != null && fieldsList.Count > 0)
            {
                // Field names are joined with commas, for example "a,b", and are not escaped.
                request.Headers.Add("fields", string.Join(",", fieldsList));
            }
        }

        private void AddCriteriaToRequest<T>(HttpRequestMessage request, Expression<Func<T, bool>> criteria, ISerializationSchemaSettings schemaSettings)
        {
            Dictionary<string, string> memberInjections = null;
            if (schemaSettings != null)
            {
                memberInjections = schemaSettings.MemberInjectionTokens;
            }

            // A null schemaSettings gives the query builder a null token map.
            request.Headers.Add("Query", this._queryBuilder.BuildQueryFromExpression(criteria, memberInjections));
        }
    }
}
