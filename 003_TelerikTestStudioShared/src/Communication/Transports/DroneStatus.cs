namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// What the execution manager knows of a drone.
    /// </summary>
    public class DroneStatus
    {
        public DroneState State { get; set; }
    }
}
