namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// A process running on a machine, and the port it is bound to.
    /// </summary>
    public class ProcessInformation
    {
        public string Name { get; set; }

        public int Port { get; set; }
    }
}
