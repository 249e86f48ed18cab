/*
 * Wraps a list of jobs with links for the collection response.
 */
using System.Collections.Generic;

namespace CYRINO.OgcApi.Models.Process
{
    public class JobCollection
    {
        public List<Job> Jobs { get; set; } = new List<Job>();
        public List<Link> Links { get; set; } = new List<Link>();
    }
}
