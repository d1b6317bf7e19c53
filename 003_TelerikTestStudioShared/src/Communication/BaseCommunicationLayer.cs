/*
 * Base class for clients of a remote HTTP service: it sends JSON requests through a shared
 * HttpClient rooted at the endpoint URI, and funnels responses through one pipeline. That pipeline
 * first asks an optional mapper for a specific exception, then throws on any non-success status,
 * then deserializes the body with a JSON formatter built from the serializer's settings. The log
 * endpoint is driven by verb: HEAD reads state from headers, POST with a query flag toggles it,
 * DELETE clears it, GET downloads it. GetWithRetry repeats a GET with doubling waits until an
 * overall deadline cancels it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using Telerik.TestStudio.Interfaces.Serialization;
using Telerik.TestStudio.Shared.Communication.Interfaces;
using Telerik.TestStudio.Shared.Communication.Transports;
using Telerik.TestStudio.Shared.Serialization;



namespace Telerik.TestStudio.Shared.Communication
{
    public abstract class BaseCommunicationLayer : IBaseCommunicationLayer
    {
        private const string ServicePath = "serviceversion";
        private const string PingPath = "ping";

        private const string LogPath = "log";
        private const string LogEnabledHeaderKey = "Log-Enabled";
        private const string LogSizeHeaderKey = "Log-Size";

        private readonly ISerializerService _serializer;
        private readonly HttpClient _httpClient;
        private readonly IStatusCodeToExceptionMapper _exceptionMapper;

        protected BaseCommunicationLayer(Uri endPointUri, ISerializerService serializer, HttpClient httpClient, IStatusCodeToExceptionMapper exceptionMapper)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }

            if (endPointUri == null)
            {
                throw new ArgumentNullException("endPointUri");
            }

            if (httpClient == null)
            {
                throw new ArgumentNullException("httpClient");
            }

            _serializer = serializer;
            _httpClient = httpClient;
            // The mapper may be null; CheckForKnownResponseCode then skips mapping, and only
            // status-code checks apply.
            _exceptionMapper = exceptionMapper;

            // The passed client is modified here, so the relative resource strings used below
            // resolve against endPointUri, and every request asks for JSON.
            _httpClient.BaseAddress = endPointUri;
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(MediaTypes.ApplicationJson));

            Uri = endPointUri;
        }

        public Uri Uri { get; private set; }

        public async Task<bool> LogEnabled()
        {
            var headers = await Head(LogPath, LogEnabledHeaderKey);
            // Only the first header value is used; bool.Parse throws FormatException unless it
            // reads true or false, ignoring case.
            return bool.Parse(headers.First());
        }

        public async Task<long?> LogSize()
        {
            var headers = await Head(LogPath, LogSizeHeaderKey);
            // Although the return type is nullable, this never yields null; a missing or
            // non-numeric header throws instead.
            return long.Parse(headers.First());
        }

        public async Task ClearLog()
        {
            await Delete(LogPath);
        }

        public async Task EnableLog()
        {
            // The flag travels in the query string of the log resource; the body is an empty
            // serialized object.
            await Post("log?enableFlag=true");
        }

        public async Task DisableLog()
        {
            await Post("log?enableFlag=false");
        }

        public async Task<string> GetShadowCopiedLogFileName()
        {
            var tempPath = Path.GetTempPath();
            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }

            // Path.GetTempPath ends with a separator, so for host "localhost" this gives
            // "<temp>localhost <guid>.txt". The file is left on disk for the caller.
            var fileName = tempPath + Uri.Host + " " + Guid.NewGuid() + ".txt";
            // This GET bypasses HandleResponse, so the exception mapper is not consulted; a
            // failing status surfaces as the HttpClient's own exception.
            using (var stream = await _httpClient.GetStreamAsync(LogPath))
            using (var destination = File.OpenWrite(fileName))
            {
                await stream.CopyToAsync(destination);
            }

            return fileName;
        }

        public async Task<ServiceVersion> GetVersion()
        {
            var res = await Get<ServiceVersion>(ServicePath);

            return res;
        }

        public async Task<string> Ping()
        {
            var res = await Get<string>(PingPath);

            return res;
        }

        public async Task<bool> Kill()
        {
            // Sends DELETE to the endpoint URI itself rather than to a sub-resource.
            var response = await _httpClient.DeleteAsync(Uri);
            await CheckForKnownResponseCode(response);

            // No EnsureSuccessStatusCode runs here, so any status the mapper ignores yields false
            // unless it is 202 Accepted.
            return response.StatusCode == HttpStatusCode.Accepted;
        }

        protected async Task Delete(string resource)
        {
            var response = await _httpClient.DeleteAsync(resource);
            await HandleResponse(response);
        }

        protected async Task<T> Delete<T>(string resource)
        {
            var response = await _httpClient.DeleteAsync(resource);
            return await HandleResponse<T>(response);
        }

        protected async Task<IEnumerable<string>> Head(string resource, string headerKey)
        {
            var request = new HttpRequestMessage(HttpMethod.Head, resource);
            var response = await _httpClient.SendAsync(request);
            await HandleResponse(response);

            // HttpResponseHeaders.GetValues throws if the header is absent.
            return response.Headers.GetValues(headerKey);
        }

        //
        // object/entity retrievers
        //
        protected async Task<T> Get<T>(string resource)
        {
            var response = await _httpClient.GetAsync(resource);
            return await HandleResponse<T>(response);
        }

        protected async Task<T> GetWithRetry<T>(string resource, TimeSpan howLongToRetry)
        {
            // The waits double after each failure: 250, 500, 1000 ms. Attempts thus start near 0,
            // 250, 750 and 1750 ms, so a 2-second budget allows about four tries when requests
            // fail fast.
            var waitBetweenRetries = TimeSpan.FromMilliseconds(250);
            var exceptions = new List<Exception>();

            var cancelTokenSource = new CancellationTokenSource();
            var cancelToken = cancelTokenSource.Token;
            // This timer cancels the token once the budget elapses. It also aborts an in-flight
            // GET, whose cancellation then lands in the catch below.
            TaskEx.Delay(howLongToRetry).ContinueWith(task => cancelTokenSource.Cancel());

            do
            {
                try
                {
                    var response = await _httpClient.GetAsync(resource, cancelToken);
                    var deserializedResponse = await HandleResponse<T>(response);

                    return deserializedResponse;
                }
                catch (Exception ex)
                {
                    // Every failure is kept, including mapped and cancellation exceptions, and all
                    // of them are reported together when the loop ends.
                    exceptions.Add(ex);
                }

                if (cancelToken.IsCancellationRequested)
                {
                    break;
                }
                
                try
                {
                    await TaskEx.Delay(waitBetweenRetries, cancelToken);
                }
                 catch
                {
                     // Delay throws when the deadline hits during the wait. Cancelling again is
                     // harmless and guarantees the loop condition sees cancellation.
                     cancelTokenSource.Cancel();
                }

                if (!cancelToken.IsCancellationRequested)
                {
                    waitBetweenRetries += waitBetweenRetries; //Exponential backoff
                }

            } while (!cancelToken.IsCancellationRequested);

            // Reached only after the deadline; a success returns from inside the loop.
            throw new AggregateException("Unable to GET from remote endpoint " + resource, exceptions);
        }

        //
        // object/entity updaters
        //
        protected async Task<T> Post<T, U>(string resource, U objectToPost)
        {
            var response = await _httpClient.PostAsync(resource, objectToPost, JsonFormatter);
            return await HandleResponse<T>(response);
        }

        protected async Task Post<U>(string resource, U objectToPost)
        {
            var response = await _httpClient.PostAsync(resource, objectToPost, JsonFormatter);
            await HandleResponse(response);
        }

        protected async Task Post(string resource)
        {
            // With no payload given, an empty object is serialized as the body.
            var response = await _httpClient.PostAsync(resource, new object(), JsonFormatter);
            await HandleResponse(response);
        }

        protected async Task<T> Put<T, U>(string resource, U objectToPost)
        {
            var response = await _httpClient.PutAsync(resource, objectToPost, JsonFormatter);
            return await HandleResponse<T>(response);
        }

        protected async Task<bool> Put<U>(string resource, U objectToPost)
        {
            var response = await _httpClient.PutAsync(resource, objectToPost, JsonFormatter);
            await HandleResponse(response);

            // Always true when it returns; any failure throws before this.
            return true;
        }

        //
        // exception handling
        //
        private async Task HandleResponse(HttpResponseMessage response)
        {
            // The mapper runs first so a known status yields its specific exception instead of the
            // generic one from EnsureSuccessStatusCode.
            await CheckForKnownResponseCode(response);
            response.EnsureSuccessStatusCode();
        }

        private async Task<T> HandleResponse<T>(HttpResponseMessage response)
        {
            await HandleResponse(response);

            // A response without content yields default(T), null for reference types, instead of a
            // deserialization error.
            if (response.Content == null)
            {
                return default(T);
            }

            return await response.Content.ReadAsAsync<T>(MediaFormatters);
        }

        private async Task CheckForKnownResponseCode(HttpResponseMessage response)
        {
            if (_exceptionMapper != null)
            {
                var exception = await _exceptionMapper.GetExceptionFromResponse(response);
                if (exception != null)
                {
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Subclasses can override this to add formatters for reading responses; each access builds
        /// a new list.
        /// </summary>
        protected virtual IEnumerable<MediaTypeFormatter> MediaFormatters
        {
            get
            {
                var mediaFormatters = new List<MediaTypeFormatter>();
                mediaFormatters.Add(JsonFormatter);
                return mediaFormatters;
            }
        }

        protected MediaTypeFormatter JsonFormatter
        {
            get
            {
                // A fresh formatter is built on every access, all sharing the serializer's
                // settings. Requests and responses therefore use the same JSON rules.
                return new TelerikJsonMediaTypeFormatter { SerializerSettings = _serializer.SerializerSettings };
            }
        }
    }
}
