using System.Collections.Generic;

namespace Telerik.TestStudio.Interfaces.Storage
{
    /// <summary>
    /// Lays out a collection of documents as files under one folder.
    /// </summary>
    public interface IStoragePathBuilder
    {
        /// <summary>
        /// The folder of the collection.
        /// </summary>
        string CollectionPath { get; }

        /// <summary>
        /// The data file of the item with this id.
        /// </summary>
        string GetItemPath(string id);

        /// <summary>
        /// What is removed when the item with this id is deleted.
        /// </summary>
        string GetDeleteablePath(string id);

        /// <summary>
        /// The data files of every item in the collection.
        /// </summary>
        IEnumerable<string> GetItemNames();

        /// <summary>
        /// Creates the folders that the data needs, if missing.
        /// </summary>
        void CreateCollectionIfNotExists(IDataTransport data);
    }
}
