/*
 * Mirrors the parameters of SetReference as a yes or no check and adds a key-change flag.
 */
using System.Collections;

namespace BriveVik.Maps.Aggregation.References
{
  public interface IWritableReferencePretestSupport
    {
    bool CanSetReference(object baseKey, IEnumerable aggregateKeys, ReferenceUpdateMode rum, bool isInvokedByKeyChange);
    }
}
