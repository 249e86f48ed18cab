using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    /// <summary>Contains statistical information for the services instance.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ModuleInstance
    {
        [JsonProperty("instanceId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string InstanceId { get; set; }
    
        [JsonProperty("services", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<string> Services { get; set; }
    
        [JsonProperty("uptime", Required = Required.Always)]
        public long Uptime { get; set; }
    
        [JsonProperty("numberOfRestarts", Required = Required.Always)]
        public int NumberOfRestarts { get; set; }
    
        [JsonProperty("inUse", Required = Required.Always)]
        public bool InUse { get; set; }
    
        [JsonProperty("useCounter", Required = Required.Always)]
        public long UseCounter { get; set; }
    
        [JsonProperty("memoryStatistics", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public MemoryStatistics MemoryStatistics { get; set; }
    
        [JsonProperty("state", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string State { get; set; }
    
    }
    #pragma warning restore  // Enable all warnings
}
