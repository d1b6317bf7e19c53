namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// The machine that a report comes from.
    /// </summary>
    public class MachineDetail
    {
        public string MachineName { get; set; }
    }
}
