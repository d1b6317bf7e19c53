/*
 * Builds Json.NET property contracts that follow a Web API media type formatter's required-member
 * rules. Each property that base.CreateProperty builds is passed to ConfigureProperty. There,
 * members the formatter's RequiredMemberSelector reports as required become Required.AllowNull and
 * are written even when null or default.
 */
using System.Net.Http.Formatting;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Telerik.TestStudio.Shared.Serialization
{
    public class TelerikJsonContractResolver : DefaultContractResolver
    {
        private readonly MediaTypeFormatter _formatter;

        public TelerikJsonContractResolver(MediaTypeFormatter formatter)
        {
            _formatter = formatter;
            // Setting this to false makes the resolver honour [Serializable], so Json.NET
            // serializes such types by their fields.
            IgnoreSerializableAttribute = false;
        }

        private void ConfigureProperty(MemberInfo member, JsonProperty property)
        {
            if (_formatter.RequiredMemberSelector != null && _formatter.RequiredMemberSelector.IsRequiredMember(member))
            {
                property.Required = Required.AllowNull;
                property.DefaultValueHandling = DefaultValueHandling.Include;
                property.NullValueHandling = NullValueHandling.Include;
            }
            else
            {
                // This overwrites any Required value the base method read from attributes on the
                // member.
                property.Required = Required.Default;
            }
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            ConfigureProperty(member, property);
            return property;
        }
    }
}
