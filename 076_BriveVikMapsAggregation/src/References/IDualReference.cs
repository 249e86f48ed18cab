using BriveVik.Common.ComponentModel.ReadyStatePattern;
using System.Collections;

namespace BriveVik.Maps.Aggregation.References
{
  /// <summary>
  /// Adds the reverse lookup, from an aggregate key to the keys of its base units.
  /// </summary>
  public interface IDualReference : IReference, IReadyState
    {
    /// <summary>
    /// liefert die Schlüssel aller Bausteine, die dem Aggregationsbaustein- bzw. 
    /// Datensatzschlüssel angehören
    /// </summary>
    /// <param name="aggregateKey"></param>
    /// <returns></returns>
    IEnumerable ContainedSegments(object aggregateKey);
    }
}
