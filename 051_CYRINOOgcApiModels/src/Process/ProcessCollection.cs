/*
 * Wraps a list of processes with links for the collection response.
 */
using System.Collections.Generic;

namespace CYRINO.OgcApi.Models.Process
{
    public class ProcessCollection
    {
        public List<Process> Processes { get; set; } = new List<Process>();
        public List<Link> Links { get; set; } = new List<Link>();
    }
}
