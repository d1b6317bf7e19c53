/*
 * Holds storage bookkeeping for an item: last update time and author, schema, deleted flag and
 * attachment ids. Tag lies outside IStorageMetadata and carries any caller-defined object.
 */
using System;
using System.Collections.Generic;
using Telerik.TestStudio.Interfaces.Storage;

namespace Telerik.TestStudio.Shared.Storage
{
    public class StorageMetadata : IStorageMetadata
    {
        #region IStorageMetadata Members

        public DateTime LastUpdate { get; set; }
        public string LastUpdatedBy { get; set; }

        public string Schema { get; set; }
        public bool Deleted { get; set; }

        public IEnumerable<string> AttachmentIds { get; set; }

        #endregion

        public object Tag { get; set; }
    }
}
