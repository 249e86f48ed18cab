/*
 * Names a dictionary mapping output keys to their descriptions.
 */
using System.Collections.Generic;

namespace CYRINO.OgcApi.Models.Process
{
    public class Outputs : Dictionary<string, Output> { }
}
