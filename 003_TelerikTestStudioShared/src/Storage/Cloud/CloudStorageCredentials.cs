/*
 * Carries a storage service URI and a factory that turns it into an ICloudStorageSession;
 * CreateStorageSession calls the factory with the current StorageUri.
 */
using System;
using Newtonsoft.Json;
using Telerik.TestStudio.Interfaces.Storage.Cloud;

namespace Telerik.TestStudio.Shared.Storage.Cloud
{
    public class CloudStorageCredentials
    {
        public Uri StorageUri { get; set; }

        /// <summary>
        /// Kept out of JSON, so only the URI is serialized; creating through the parameterless
        /// constructor restores the default factory.
        /// </summary>
        [JsonIgnore]
        public Func<Uri, ICloudStorageSession> StorageSessionFactory { get; set; }

        public CloudStorageCredentials()
        {
            StorageSessionFactory = uri => new CloudStorageSession(uri);
        }

        public CloudStorageCredentials(Uri storageServiceUri)
            : this()
        {
            StorageUri = storageServiceUri;
        }

        public ICloudStorageSession CreateStorageSession()
        {
            ICloudStorageSession session = StorageSessionFactory(StorageUri);
            
            return session;
        }
    }
}
