/*
 * Declares the bookkeeping kept with each document: last change time and author, schema, a
 * deletion flag and attachment ids.
 */
using System;
using System.Collections.Generic;

namespace Telerik.TestStudio.Interfaces.Storage
{
    /// <summary>
    /// Metadata saved with a document.
    /// </summary>
    public interface IStorageMetadata
    {
        DateTime LastUpdate { get; set; }
        string LastUpdatedBy { get; set; }

        string Schema { get; set; }
        bool Deleted { get; set; }

        IEnumerable<string> AttachmentIds { get; set; }
    }
}
