using System;
using System.Collections.Generic;

namespace Telerik.TestStudio.Interfaces.Storage
{
    /// <summary>
    /// A stored document: its data, its binary attachments and the storage's own fields.
    /// </summary>
    public interface IStorageDocument<U>
    {
        U Data { get; set; }

        IList<IBinaryStorageDocument> Attachments { get; set; }

        DateTime Created { get; set; }

        DateTime Modified { get; set; }

        Guid EntityID { get; set; }
    }
}
