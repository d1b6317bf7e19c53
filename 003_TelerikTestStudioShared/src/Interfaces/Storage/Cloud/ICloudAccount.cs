namespace Telerik.TestStudio.Interfaces.Storage.Cloud
{
    /// <summary>
    /// Entitlements of a cloud account.
    /// </summary>
    public enum CloudEntitlementID
    {
        CloudStorage = 1
    }

    /// <summary>
    /// A cloud account and what it may use.
    /// </summary>
    public interface ICloudAccount
    {
        bool IsAuthorizedForCloudStorage();
    }
}
