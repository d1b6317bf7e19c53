using System.Net.Http.Formatting;

namespace Telerik.TestStudio.Shared.Serialization
{
    /// <summary>
    /// The JSON formatter of the communication layers and the cloud storage: its contract resolver
    /// writes the members that its RequiredMemberSelector reports as required, even when null.
    /// </summary>
    public class TelerikJsonMediaTypeFormatter : JsonMediaTypeFormatter
    {
        public TelerikJsonMediaTypeFormatter()
        {
            // Set on the formatter's own settings; settings assigned later bring their own resolver.
            SerializerSettings.ContractResolver = new TelerikJsonContractResolver(this);
        }
    }
}
