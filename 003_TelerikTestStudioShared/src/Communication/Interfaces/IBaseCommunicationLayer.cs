using System;
using System.Threading.Tasks;
using Telerik.TestStudio.Shared.Communication.Transports;

namespace Telerik.TestStudio.Shared.Communication.Interfaces
{
    /// <summary>
    /// Calls that every service answers: ping, version, its log, and shutdown.
    /// </summary>
    public interface IBaseCommunicationLayer
    {
        Uri Uri { get; }
        Task<bool> LogEnabled();
        Task<long?> LogSize();
        Task ClearLog();
        Task EnableLog();
        Task DisableLog();
        Task<string> GetShadowCopiedLogFileName();
        Task<ServiceVersion> GetVersion();
        Task<string> Ping();
        Task<bool> Kill();
    }
}
