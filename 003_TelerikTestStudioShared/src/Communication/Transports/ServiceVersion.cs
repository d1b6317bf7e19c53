namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// The version of a service.
    /// </summary>
    public class ServiceVersion
    {
        public string Version { get; set; }
    }
}
