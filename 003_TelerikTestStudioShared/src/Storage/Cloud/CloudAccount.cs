/*
 * Cloud account data: a token and a list of entitlement ids. IsAuthorizedForCloudStorage checks
 * the list for the cloud storage entitlement.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.TestStudio.Interfaces.Storage.Cloud;

namespace Telerik.TestStudio.Shared.Storage.Cloud
{
    public class EntitlementObject
    {
        public int EntitlementId { get; set; }
    }

    public class CloudAccount : ICloudAccount
    {
        public string CloudToken { get; set; }
        public IList<EntitlementObject> Entitlements { get; set; }

        public bool IsAuthorizedForCloudStorage()
        {
            // A null list counts as not authorized, and an empty list also gives false through
            // Any.
            if (Entitlements != null)
            {
                bool isAuthorizedForCloudStorage = Entitlements.Any(e => e.EntitlementId == (int)CloudEntitlementID.CloudStorage);
                return isAuthorizedForCloudStorage;
            }

            return false;
        }
    }
}
