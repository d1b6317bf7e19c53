namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// The states of a drone, a machine that runs tests.
    /// </summary>
    public enum DroneState
    {
        Ready,
        Busy,
        Offline
    }
}
