/*
 * Declares a writable key assignment store built on IReference, with lock states per base and
 * target pair and with change events. SetReference takes an update mode that is either
 * AlwaysAddReference or ReplaceExisting, and every other mode name is an alias of one of those
 * two.
 */
using System.Collections;
using System;


namespace BriveVik.Maps.Aggregation.References
{
  public delegate void ReferenceMetadataChangedEventHandler(object sender, ReferenceMetadataChangedEventArgs e);

  public enum ReferenceUpdateMode
    {
    AlwaysAddReference,
    ReplaceExisting,
    /// <summary>
    /// Names the callers use for the two modes above.
    /// </summary>
    RemoveOldReferences = ReplaceExisting,
    AlwaysReplaceReference = ReplaceExisting,
    Set = ReplaceExisting,
    Default = ReplaceExisting,
    BaseLayer = ReplaceExisting,
    ReferenceEditUndoCached = ReplaceExisting,
    /// <summary>
    /// Update is the only alias of AlwaysAddReference. Because aliases equal their target, ==
    /// cannot tell them apart, and ToString may return any of the equal names.
    /// </summary>
    Update = AlwaysAddReference,
    }

  /// <summary>
  /// ein beschreibbares Aggregationsbaustein-Datensatz-Schlüsselzuordnungsdatenobjekt
  /// </summary>
  public interface IWritableReference : IReference
    {
    #region Properties

    bool CanModifyReference { get; }

    #endregion

    #region Operations
    void Clear();

    // einem Aggregationsbaustein werden mehrere Datensätze zugewiesen und umgekehrt
    bool SetReference(object baseKey, IEnumerable aggregateKeys, ReferenceUpdateMode rum);

    // Zuordnungen löschen die das filter-Delegate
    // mit "true" bestätigt
    void RemoveReferences(Func<object, object, bool> filter);


    bool ChangeReferenceTarget(object oldKey, object newKey);

    bool ChangeReferenceSource(object oldKey, object newKey);

    string GetLastErrorReason { get; }

    ReferenceLockStates GetSpecificReferenceLock(object baseKey, object targetKey);

    void SetSpecificReferenceLock(object baseKey, object targetKey, ReferenceLockStates newLockState);

    #endregion

    #region Events
    
    /// <summary>
    /// Six events share one argument type, so a handler tells the phase apart by which event fired.
    /// </summary>
    event EventHandler<ChangeReferenceEventArgs> BeforeSetReference, AfterSetReference, ReferenceAdding, ReferenceAdded, ReferenceDeleting, ReferenceDeleted;
    event ReferenceMetadataChangedEventHandler MetadataChanged;
    
    #endregion
  }
}
