/*
 * IExternalResource gives a type description and a resource description, and
 * IExternalResourceDependent enumerates the resources an object depends on.
 */
using System.Collections.Generic;

namespace BriveVik.Common.Interfaces
{
    public interface IExternalResource
    {
        string TypeDescription { get; }
        string ResourceDescription { get; }
    }

    public interface IExternalResourceDependent
    {
        IEnumerable<IExternalResource> GetExternalResources();
    }
}
