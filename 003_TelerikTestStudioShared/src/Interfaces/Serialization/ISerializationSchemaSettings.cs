using System.Collections.Generic;

namespace Telerik.TestStudio.Interfaces.Serialization
{
    /// <summary>
    /// Returns the serializer settings to use for one kind of document.
    /// </summary>
    public delegate Newtonsoft.Json.JsonSerializerSettings JsonSerializerSettingsDelegate();

    /// <summary>
    /// Serialization settings of a storage schema: how its documents are written, and the tokens
    /// that the query builder injects into member paths.
    /// </summary>
    public interface ISerializationSchemaSettings
    {
        /// <summary>
        /// The settings source; the cloud session uses it when it is a <see cref="JsonSerializerSettingsDelegate"/>.
        /// </summary>
        object SerializerSettings { get; }

        /// <summary>
        /// Member name to the token that is put before its path in a query.
        /// </summary>
        Dictionary<string, string> MemberInjectionTokens { get; }
    }
}
