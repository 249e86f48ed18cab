using System;
using System.Collections;
using BriveVik.Common.ComponentModel.ReadyStatePattern;


namespace BriveVik.Maps.Aggregation.References
{
  public interface IReference : IReadyState
    {
    #region Properties

    /// <summary>
    /// Shows whether this reference uses aggregations with more than one reference to <see cref="Struktur"/> group keys
    /// i.e. districts in terms of statistics, an aggregation may consist of multiple segments in
    /// the layer where data are taken from. If that is the case, the property returns
    /// TRUE
    /// </summary>
    bool UseMultiAssignment { get; }

    #endregion

    #region Operations

    // alle Bezugsschlüssel, die der angegebenen Gruppe zugeordnet sind
    /// <summary>
    /// Liefert alle Bezugsschlüssel, die <paramref name="src"/> zugeordnet sind.
    /// </summary>
    /// <param name="src"></param>
    /// <returns></returns>
    IEnumerable BelongsTo(object src);

    /// <summary>
    /// Iterate SourceKeys and call BelongsTo for each key to walk every assignment.
    /// </summary>
    IEnumerable SourceKeys { get; }
    #endregion

    #region Events

    /// <summary>
    /// Results cached from BelongsTo may be stale after this event, so re-read them.
    /// </summary>
    event System.EventHandler ReferenceReset;

    #endregion
}
}
