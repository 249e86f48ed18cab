/*
 * Carries one execution request: the process id, input and output values keyed by name, a response
 * setting and optional subscriber callback addresses.
 */
using System.Collections.Generic;

namespace CYRINO.OgcApi.Models.Process
{
    public class ExecutionInput
    {
        public string ProcessId { get; set; }
        public Dictionary<string, object> Inputs { get; set; } = new Dictionary<string, object>();
        public Dictionary<string, object> Outputs { get; set; } = new Dictionary<string, object>();
        public string Response { get; set; }
        public SubscriberUris Subscriber { get; set; }
    }
}
