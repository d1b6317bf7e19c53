using System.Collections.Generic;
using Telerik.TestStudio.Interfaces.Serialization;

namespace Telerik.TestStudio.Shared.Serialization.Cloud
{
    /// <summary>
    /// Schema settings of a cloud collection: documents are written with the settings that the
    /// delegate returns, and no tokens are injected into query member paths.
    /// </summary>
    public class CloudTypeSerializationSchemaSettings : ISerializationSchemaSettings
    {
        private readonly JsonSerializerSettingsDelegate _settingsDelegate;
        private readonly Dictionary<string, string> _memberInjectionTokens = new Dictionary<string, string>();

        public CloudTypeSerializationSchemaSettings(JsonSerializerSettingsDelegate settingsDelegate)
        {
            _settingsDelegate = settingsDelegate;
        }

        public object SerializerSettings
        {
            get { return _settingsDelegate; }
        }

        public Dictionary<string, string> MemberInjectionTokens
        {
            get { return _memberInjectionTokens; }
        }
    }
}
