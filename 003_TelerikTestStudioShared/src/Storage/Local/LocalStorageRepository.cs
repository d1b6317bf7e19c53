/*
 * Keeps documents on local disk, one JSON file per document, at a path the path builder derives
 * from the document's Data.Id. Reads go through LoadLocalDocumentAsync, which turns a missing,
 * unreadable or unparsable file into null. Queries load every file in the collection and then
 * filter in memory. Add makes sure the collection exists and then calls Update, which serializes
 * the entity and overwrites its file. Delete removes the file the path builder marks as
 * deleteable.
 */
using System.Threading.Tasks;

using Telerik.TestStudio.Interfaces;
using Telerik.TestStudio.Interfaces.Storage;
using Telerik.TestStudio.Interfaces.Storage.Local;
using Telerik.TestStudio.Interfaces.Serialization;

using Newtonsoft.Json;

using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Telerik.TestStudio.Shared.Storage.Local
{
    public class LocalStorageRepository<T, U> :    IStorageRepository<T>
                                        where T :  class, IStorageDocument<U>
                                        where U :  class, IDataTransport
    {
        #region Fields

        readonly IStoragePathBuilder _pathBuilder;
        /// <summary>
        /// Optional; when null, loading falls back to Newtonsoft's JsonConvert defaults.
        /// </summary>
        readonly Func<ISerializerService> _serializerFactory;
        readonly IFileReaderWriterSync _fileReaderWriter;
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns null rather than throwing. Exceptions from reading or deserializing are only
        /// written to the debugger log.
        /// </summary>
        async Task<T> LoadLocalDocumentAsync(string file)
        {
            if (!_fileReaderWriter.FileExists(file))
                return null;

            try
            {
                var json = await _fileReaderWriter.ReadFileAsync(file);

                 if (_serializerFactory != null)
                {
                    var serializer = _serializerFactory();
                    // The JSON always becomes a StorageDocument<U>, so the "as T" cast yields null
                    // unless T is StorageDocument<U> or a type it derives from or implements.
                    var doc = serializer.DeserializeFromJSON<StorageDocument<U>>(json, true);

                    return doc as T;
                }
                else
                {
                    var doc = JsonConvert.DeserializeObject<StorageDocument<U>>(json);
                    return doc as T;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Log(1, "Telerik.TestStudio.Shared.LocalStorageRepository", ex.StackTrace);
            }

            return null;
        }

        #endregion

        public LocalStorageRepository(          IFileReaderWriterSync fileReaderWriter,
                                                IStoragePathBuilder pathBuilder, 
                                                Func<ISerializerService> serializerFactory = null)
        {
            _fileReaderWriter = fileReaderWriter;

            _pathBuilder = pathBuilder;
            _serializerFactory = serializerFactory;            
        }

        #region IStorageRepository

        #region GetAll Implementation

        public async Task<IQueryable<T>> All()
        {
            return await All(CancellationToken.None);
        }

        public async Task<IQueryable<T>> All(CancellationToken token)
        {
            var ret = new List<T>();

            // If the collection directory is missing, the result is an empty queryable rather than
            // an error.
            if (_fileReaderWriter.DirectoryExists(_pathBuilder.CollectionPath))
            {
                try
                {
                    // Each file is awaited one after another. A file that yields null is skipped.
                    // An exception thrown while enumerating ends the loop, and the documents
                    // loaded up to then are returned.
                    foreach (var file in _pathBuilder.GetItemNames())
                    {
                        var result = await LoadLocalDocumentAsync(file);
                        if (result != null)
                            ret.Add(result);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debugger.Log(1, "Telerik.TestStudio.Shared.LocalStorageRepository", ex.StackTrace);
                }
            }

            return ret.AsQueryable<T>();
        }

        public async Task<IQueryable<T>> All(Expression<Func<T, bool>> criteria)
        {
            return await All(criteria, CancellationToken.None);
        }

        public async Task<IQueryable<T>> All(Expression<Func<T, bool>> criteria, CancellationToken token)
        {
            // Filtering happens after every document is loaded, so the cost grows with the
            // collection size however selective the criteria are.
            var result = await All();
            return result.Where(criteria);
        }

        #endregion

        #region GetSingle Implementation

        public async Task<T> GetById(string id)
        {
            return await GetById(id, CancellationToken.None);
        }

        public async Task<T> GetById(string id, CancellationToken token)
        {
            // The id is mapped straight to a file path, so an unknown id gives null without
            // scanning the collection.
            var path = _pathBuilder.GetItemPath(id);
            var result = await LoadLocalDocumentAsync(path);

            return result;
        }

        public async Task<T> GetSingle(Expression<Func<T, bool>> criteria)
        {
            return await GetSingle(criteria, CancellationToken.None);
        }

        public async Task<T> GetSingle(Expression<Func<T, bool>> criteria, CancellationToken token)
        {
            var all = await All(criteria);

            // The first match depends on the order GetItemNames yields files, and the result is
            // null when nothing matches.
            return all.FirstOrDefault();
        }

        #endregion

        #region Add Implementation

        public async Task Add(T entity)
        {
            await Add(entity, CancellationToken.None);
        }

        public async Task Add(T entity, CancellationToken token)
        {
            // The collection is created from the entity's Data before the write. Because Update
            // overwrites, adding an entity whose id already exists replaces the stored file.
            _pathBuilder.CreateCollectionIfNotExists(entity.Data);
            await Update(entity);
        }

        public async Task Add(IEnumerable<T> entities)
        {
            await Add(entities, CancellationToken.None);
        }

        public async Task Add(IEnumerable<T> entities, CancellationToken token)
        {
            foreach (var entity in entities)
            {
                // Entities are added one at a time in sequence, so a failure leaves the earlier
                // ones written and skips the rest.
                await Add(entity);
            }
        }

        #endregion

        #region Update Implementation

        public async Task Update(T entity)
        {
            await Update(entity, CancellationToken.None);
        }

        public async Task Update(T entity, CancellationToken token)
        {
            // Writing always uses JsonConvert even when a serializer factory was supplied; only
            // reading uses the factory. The whole entity is serialized, not just Data.
            string json = JsonConvert.SerializeObject (entity);
            // Data.Id.ToString() is the file key, so it must produce the same text that GetById
            // receives for the document to be found again.
            var path = _pathBuilder.GetItemPath(entity.Data.Id.ToString());            

            await _fileReaderWriter.WriteFileAsync(path, json);
        }

        public async Task Update(IEnumerable<T> entities)
        {
            await Update(entities, CancellationToken.None);
        }

        public async Task Update(IEnumerable<T> entities, CancellationToken token)
        {
            foreach (var entity in entities)
            {
                // Writes run sequentially, and an exception stops the remaining entities from
                // being written.
                await Update(entity);
            }
        }

        #endregion

        #region Remove Implementation

        public Task Delete(T entity)
        {
            return Delete(entity, CancellationToken.None);
        }

        public Task Delete(T entity, CancellationToken token)
        {
            // The path comes from GetDeleteablePath, not GetItemPath. The work runs synchronously,
            // and a completed task is returned from TaskEx.FromResult.
            var path = _pathBuilder.GetDeleteablePath(entity.Data.Id.ToString());
            _fileReaderWriter.Delete(path);
            return TaskEx.FromResult(0);
        }

        #endregion

        #endregion
    }
}
