using System;

namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// A test list job that the execution manager queues and runs.
    /// </summary>
    public class Job
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
