namespace Telerik.TestStudio.Shared.Communication.Interfaces
{
    /// <summary>
    /// Calls to the profiler service, which answers the base calls alone.
    /// </summary>
    public interface IProfilerCommunicationLayer : IBaseCommunicationLayer
    {
    }
}
