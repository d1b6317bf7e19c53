using System;
using System.Collections.Generic;

namespace Telerik.TestStudio.Shared.Communication.Transports
{
    /// <summary>
    /// The jobs that an abort cancelled.
    /// </summary>
    public class JobCancelResult
    {
        public List<Guid> CancelledJobIds { get; set; }
    }
}
