using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Telerik.TestStudio.Interfaces.Serialization;
using Telerik.TestStudio.Interfaces.Storage;
using Telerik.TestStudio.Interfaces.Storage.Cloud;
using Telerik.TestStudio.Shared.Serialization;
using Telerik.TestStudio.Shared.Serialization.Cloud;
using Telerik.TestStudio.Shared.Storage.Converters;
using Telerik.TestStudio.Shared.Communication;
using System.Diagnostics;
using System.Net.Http.Formatting;
using System.Linq.Expressions;

namespace Telerik.TestStudio.Shared.Storage.Cloud
{
    /// <summary>
    /// Repository over one cloud collection whose items are T documents carrying U payloads. Each
    /// instance is bound to a single collection URI and schema, both fixed at construction.
    /// </summary>
    public class CloudStorageRepository<T, U> : IStorageRepository<T> where T : class,IStorageDocument<U> where U : class,IDataTransport
    {
        private const string ISO8601 = "yyyy-MM-ddTHH:mmm:ssss.fffZ";
        private readonly ICloudStorageSession _repositorySession;
        private readonly string _collectionPath;
        private readonly JsonConverter _extraConverter = new StorageDocumentConverter<T, U>();
        private IEnumerable<T> _collection;

        private readonly string _schema;
        private readonly ISerializationSchemaSettings _schemaSettings;
        private readonly JsonSerializerSettingsDelegate _getSerializationSettings;
        private readonly List<string> _fieldsList;

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="repositorySession"></param>
        public CloudStorageRepository(ICloudStorageSession repositorySession, string collectionName, string schema, List<string> fieldsList = null, JsonSerializerSettingsDelegate getSerializationDelegate = null)
        {
            this._repositorySession = repositorySession;

            Uri baseUri = new Uri(this._repositorySession.RepositoryUri.TrimEnd(new char[] { '/' }) + "/");
            Uri collectionUri = new Uri(baseUri, collectionName);
            this._collectionPath = collectionUri.ToString();

            this._schema = schema;
            this._fieldsList = fieldsList;
            this._getSerializationSettings = getSerializationDelegate;
            if (this._getSerializationSettings != null)
            {
                // Schema settings exist only when a serializer delegate is supplied. Otherwise
                // they stay null and null is passed on to the session.
                this._schemaSettings = new CloudTypeSerializationSchemaSettings(this._getSerializationSettings);
            }
        }
        
        /// <summary>
        ///  Gets a formatter to read JSON data
        /// </summary>
        /// <returns></returns>
        private MediaTypeFormatter GetJsonFormatter(bool doCustomSerialization = true)
        {
            var formatter = new TelerikJsonMediaTypeFormatter();

            if (doCustomSerialization)
            {
                // Switch to derived serializer settings
                if (_getSerializationSettings != null)
                {
                    // This replaces the formatter's default settings object entirely, so the
                    // converter below is added to the delegate's settings.
                    formatter.SerializerSettings = _getSerializationSettings();
                }
            }

            // The converter is added after any settings swap, so both the default and the derived
            // settings carry it.
            formatter.SerializerSettings.Converters.Add(this._extraConverter);

            return formatter;
        }

        /// <summary>
        /// Gets the content of multipart-mixed response
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <param name="responseClient"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        private async Task<V> GetMultipartContentAsync<V>(HttpContent content, bool doCustomSerialization = true)
        {
            // Create a JSON/BSON formatter from our settings
            var formatter = this.GetJsonFormatter(doCustomSerialization);

            // Read the content as multipart content
            var multiPartContent = await content.ReadAsMultipartAsync();

            // Find the document within the multipart fragments
            V result = default(V);

            // The same list instance is assigned to the document. Attachments that come after the
            // JSON part in the stream are still seen on the document, because the list is shared
            // and not copied.
            var docAttachments = new List<IBinaryStorageDocument>();
            foreach (var item in multiPartContent.Contents)
            {
                // Only JSON parts are read as the document. If several are present, the last one
                // read becomes the result.
                if (item.Headers.ContentType.MediaType == MediaTypes.ApplicationJson)
                {
                    var documents = new List<MediaTypeFormatter>();
                    documents.Add(formatter);
                    result = await item.ReadAsAsync<V>(documents);

                    // Attachments are set only when a single T is read. When V is a collection of
                    // T, non-JSON parts are read but not attached to anything.
                    if (typeof(V) == typeof(T))
                    {
                        (result as T).Attachments = docAttachments;
                    }
                }
                else
                {
                    // Everything else is an attachment
                    var attachment = new CloudBinaryStorageDocument();
                    attachment.ContentType = item.Headers.ContentType.MediaType;
                    // Every non-JSON part must carry a Content-Disposition header with a file
                    // name. The surrounding double quotes of a quoted file name are stripped here.
                    attachment.Filename = item.Headers.ContentDisposition.FileName.Trim(new char[] { '"' });
                    // The attachment holds the part's stream, so it must be read before the
                    // response content is disposed.
                    attachment.StreamData = await item.ReadAsStreamAsync();

                    // add to collection
                    docAttachments.Add(attachment);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the http content asynchronously
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <param name="content"></param>
        /// <returns></returns>
        private async Task<V> GetContentAsync<V>(HttpContent content, bool doCustomSerialization = true)
        {
            // This stays default, null for reference types, if nothing is read.
            V result = default(V);

            // Determine if this is multipart mixed content
            if (content.IsMimeMultipartContent())
            {
                // Handle all content from multipart-mixed response
                result = await this.GetMultipartContentAsync<V>(content, doCustomSerialization);
            }
            else
            {
                var documents = new List<MediaTypeFormatter>();
                documents.Add(this.GetJsonFormatter(doCustomSerialization));
                result = await content.ReadAsAsync<V>(documents);
            }

            return result;
        }

        /// <summary>
        /// Creates a string content from a JSON serialized object
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private StringContent CreateJsonContent(string content)
        {
            // The body is always sent as UTF-8 with the JSON media type.
            return new StringContent(content, Encoding.UTF8, MediaTypes.ApplicationJson);
        }

        /// <summary>
        /// Performs a Get request on the specified uri and returns the response
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<IQueryable<T>> All()
        {
            return await this.All(default(CancellationToken));
        }

        /// <summary>
        /// Performs a Get request on the specified uri and returns the response
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<IQueryable<T>> All(CancellationToken token)
        {
            try
            {
                var uriBuilder = new UriBuilder(_collectionPath);

                // Apply the schema query string
                uriBuilder.Query = "includeDeleted=false&take=0&schema=" + this._schema;

                // A null response means the connection failed, not that the server answered. The
                // caller gets an empty collection.
                HttpResponseMessage response = await this._repositorySession.GetResponse<T, U>(HttpMethod.Get, uriBuilder.ToString(), token, default(T), _fieldsList, null, null);

                if (response == null)
                {
                    Debugger.Log(1, "CloudStorageRepository.All", "response is null due to a hardware connnection error.");
                    return new List<T>().AsQueryable();
                }

                // Automatically throw an exception if otherwise vanilla http errors occur
                response.EnsureSuccessStatusCode();

                // Read content as fragments
                var content = await this.GetContentAsync<IEnumerable<T>>(response.Content);

                if (content == null)
                {
                    // No work, just return an empty collection
                    return new List<T>().AsQueryable();
                }

                // This keeps the last successful fetch. The returned queryable is an in-memory
                // LINQ query over it, not a server query.
                this._collection = content;
            }
            catch (Exception e)
            {
                Debugger.Log(1, "CloudStorageRepository.All", e.Message);
                // Any failure, including a non-success status or cancellation, yields an empty
                // collection instead of an exception. Callers cannot tell a failure from an empty
                // result.
                return new List<T>().AsQueryable();
            }

            return this._collection.AsQueryable();
        }

        /// <summary>
        /// Performs a Get request on the specified uri and returns the response
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<IQueryable<T>> All(Expression<Func<T, bool>> criteria)
        {
            return await this.All(criteria, default(CancellationToken));
        }

        /// <summary>
        /// Performs a Get request on the specified uri and returns the response
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<IQueryable<T>> All(Expression<Func<T, bool>> criteria, CancellationToken token)
        {
            try
            {
                var uriBuilder = new UriBuilder(this._collectionPath);

                // Apply the schema query string
                uriBuilder.Query = "includeDeleted=false&take=0&schema=" + this._schema;

                // The criteria and schema settings are handed to the session so the filter can be
                // applied by the service rather than locally.
                HttpResponseMessage response = await this._repositorySession.GetResponse<T, U>(HttpMethod.Get, uriBuilder.ToString(), token, default(T), _fieldsList, this._schemaSettings, criteria);

                if (response == null)
                {
                    Debugger.Log(1, "CloudStorageRepository.All(criteria)", "response is null due to a hardware connnection error.");
                    return new List<T>().AsQueryable();
                }

                // Automatically throw an exception if otherwise vanilla http errors occur
                response.EnsureSuccessStatusCode();

                // Read content
                var content = await this.GetContentAsync<IEnumerable<T>>(response.Content);

                if (content == null)
                {
                    // No work, just return an empty collection
                    return new List<T>().AsQueryable();
                }

                this._collection = content;
            }
            catch (Exception e)
            {
                Debugger.Log(1, "CloudStorageRepository.All(criteria)", e.Message);
                return new List<T>().AsQueryable();
            }

            return this._collection.AsQueryable();
        }

        /// <summary>
        /// Performs a Get request on the specified uri and returns the response
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<T> GetById(string id)
        {
            return await this.GetById(id, default(CancellationToken));
        }

        /// <summary>
        /// Performs a Get request on the specified uri and returns the response
        /// </summary>
        /// <param name="id"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<T> GetById(string id, CancellationToken token)
        {
            try
            {
                // The trailing slash makes the id append as a new segment. For example,
                // ".../tests/" with id "42" gives ".../tests/42".
                Uri collectionUri = new Uri(this._collectionPath + "/");
                Uri itemUri = new Uri(collectionUri, id);

                HttpResponseMessage response = await this._repositorySession.GetResponse<T, U>(HttpMethod.Get, itemUri.ToString(), token, default(T), _fieldsList, null, null);

                if (response == null)
                {
                    Debugger.Log(1, "CloudStorageRepository.GetById", "response is null due to a hardware connnection error.");
                    return default(T);
                }

                // Automatically throw an exception if otherwise vanilla http errors occur
                response.EnsureSuccessStatusCode();

                // Read content
                var result = await this.GetContentAsync<T>(response.Content);

                return result;
            }
            catch (Exception e)
            {
                Debugger.Log(1, "CloudStorageRepository.GetById", e.Message);
                // On any failure, including a non-success status, the result is null rather than
                // an exception.
                return default(T);
            }
        }

        /// <summary>
        /// Performs a Get request on the specified uri and returns the response
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<T> GetSingle(Expression<Func<T, bool>> criteria)
        {
            return await this.GetSingle(criteria, default(CancellationToken));
        }

        /// <summary>
        /// Performs a Get request on the specified uri and returns the response
        /// </summary>
        /// <param name="id"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<T> GetSingle(Expression<Func<T, bool>> criteria, CancellationToken token)
        {
            // Because All swallows errors, a failed request and a filter with no match both end in
            // null here.
            var collectionResult = await this.All(criteria, token);

            // Server side filtering will reduce the collection to one document
            if (collectionResult != null)
            {
                // Only the first match is returned. Any further matches are dropped without
                // notice.
                var singleResult = collectionResult.FirstOrDefault();

                return singleResult;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Performs a Post request to the specified uri and returns the response
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public async Task Add(T entity)
        {
            await this.Add(entity, CancellationToken.None);
        }

        /// <summary>
        /// Performs a Post request to the specified uri and returns the response
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public async Task Add(T entity, CancellationToken token)
        {
            // Set default properties which may not have been set prior to adding to respository
            entity.Created = DateTime.UtcNow;
            // The two timestamps come from separate clock reads and may differ slightly.
            entity.Modified = DateTime.UtcNow;

            Uri itemUri = new Uri(this._collectionPath + "/");

            var uriBuilder = new UriBuilder(itemUri);

            // Apply the schema query string
            uriBuilder.Query = "schema=" + this._schema;

            HttpResponseMessage response = null;
            try 
            {
                // An exception from the session goes on to the caller.
                response = await this._repositorySession.GetResponse<T, U>(HttpMethod.Post, uriBuilder.ToString(), token, entity, _fieldsList);
            }
            catch (Exception)
            {
                // Already logged by GetResponse
                throw;
            }

            if (response == null)
            {
                throw new HttpRequestException("CloudStorageRepository.Add: response is null due to a hardware connnection error.");
            }

            // Automatically throw an exception if otherwise vanilla http errors occur
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Performs a Post request to the specified uri and returns the response
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public async Task Add(IEnumerable<T> entities)
        {
            await this.Add(entities, CancellationToken.None);
        }

        /// <summary>
        /// Performs a Post request to the specified uri and returns the response
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public async Task Add(IEnumerable<T> entities, CancellationToken token)
        {
            var uriBuilder = new UriBuilder(this._collectionPath);

            // Apply the schema query string
            uriBuilder.Query = "schema=" + this._schema;

            HttpResponseMessage response = null;
            try 
            {
                // The whole sequence goes out in one request. Entities are not stamped with
                // Created or Modified here, unlike the single Add.
                response = await this._repositorySession.GetBulkPostResponse<T, U>(HttpMethod.Post, uriBuilder.ToString(), token, entities, _fieldsList, this._schemaSettings);
            }
            catch (Exception)
            {
                // Already logged by GetResponse, but... response will be null
            }

            // A null response ends the bulk add silently after logging, with no exception.
            if (response == null)
            {
                Debugger.Log(1, "CloudStorageRepository.Add bulk", "response is null due to a hardware connnection error.");
                return;
            }

            // Statuses for which IsBulkPost is true are accepted as they are. Only other statuses
            // go through the success check.
            if (!response.StatusCode.IsBulkPost())
            {
                // Automatically throw an exception if otherwise vanilla http errors occur
                response.EnsureSuccessStatusCode();
            }
        }

        /// <summary>
        /// Performs a Put request to the specified uri and returns the response
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task Update(T entity)
        {
            await this.Update(entity, CancellationToken.None);
        }

        /// <summary>
        /// Performs a Put request to the specified uri and returns the response
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task Update(T entity, CancellationToken token)
        {
            // Modified is stamped before sending, so the server receives the new time.
            entity.Modified = DateTime.UtcNow;

            Uri collectionUri = new Uri(this._collectionPath + "/");
            Uri itemUri = new Uri(collectionUri, entity.EntityID.ToString());

            var uriBuilder = new UriBuilder(itemUri);

            // Apply the schema query string
            uriBuilder.Query = "schema=" + this._schema;

            HttpResponseMessage response = null;
            try 
            {
                response = await this._repositorySession.GetResponse<T, U>(HttpMethod.Put, uriBuilder.ToString(), token, entity, _fieldsList);
            }
            catch (Exception)
            {
                // Already logged by GetResponse
                throw;
            }

            if (response == null)
            {
                throw new HttpRequestException("CloudStorageRepository.Update: response is null due to a hardware connnection error.");
            }

            // Automatically throw an exception if otherwise vanilla http errors occur
            response.EnsureSuccessStatusCode();

            // Read content
            var result = await this.GetContentAsync<T>(response.Content, false);

            if (result != null)
            {
                entity = result;
            }
        }

        private class DummyRootNodeForUpdates
        {
            public IEnumerable<T> UpdatedDocuments { get; set; }
        }

        /// <summary>
        /// Performs a Put request to the specified uri and returns the response
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        public async Task Update(IEnumerable<T> entities)
        {
            await this.Update(entities, CancellationToken.None);
        }

        /// <summary>
        /// Performs a Put request to the specified uri and returns the response
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task Update(IEnumerable<T> entities, CancellationToken token)
        {
            // Updates run one request at a time, in sequence order. The first failure stops the
            // remaining ones, and entities already updated stay updated.
            foreach (var entity in entities)
            {
                await this.Update(entity, token);
            }
        }

        /// <summary>
        /// Performs a Delete request on the specified uri and return the response
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public async Task Delete(T entity)
        {
            await this.Delete(entity, CancellationToken.None);
        }

        /// <summary>
        /// Performs a Delete request on the specified uri and return the response
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task Delete(T entity, CancellationToken token)
        {
            Uri collectionUri = new Uri(this._collectionPath + "/");
            Uri itemUri = new Uri(collectionUri, entity.EntityID.ToString());

            var uriBuilder = new UriBuilder(itemUri);

            // Apply the schema query string
            uriBuilder.Query = "schema=" + this._schema;

            HttpResponseMessage response = null;
            try 
            {
                response = await this._repositorySession.GetResponse<T, U>(HttpMethod.Delete, uriBuilder.ToString(), token);
            }
            catch (Exception)
            {
                // Already logged by GetResponse, but... response will be null
            }

            // A null response makes the delete return silently. Only a response with an error
            // status throws.
            if (response == null)
            {
                return;
            }

            // Automatically throw an exception if otherwise vanilla http errors occur
            response.EnsureSuccessStatusCode();
        }
    }
}
