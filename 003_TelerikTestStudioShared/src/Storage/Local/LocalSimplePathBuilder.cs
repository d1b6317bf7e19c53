using System.Collections.Generic;
using Telerik.TestStudio.Interfaces.Storage;
using Telerik.TestStudio.Interfaces.Storage.Local;

namespace Telerik.TestStudio.Shared.Storage.Local
{
    /// <summary>
    /// Implements IStoragePathBuilder for objects of a simple nature to store.
    /// This represents the collection of the simpleton (ie, one file per data object).
    /// </summary>
    public abstract class LocalSimplePathBuilder : IStoragePathBuilder
    {
        /// <summary>
        /// The path of the collection.
        /// </summary>
        public string CollectionPath { get; private set; }

        /// <summary>
        /// The format of the collection path.
        /// </summary>
        protected abstract string CollectionPathFormat { get; }

        /// <summary>
        /// Format of the data file
        /// </summary>
        protected abstract string FilenameFormat { get; }

        /// <summary>
        /// The file reader and writer aide object
        /// </summary>
        protected readonly IFileReaderWriterSync _fileReaderWriter;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileReaderWriter">A file reader/writer.</param>
        /// <param name="pathParts">Parts for the collection path format</param>
        protected LocalSimplePathBuilder(IFileReaderWriterSync fileReaderWriter, params string[] pathParts)
        {
            _fileReaderWriter = fileReaderWriter;
            // Format placeholders in CollectionPathFormat are filled from pathParts in order;
            // fewer parts than placeholders throws a FormatException.
            CollectionPath = string.Format(CollectionPathFormat, pathParts);
        }

        /// <summary>
        /// Returns the fully qualified path of data for a specific object in this collection.
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns></returns>
        public virtual string GetItemPath(string id)
        {
            // All items share one flat folder, one file per id, named through FilenameFormat.
            return _fileReaderWriter.PathCombine(CollectionPath, string.Format(FilenameFormat, id));
        }

        /// <summary>
        /// Returns the fully qualified path of the deleteable storage. For simple
        /// storage objects, this is simply the file path of the item in the collection.
        /// as each item's data is contained in a single file.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual string GetDeleteablePath(string id)
        {
            // An item is a single file, so deleting it means deleting only that file.
            return GetItemPath(id);
        }

        /// <summary>
        /// Returns the file paths of all objects in this collection
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<string> GetItemNames()
        {
            // Returns every file in the folder regardless of name, so stray files show up as
            // items; a missing folder throws from Directory.GetFiles.
            foreach (var file in _fileReaderWriter.GetFiles(CollectionPath))
            {
                yield return file;
            }
        }

        /// <summary>
        /// Creates a collection path if it does not exist
        /// </summary>
        /// <param name="data">The object that needs to be stored</param>
        public void CreateCollectionIfNotExists(IDataTransport data)
        {
            // Only the shared collection folder is needed here; the data argument does not affect
            // the path.
            string collectionDir = CollectionPath;
            if (!_fileReaderWriter.DirectoryExists(collectionDir))
            {
                _fileReaderWriter.CreateDirectory(collectionDir);
            }
        }
    }
}
