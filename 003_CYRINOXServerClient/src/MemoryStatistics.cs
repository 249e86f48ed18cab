using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace CYRINO.XServer.Client {
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class MemoryStatistics
    {
        [JsonProperty("memoryUsage", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? MemoryUsage { get; set; }
    
        [JsonProperty("committedVirtualMemorySize", Required = Required.Always)]
        public long CommittedVirtualMemorySize { get; set; }
    
        [JsonProperty("heapCommittedMemorySize", Required = Required.Always)]
        public long HeapCommittedMemorySize { get; set; }
    
        [JsonProperty("heapUsedMemorySize", Required = Required.Always)]
        public long HeapUsedMemorySize { get; set; }
    
        [JsonProperty("nonHeapCommittedMemorySize", Required = Required.Always)]
        public long NonHeapCommittedMemorySize { get; set; }
    
        [JsonProperty("nonHeapUsedMemorySize", Required = Required.Always)]
        public long NonHeapUsedMemorySize { get; set; }
    
        [JsonProperty("processCPUTime", Required = Required.Always)]
        public long ProcessCPUTime { get; set; }
    
    }
    #pragma warning restore  // Enable all warnings
}
