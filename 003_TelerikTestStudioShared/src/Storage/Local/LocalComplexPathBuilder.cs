using System.Collections.Generic;
using Telerik.TestStudio.Interfaces.Storage;
using Telerik.TestStudio.Interfaces.Storage.Local;

namespace Telerik.TestStudio.Shared.Storage.Local
{
    /// <summary>
    /// Implements IStoragePathBuilder for objects of complex content.
    /// For each Id (and thus models) in this collection, a directory exists within this collection.
    /// Within that directory, the following files can exist:
    /// {ID}.{EXTENSION} - model data
    /// </summary>
    public abstract class LocalComplexPathBuilder : IStoragePathBuilder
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
        protected LocalComplexPathBuilder(IFileReaderWriterSync fileReaderWriter, params string[] pathParts)
        {
            _fileReaderWriter = fileReaderWriter;
            // CollectionPathFormat is an abstract property read here during base construction, so
            // an override must not depend on fields the derived constructor has not yet set.
            CollectionPath = string.Format(CollectionPathFormat, pathParts);
        }

        /// <summary>
        /// Returns the fully qualified path of data for a specific object in this collection.
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns></returns>
        public virtual string GetItemPath(string id)
        {
            // Each item lives in its own folder named by the id, and the data file inside repeats
            // the id through FilenameFormat, giving CollectionPath/{id}/{file named from id}.
            return _fileReaderWriter.PathCombine(CollectionPath, id, string.Format(FilenameFormat, id));
        }

        /// <summary>
        /// Returns the fully qualified path of the deleteable storage. For complex
        /// storage objects, this is the parent directory that holds the various
        /// files for an individual item in the collection.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual string GetDeleteablePath(string id)
        {
            // Deleting an item removes the whole per-id folder, so every file stored beside the
            // data file goes with it.
            return _fileReaderWriter.PathCombine(CollectionPath, id);
        }

        /// <summary>
        /// Returns the data file paths of all objects in this collection
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<string> GetItemNames()
        {
            // Yields nothing when the collection folder is absent or is a reparse point, and
            // junction or symlink subfolders are skipped.
            var directories = _fileReaderWriter.GetDirectories(CollectionPath);
            foreach (var directory in directories)
            {
                var directoryName = _fileReaderWriter.GetFolderName(directory);
                // The data file name is rebuilt from the folder name, so only folders named by an
                // id map to valid item paths; the file itself is not checked for existence.
                var path = _fileReaderWriter.PathCombine(directory, string.Format(FilenameFormat, directoryName));
                yield return path;
            }
        }

        /// <summary>
        /// Creates a collection path if it does not exist
        /// </summary>
        /// <param name="data">The object that needs to be stored</param>
        public void CreateCollectionIfNotExists(IDataTransport data)
        {
            // Creates the per-item folder for this data's id, not just the collection folder, so
            // the item's files can be written straight away.
            string collectionDir = _fileReaderWriter.PathCombine(CollectionPath, data.Id.ToString());
            if (!_fileReaderWriter.DirectoryExists(collectionDir))
            {
                _fileReaderWriter.CreateDirectory(collectionDir);
            }
        }
    }
}
