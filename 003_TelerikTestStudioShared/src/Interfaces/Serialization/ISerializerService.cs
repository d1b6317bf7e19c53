using Newtonsoft.Json;

namespace Telerik.TestStudio.Interfaces.Serialization
{
    /// <summary>
    /// JSON serialization service handed in by the library's caller.
    /// </summary>
    public interface ISerializerService
    {
        /// <summary>
        /// Settings that the communication layers give their JSON formatter.
        /// </summary>
        JsonSerializerSettings SerializerSettings { get; }

        /// <summary>
        /// Reads an object of type T from JSON text.
        /// </summary>
        /// <param name="json">The JSON text.</param>
        /// <param name="useConverters">Whether the service's own converters take part in reading.</param>
        T DeserializeFromJSON<T>(string json, bool useConverters);
    }
}
