/*
 * Supplies integrated references, each linking a source structure to a destination.
 */
namespace BriveVik.Maps.Providers.Data.References {
    using System.Collections.Generic;

    public interface IIntegratedReferencesEnumerator {
        IEnumerable<IIntegratedReference> GetIntegratedReferences();
    }
}
