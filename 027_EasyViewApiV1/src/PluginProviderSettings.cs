/*
 * Holds a plugin's type, configuration, default-enabled value and options, all as strings; the
 * lowercase property names become the serialized names.
 */
using System.Runtime.Serialization;

namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract]
    public class PluginProviderSettings
    {
        [DataMember]
        public string pluginType { get; set; }
        [DataMember]
        public string pluginConfig { get; set; }
        [DataMember]
        public string pluginDefaultEnabled { get; set; }
        [DataMember]
        public string pluginOptions { get; set; }
    }
}
