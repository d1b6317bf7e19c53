using Telerik.TestStudio.Interfaces.Storage;

namespace Telerik.TestStudio.Shared.Storage.Local
{
    /// <summary>
    /// The repository session of local storage, which needs no connection.
    /// </summary>
    public class LocalStorageSession : IRepositorySession
    {
    }
}
