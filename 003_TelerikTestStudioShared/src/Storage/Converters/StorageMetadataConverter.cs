/*
 * A JSON converter that claims every type and reads each value as T with a static serializer built
 * from default settings, so reads ignore the caller's settings and converters.
 */
using System;
using Newtonsoft.Json;
using Telerik.TestStudio.Interfaces.Serialization;
using Telerik.TestStudio.Interfaces.Storage;

namespace Telerik.TestStudio.Shared.Storage.Converters
{
    public class StorageMetadataConverter<T> : JsonConverter
    {
        static JsonSerializer _defaultSerializer = JsonSerializer.Create(new JsonSerializerSettings());

        public override bool CanConvert(Type objectType)
        {
            return true; // for local files
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Returns a T whatever objectType is asked for, since CanConvert accepts all types.
            return StorageMetadataConverter<T>._defaultSerializer.Deserialize<T>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
