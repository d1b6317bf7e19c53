namespace Telerik.TestStudio.Interfaces.Storage
{
    /// <summary>
    /// A session over a document repository.
    /// </summary>
    public interface IRepositorySession
    {
    }
}
