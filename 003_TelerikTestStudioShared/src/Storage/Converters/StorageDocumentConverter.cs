/*
 * Lets Json.NET read properties declared as the interface IStorageDocument<U> by deserializing
 * them into the concrete StorageDocument<U> class; writing hands the value back to the calling
 * serializer.
 */
using System;
using Newtonsoft.Json;
using Telerik.TestStudio.Interfaces.Serialization;
using Telerik.TestStudio.Interfaces.Storage;

namespace Telerik.TestStudio.Shared.Storage.Converters
{
    public class StorageDocumentConverter<T, U> : JsonConverter
        where T : IStorageDocument<U>
        where U : class, IDataTransport
    {
        public override bool CanConvert(Type objectType)
        {
            var typeToBeCheckAgainst = typeof (IStorageDocument<U>);
            // Only an exact type match counts, so a property typed as the concrete
            // StorageDocument<U> is not claimed here and gets default handling.
            var result = objectType.Equals(typeToBeCheckAgainst);

            return result;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return serializer.Deserialize<StorageDocument<U>>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
