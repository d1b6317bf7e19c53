using System;

namespace Telerik.TestStudio.Interfaces.Storage
{
    /// <summary>
    /// Data that a storage document carries; its Id names the document's file locally.
    /// </summary>
    public interface IDataTransport
    {
        Guid Id { get; }
    }
}
