using System;
using Telerik.TestStudio.Interfaces.Serialization;
using Telerik.TestStudio.Shared.Communication.Interfaces;
using System.Net.Http;

namespace Telerik.TestStudio.Shared.Communication
{
    /// <summary>
    /// Defines wrapper for emitting the appropriate Http requests to the Profiler
    /// </summary>
    public class ProfilerCommunicationLayer : BaseCommunicationLayer, IProfilerCommunicationLayer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfilerCommunicationLayer"/> class.
        /// </summary>
        /// <param name="profilerUri">The profiler URI.</param>
        /// <param name="serializer">The serializer.</param>
        /// <param name="httpClient">The HTTP client.</param>
        /// <param name="exceptionMapper">A <see cref="IStatusCodeToExceptionMapper" /> instance used to map exceptions </param>
        public ProfilerCommunicationLayer(Uri profilerUri, ISerializerService serializer, HttpClient httpClient, IStatusCodeToExceptionMapper exceptionMapper) :
            base(profilerUri, serializer, httpClient, exceptionMapper) { }
    }
}
