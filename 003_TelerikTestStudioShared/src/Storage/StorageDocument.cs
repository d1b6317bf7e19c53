using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Telerik.TestStudio.Interfaces.Storage;

namespace Telerik.TestStudio.Shared.Storage
{
    /// <summary>
    /// A stored document as it is written to JSON: the data with the storage's own fields.
    /// Attachments travel beside the JSON, never in it.
    /// </summary>
    public class StorageDocument<U> : IStorageDocument<U> where U : class, IDataTransport
    {
        public U Data { get; set; }

        [JsonIgnore]
        public IList<IBinaryStorageDocument> Attachments { get; set; }

        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }

        public Guid EntityID { get; set; }
    }
}
