/*
 * Resource type that adds nothing to its generic base; the constructor just passes on both
 * description strings.
 */
using BriveVik.Common.Interfaces.ExternalResources;

namespace BriveVik.Data.Providers.Common
{
    public class ExternalConnectionResource : ExternalGenericResource
    {
        public ExternalConnectionResource(string typeDescription, string resourceDescription) : base(typeDescription, resourceDescription)
        {
        }

    }
}
