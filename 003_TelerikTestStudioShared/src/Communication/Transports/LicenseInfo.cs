namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// The licence state that the execution manager reports.
    /// </summary>
    public class LicenseInfo
    {
        public bool IsLicensed { get; set; }
    }
}
