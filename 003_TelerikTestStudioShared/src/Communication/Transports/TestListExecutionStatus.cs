using System;

namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// The run of a queued job.
    /// </summary>
    public class TestListExecutionStatus
    {
        public Guid JobId { get; set; }

        public string State { get; set; }
    }
}
