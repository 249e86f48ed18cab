/*
 * Keeps a mapping between base keys (the From column) and aggregate keys (the To column) as rows
 * of a DataSource, with an optional ushort lock-state column per row. Lookups such as BelongsTo
 * and ContainedSegments resolve keys through the DataSource's LTKeyComparerIndex, which returns
 * GroupingElements of row indexes. Writes made through IWritableReference raise
 * BeforeSetReference, AfterSetReference, Adding and Deleting events that listeners can cancel.
 * During those writes m_nInternalDataChange is raised, so the DataSource change handlers skip the
 * reference's own edits. Edits other code makes directly on the DataSource arrive through
 * ListChanged and ExtendedListChanged, are turned into the same cancelable events, and a cancel
 * that carries a reason becomes a ValueRejectedException. BeginInit and EndInit nest through a
 * stack and must be called in pairs around the DataSource's batch update.
 */
#pragma warning disable 1591
#pragma warning disable 618

using System;
using System.Data;
using System.Collections;
using System.Xml;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Conversion;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Logging;
using BriveVik.Common.Comparison;

using BriveVik.Common.Interfaces;
using BriveVik.Common.Xml;

using BriveVik.Data.Common;
using BriveVik.Data.Common.Exceptions;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Data.Common.Indexing;


namespace BriveVik.Maps.Aggregation.References
{
    /// <summary>
    /// Zuordnungsinformation verpackt in eine DataSource
    /// </summary>
    public class  DataSourceReference : LTComponent, IWritableReference, IDualReference,
        IWritableReferencePretestSupport,
        IPretestAssignmentRestictions, ISupportInitialize, IComplexAggregationAction,
        IExternalResourceDependent
    {
        private string m_fromColumn;
        private string m_toColumn;
        private string m_lockColumn;
        /// <summary>
        /// Adds a stricter rule on top of single assignment: CheckOneToOneCondition rejects any To
        /// value that some other row already holds.
        /// </summary>
        private bool m_bUseOneToOneAssignment;
        /// <summary>
        /// True only while ReadXml runs. BeginInit and EndInit check it and return at once, so the
        /// pairs stay balanced while properties are restored.
        /// </summary>
        private bool m_bReadingXml;
        /// <summary>
        /// Nesting counter for SuspendPropertyChanged and ResumePropertyChanged. PropertyChanged is
        /// raised only when it is zero.
        /// </summary>
        private int m_nSuspendRaisePropertyChanged;
        /// <summary>
        /// Greater than zero only while SafeRaiseReadyStateChangedIfNeeded recomputes Ready. The
        /// consistency assert in Ready is skipped during that time.
        /// </summary>
        private int _raisingRaiseReadyStateChanged;
        /// <summary>
        /// The Ready value seen at the last notification. It is compared with the current value to
        /// decide whether ReadyStateChanged must fire.
        /// </summary>
        private bool m_bLastReady;
        /// <summary>
        /// Set by DisplayDependentPropertiesUpdated. It makes the next Reset call OnListReset even
        /// while a batch update is being committed, and OnListReset clears it again.
        /// </summary>
        private bool m_bExtendedListChangedInvalidate;
        /// <summary>
        /// Cached descriptors that GetPropertyDescriptor resolves lazily. A column-name setter or
        /// ClearStoredPropertyDescriptors sets them back to null.
        /// </summary>
        private PropertyDescriptor m_pdFromColumn;
        private PropertyDescriptor m_pdToColumn;
        private PropertyDescriptor m_pdLockColumn;
        /// <summary>
        /// Greater than zero while this class edits the DataSource itself. Every handler for
        /// item-level changes then returns early, so its own edits are not announced a second time
        /// as external edits.
        /// </summary>
        private int m_nInternalDataChange;

        /// <summary>
        /// Event, das feuert, wenn komplexe Änderungen an den Referenzen (z. B. AddNew/CommitRemove) innerhalb eines Blocks (Begin...End) ausgeführt werden
        /// </summary>
        public event ComplexAggregationActionHandler BeginComplexAction;
        /// <summary>
        /// Event, das feuert, wenn komplexe Änderungen an den Referenzen (z. B. AddNew/CommitRemove) innerhalb eines Blocks (Begin...End) ausgeführt werden
        /// </summary>
        public event ComplexAggregationActionHandler EndComplexAction;

        /// <summary>
        /// true, wenn im Batch-Modus
        /// </summary>
        protected bool InBatchMode { get { return m_runningComplexActions.Count > 0; } }

        /// <summary>
        /// BatchMode (=wenn mehrere Referenzänderungen aufeinanderfolgen) beginnen
        /// </summary>
        public void BeginInit() // intern selbst mehrfachaufrufsfestt!
        {
            // ReadXml runs property setters that may start batches. Returning here without a push
            // keeps the stack in step with EndInit, which also returns while reading.
            if (m_bReadingXml)
                return;

            // The same args instance is pushed now and popped by EndInit, so EndComplexAction
            // receives exactly the object BeginComplexAction was given.
            var args = new ComplexAggregationActionArgs();
            args.Description = "DataSourceReference.BeginInit";
            args.Type = ComplexAggregationActionTypes.ChangingReferences;

            // The push happens in finally, so the stack grows even when BeginDataBatchUpdate
            // throws, and the matching EndInit still has an entry to pop.
            try
            {
                if (DataSource != null)
                    m_dataSource.BeginDataBatchUpdate();
            }
            finally
            {
                m_runningComplexActions.Push(args);
                if (BeginComplexAction != null)
                    BeginComplexAction.Invoke(this, args);
            }
        }

        /// <summary>
        /// BatchMode beenden bzw. letzten Aufruf von EndInit ausführen.
        /// </summary>
        public void EndInit() // intern selbst mehrfachaufrufsfestt!
        {
            if (m_bReadingXml)
                return;

            // Stack.Pop throws InvalidOperationException when the stack is empty, so an EndInit
            // without a matching BeginInit fails here before any event fires.
            var args = m_runningComplexActions.Pop();

            var savedLastReferenceCancellationReason = LastReferenceCancellationReason; // darf durch das im folgenden try enthaltenen finally nicht gelöscht werden, daher merken und wieder setzen.
            try
            {
            }
            finally
            {
                try
                {
                    // Listeners hear about the end of the complex action before the DataSource
                    // leaves batch mode.
                    if (EndComplexAction != null)
                        EndComplexAction.Invoke(this, args);
                }
                finally
                {
                    // EndDataBatchUpdate can raise ListChanged and ExtendedListChanged. While the
                    // counter is raised, those handlers treat the events as internal, apart from
                    // invalidating the uniqueness cache and clearing the cancel reason.
                    m_nInternalDataChange++;
                    try
                    {
                        if (DataSource != null)
                            DataSource.EndDataBatchUpdate();
                    }
                    finally
                    {
                        m_nInternalDataChange--;
                    }
                }
                // The ExtendedListChanged handler clears LastReferenceCancellationReason at its
                // start, and that handler can run inside EndDataBatchUpdate. Restoring the saved
                // value keeps the reason gathered before. A null saved value changes nothing,
                // because SetLastReferenceCancellationReason ignores null.
                SetLastReferenceCancellationReason(savedLastReferenceCancellationReason);
            }
        }

        // Nötig wegen NEst mechanismus!
        private Stack<ComplexAggregationActionArgs> m_runningComplexActions = new Stack<ComplexAggregationActionArgs>();
        /// <summary>
        /// Multiple To values per From value are allowed by default. SetReference then goes through
        /// SetReferenceMultiAssign.
        /// </summary>
        private bool m_bUseMultiAssignment = true;
        /// <summary>
        /// Cached answer of GetFromValuesAreUnique. It is valid only while
        /// m_bFromValuesAreUniqueValid is true; the DataSource setter, the FromColumnName setter
        /// and relevant list changes clear that flag.
        /// </summary>
        private bool m_bFromValuesAreUnique = true;
        private bool m_bFromValuesAreUniqueValid = true;

        /// <summary>
        /// After "construction" without an existing connection.
        /// Add, Select and RemoveXXX methods are not working without being connected before.
        /// </summary>
        public DataSourceReference()
        {
            // Defaults: changes on columns other than From and To are not forwarded, and a lookup
            // that finds no row yields DBNull instead of nothing.
            FilterChanges = true;
            TreatMissingReferenceAsDBNull = true;
        }

        /// <summary>
        /// Release Objects
        /// </summary>
        public override void Dispose()
        {
            // All subscribers are dropped first. The DataSource assignment at the end then
            // detaches the handlers from the old DataSource without any PropertyChanged or
            // ReadyStateChanged reaching outside code.
            BeginComplexAction = null;
            EndComplexAction = null;
            PropertyChanged = null;
            ReadyStateChanged = null;
            ReferenceAdding = null;
            ReferenceAdded = null;
            ReferenceDeleting = null;
            ReferenceDeleted = null;
            BeforeSetReference = null;
            AfterSetReference = null;
            ReferenceReset = null;
            MetadataChanged = null;
            DataSource = null;
        }

        // =====================================================================

        /// <summary>
        /// Die DataSource, in der die Zuordnungen in Form von Datensätze enthalten ist.
        /// </summary>
        public DataSource DataSource
        {
            get { return m_dataSource; }
            set
            {
                // The old value is captured only for the PropertyChanged arguments.
                var oldVal = DataSource;

                // Handlers are removed from the old DataSource before the field changes.
                // AttachDataSource then subscribes to the new one and rebuilds the caption.
                DetachDataSource();

                m_dataSource = value;

                AttachDataSource();

                // The new rows may hold different From values, so the cached uniqueness result no
                // longer applies.
                InvalidateFromValuesAreUnique();

                RaisePropertyChanged("DataSource", oldVal, DataSource); // careless
                SafeRaiseReadyStateChangedIfNeeded(); // careless
            }
        }
        private DataSource m_dataSource = null;

        /// <summary>
        /// Bequeme Setter-Methode.
        /// </summary>
        public void SetDataSourceProperties(DataSource dataSource, string fromColumn, string toColumn, string lockColumn)
        {
            // Each setter below raises its own PropertyChanged, and those calls are swallowed
            // while suspended. After ResumePropertyChanged one notification per property is
            // raised, even when a setter threw. ReadyStateChanged is not suspended and can still
            // fire from each setter.
            SuspendPropertyChanged();

            var oldDst = DataSource;

            try
            {
                // DataSource is assigned first, so the column-name setters, and above all the
                // ushort type check in LockColumnName, resolve against the new DataSource.
                DataSource = dataSource;
                FromColumnName = fromColumn;
                ToColumnName = toColumn;
                LockColumnName = lockColumn;
            }
            finally
            {
                ResumePropertyChanged();

                RaisePropertyChanged("DataSource", oldDst, DataSource);

                RaisePropertyChanged("FromColumnName");
                RaisePropertyChanged("ToColumnName");
                RaisePropertyChanged("LockColumnName");
            }
        }

        /// <summary>
        /// Über den DBNull-Wert kann gesteuert werden, wie beim Dereferenzieren auf nicht-existente Ids reagiert wird.
        /// </summary>
        public bool TreatMissingReferenceAsDBNull { get; set; }

        /// <summary>
        /// Legt fest, dass nur Changes weitergegeben werden, die auf einer relevanten Spalte stattgefunden haben.
        /// </summary>
        [
        DescriptionAttribute("Legt fest, dass nur Changes weitergegeben werden, die auf einer relevanten Spalte stattgefunden haben.")
        ]
        public bool FilterChanges { get; set; }

        /// <summary>
        /// true, wenn die DataSource existiert und From- und To-Spalte spezifiziert wurden.
        /// </summary>
        public bool Ready
        {
            get
            {
                // Ready requires a live DataSource that can deliver data and non-null From and To
                // names. It does not check that the columns exist.
                bool bReady =
                    DataSource != null && !DataSource.Deleted && DataSource.CanGetData
                    && FromColumnName != null
                    && ToColumnName != null;

                // Outside SafeRaiseReadyStateChangedIfNeeded, the computed value must equal
                // m_bLastReady. A mismatch means Ready changed without the ReadyStateChanged
                // notification path being taken.
                TraceHelper.Assert(_raisingRaiseReadyStateChanged > 0 || m_bLastReady == bReady, 
                    "DataSourceReference: Ready hat sich geändert, ohne dass ein ReadyChanged gefeuert wurde!", false);
                return bReady;
            }
        }

        /// <summary>
        /// Columnname für "From" (Inhalt von From-Spalte entspricht RowId im Basissegment) 
        /// </summary>
        public string FromColumnName
        {
            get { return m_fromColumn; }
            set
            {
                // Clearing the cached descriptor forces a fresh lookup under the new name.
                // Uniqueness depends only on From values, so it is invalidated here and not in the
                // To setter.
                m_fromColumn = value;
                m_pdFromColumn = null;
                InvalidateFromValuesAreUnique();

                RaisePropertyChanged("FromColumnName");
                BuildCaption();

                SafeRaiseReadyStateChangedIfNeeded();
            }
        }

        /// <summary>
        /// Columnname für "To" (Inhalt von To-Spalte entspricht RowId im Zielsegment) 
        /// </summary>
        public string ToColumnName
        {
            get { return m_toColumn; }
            set
            {
                // Only the descriptor cache, the caption and the ready state follow the new name.
                // The From uniqueness cache stays valid.
                m_toColumn = value;
                m_pdToColumn = null;

                RaisePropertyChanged("ToColumnName");
                BuildCaption();

                SafeRaiseReadyStateChangedIfNeeded();
            }
        }

        /// <summary>
        /// Columnname für Lockstate (UShort-Wert, Inhalt von Lockstate-Spalte entspricht ReferenceLockStates-Wert)
        /// </summary>
        public string LockColumnName
        {
            get { return m_lockColumn; }
            set
            {
                // The type check runs after the name is stored and announced. On a column that is
                // not ushort the new name stays set while NotImplementedException propagates. With
                // no matching column the check is skipped.
                m_lockColumn = value;
                m_pdLockColumn = null;

                RaisePropertyChanged("LockColumnName");
                if (LockColumnDescriptor != null && LockColumnDescriptor.PropertyType != typeof(ushort))
                    throw new NotImplementedException("LockColumn muss Typ ushort haben.");
            }
        }

        /// <summary>
        /// Mehrfachzuordnung erlauben.
        /// (true ist Standard).
        /// </summary>
        public bool UseMultiAssignment
        {
            get { return m_bUseMultiAssignment; }
            set
            {
                // The event is invoked directly instead of through RaisePropertyChanged, so
                // SuspendPropertyChanged does not affect it and handler exceptions reach the
                // caller.
                m_bUseMultiAssignment = value;
                if (PropertyChanged != null)
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("UseMultiAssignment"));
            }
        }

        /// <summary>
        /// Prüft ob alle From-Werte eindeutig sind.
        /// </summary>
        public bool IsMultiassignmentUsed
        {
            get
            {
                // Returns true exactly when every From value appears once. For example, From
                // values 1, 1, 2 give 2 distinct against 3 in total, so the result is false. With
                // multi assignment off it returns false without looking at data.
                if (!UseMultiAssignment)
                    return false;

                // Unlike BelongsTo, this getter throws when Ready is false instead of returning a
                // default.
                if (!Ready)
                    throw new InvalidOperationException("Ready==false");

                Column fromColumn = DataSource[FromColumnName];
                if (fromColumn == null)
                    throw new InvalidOperationException("FromColumn nicht gefunden");

                // Distinct uses the default equality of the enumerated column values, not
                // LTGeneralKeyComparer.
                return DataSource[FromColumnName].Distinct().Count() == DataSource[FromColumnName].Count();
            }
        }

        /// <summary>
        /// Die "one-to-one-Zuordnung" ist um eine Bedingung erweitert. Jedes Segment des 
        /// Zielsegment darf nur genau ein Mal als Referenz auftauchen.
        /// (Standard für 1:1 wäre es, dass ein Segment des Zielsegments nur maximal ein Mal referenziert werden kann).
        /// (siehe auch UseMultiAssignment).
        /// Standard ist false.
        /// </summary>
        public bool UseOneToOneAssignment
        {
            get { return m_bUseOneToOneAssignment; }
            set
            {
                // Setting this does not check existing rows. The rule is applied only in
                // CheckOneToOneCondition, when a To value is about to change.
                m_bUseOneToOneAssignment = value;

                if (PropertyChanged != null)
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("UseOneToOneAssignment"));
            }
        }

        /// <summary>
        /// Gibt die Enumeration aller zugeordneten primären Schlüsselwerte zurück.
        /// 
        /// Dies sind im Normalfall die zum Schlüsselwert im Feld FromColumn zugehörenden
        /// Werte der Datpensatzspalte ToColumn.
        /// </summary>
        public IEnumerable BelongsTo(object src)
        {
            // Both descriptors must resolve, which means both columns must exist in the
            // DataSource.
            if (DataSource == null || FromColumnDescriptor == null || ToColumnDescriptor == null)
                throw new InvalidOperationException("Index nicht verfügbar");

            // ChangeTypeEx turns null, an empty string or DBNull into DBNull and converts anything
            // else to the From column type. It yields null when conversion fails.
            src = ChangeTypeEx(src, FromColumnDescriptor.PropertyType);

            // Multi assignment: every row with this From value contributes its To value. For
            // example, rows (5→A) and (5→B) make BelongsTo(5) return [A, B].
            if (UseMultiAssignment)
            {
                GroupingElement ge = DataSource.FindAny(FromColumnDescriptor, typeof(LTKeyComparerIndex), src) as GroupingElement;
                if (ge == null || ge.Values.IsEmpty())
                {
                    // A missing base key yields [DBNull] by default. With
                    // TreatMissingReferenceAsDBNull false it yields an empty array.
                    if (!TreatMissingReferenceAsDBNull)
                        return new object[] { };
                    return new object[] { DBNull.Value };

                }

                object[] result = ge.Values.Select(_v => ToColumnDescriptor.GetValue(DataSource[_v])).ToArray();
                return result;
            }
            else
            {
                // Single assignment: Find returns one row index, or -1 when the key is absent.
                int n = DataSource.Find(FromColumnDescriptor, typeof(LTKeyComparerIndex), src);
                // An index at or beyond the row count means the index still holds rows that were
                // removed.
                if (n >= DataSource.Rows.Count)
                    throw new Exception("Index nicht aktuell (enthält gelöschte Zeilen)");
                if (n == -1)
                {
                    if (!TreatMissingReferenceAsDBNull)
                        return new object[] { };
                    return new object[] { DBNull.Value };
                }

                return new object[] { ToColumnDescriptor.GetValue(DataSource[n]) };

            }
        }

        /// <summary>
        /// Die der From-Spalte entsprechende Spalte dieser DataSource.
        /// </summary>
        public IEnumerable SourceKeys
        {
            get
            {
                // Returns the whole From column, duplicates included.
                return DataSource.Columns[FromColumnName];
            }
        }

        /// <summary>
        /// Iterator method: the argument checks and the index lookup run only on the first
        /// MoveNext, not when the method is called.
        /// </summary>
        private IEnumerable<object> InternalGetContainedSegments(object aggregateKey)
        {
            // Only null yields nothing. DBNull and the empty string are looked up as they are, so
            // rows with an empty To value can be found.
            if (aggregateKey == null)
                yield break;

            if (DataSource == null || string.IsNullOrEmpty(FromColumnName) || string.IsNullOrEmpty(ToColumnName))
                throw new InvalidOperationException("Index nicht verfügbar");

            if (!(aggregateKey is DBNull) && !object.Equals(aggregateKey, string.Empty))
            {
                // The key is converted to the To column's DataType. A failed conversion gives null
                // and ends the sequence.
                aggregateKey = ChangeTypeEx(aggregateKey, DataSource.Columns[ToColumnName].DataType);

                if (aggregateKey == null)
                    yield break;
            }

            GroupingElement ge = DataSource.FindAny(ToColumnName, typeof(LTKeyComparerIndex), aggregateKey) as GroupingElement;
            if (ge != null)
            {
                // Duplicates of a base key are filtered only when the From values cannot be
                // confirmed unique. For example, rows (1→A), (1→A) and (2→A) yield 1 and 2.
                bool bMustCheckForDuplicates = !GetFromValuesAreUnique();
                Dictionary<object, int> checkForDuplicates =
                    bMustCheckForDuplicates ?
                    new Dictionary<object, int>(ge.Values.Count(), LTGeneralKeyComparer.Instance) :
                    null;
                foreach (int n in ge.Values)
                {
                    object baseKey = FromColumnDescriptor.GetValue(DataSource[n]);
                    if (bMustCheckForDuplicates)
                    {
                        if (checkForDuplicates.ContainsKey(baseKey))
                            continue;
                        checkForDuplicates.Add(baseKey, 1);
                    }

                    yield return baseKey;
                }
            }
        }

        /// <summary>
        /// Gibt die Enumeration aller zugeordneten sekundären Schlüsselwerte zurück.
        /// Dies sind im Normalfall die zum Schlüsselwert im Feld ToColumnName zugehörenden
        /// Werte der Datpensatzspalte FromColumnName.
        /// </summary>
        public IEnumerable ContainedSegments(object aggregateKey)
        {
            // Prüf- und Aussortierung, wenn nicht sicher geprüft werden kann, daß alle Wert von FromColumn eindeutig sind (aber ToColumn ist eindeutig).
            bool bRecheckContainedValues = !GetFromValuesAreUnique();

            // Also lazy. Every enumeration of baseKeys, including any done by CheckDistinct,
            // repeats the index lookup.
            var baseKeys = InternalGetContainedSegments(aggregateKey);

            AggregationStructure.CheckDistinct(baseKeys); // wg. 'Doppelimporte'

            // Zurückgehenden Werte prüfen (teurer).
            foreach (var v in baseKeys)
            {
                // Single assignment with non-unique From values: a base key is kept only when its
                // first BelongsTo target equals aggregateKey. If base 3 has rows to A and then B,
                // it is reported under A only.
                if ((!UseMultiAssignment) && bRecheckContainedValues)
                {
                    var firstContainer = BelongsTo(v).Cast<object>().FirstOrDefault();
                    if (!LTGeneralKeyComparer.Instance.Equals(firstContainer, aggregateKey))
                        continue;
                }

                yield return v;
            }
        }

        /// <summary>
        /// Debug/Designer support
        /// </summary>
        public override string ToString()
        {
            // The caption BuildCaption produces, which is empty until DataSource, From and To are
            // all set.
            return Caption;
        }

        // =======================================================================

        //---------------------------------------------------

        /// <summary>
        /// XML-Daten einlesen.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            // GetAttribute returns the current value when an attribute is missing, so absent
            // attributes leave the properties unchanged. The setters still raise PropertyChanged
            // and ReadyStateChanged during the read.
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);

            m_bReadingXml = true;
            try
            {

                FromColumnName = h.GetAttribute("FromColumn", FromColumnName);
                ToColumnName = h.GetAttribute("ToColumn", ToColumnName);
                LockColumnName = h.GetAttribute("LockColumn", LockColumnName);
                UseMultiAssignment = h.GetAttribute("UseMultiAssignment", UseMultiAssignment);
                UseOneToOneAssignment = h.GetAttribute("UseOneToOneAssignment", UseOneToOneAssignment);
                AllowEditFromValues = h.GetAttribute("AllowEditFromValues", AllowEditFromValues);

                // Child elements go to the base class reader after the attributes of this class
                // are applied.
                h.ReadElements(new XmlReaderDelegate(base.ReadXml));
            }
            finally
            {
                // Cleared in finally so that a failed read does not leave BeginInit and EndInit
                // switched off.
                m_bReadingXml = false;
            }
        }

        /// <summary>
        /// XML-Daten schreiben.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);

            // Writes the same six attributes that ReadXml reads back, followed by the base class
            // content.
            h.WriteAttributeString("FromColumn", FromColumnName);
            h.WriteAttributeString("ToColumn", ToColumnName);
            h.WriteAttributeString("LockColumn", LockColumnName);
            h.WriteAttributeString("UseMultiAssignment", UseMultiAssignment);
            h.WriteAttributeString("UseOneToOneAssignment", UseOneToOneAssignment);
            h.WriteAttributeString("AllowEditFromValues", AllowEditFromValues);

            h.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        // ---------------------- Zuordnung ändern -------------------
        #region Zuordnung ändern

        /// <summary>
        /// Prüft, ob Änderung der Zuordnung zugelässig ist.
        /// </summary>
        bool IWritableReference.CanModifyReference
        {
            get
            {
                // Writing requires the DataSource to allow edit, add and remove, and both key
                // columns to resolve and be writable. The lock column is not checked.
                return DataSource != null && !DataSource.ReadOnly && 
                    DataSource.AllowEdit && DataSource.AllowNew && DataSource.AllowRemove
                    && FromColumnDescriptor != null && !FromColumnDescriptor.IsReadOnly
                    && ToColumnDescriptor != null && !ToColumnDescriptor.IsReadOnly;
            }
        }

        ReferenceLockStates IWritableReference.GetSpecificReferenceLock(object baseKey, object targetKey)
        {
            // When the reference cannot be modified, every pair reports unlocked.
            if (!Ready || DataSource == null || !((IWritableReference)this).CanModifyReference || FromColumnDescriptor == null || ToColumnDescriptor == null)
                return ReferenceLockStates.NewUnlocked() ;
            
            baseKey = ChangeTypeEx(baseKey, FromColumnDescriptor.PropertyType);
            targetKey = ChangeTypeEx(targetKey, ToColumnDescriptor.PropertyType);

            // The rows of this base key are scanned for the given target. With no lock column a
            // match is unlocked; otherwise the stored ushort is cast to ReferenceLockStates. A
            // base key with no rows is unlocked, while a base key whose rows all point elsewhere
            // is locked.
            GroupingElement ge = DataSource.FindAny(FromColumnDescriptor, typeof(LTKeyComparerIndex), baseKey) as GroupingElement;
            if (ge == null)
                return ReferenceLockStates.NewUnlocked() ;

            foreach (int n in ge.Values)
            {
                object row = DataSource[n];
                object realTargetKey = ToColumnDescriptor.GetValue(row);
                if (LTGeneralKeyComparer.Instance.Equals(realTargetKey, targetKey))
                {
                    if (LockColumnDescriptor == null)
                        return ReferenceLockStates.NewUnlocked();
                    // Convert.ChangeType throws when the stored value cannot be turned into a
                    // ushort, for example DBNull.
                    ushort lockState = (ushort)Convert.ChangeType(LockColumnDescriptor.GetValue(row), typeof(ushort));
                    return (ReferenceLockStates)lockState;
                }
            }

            return ReferenceLockStates.NewLocked();
        }
        void IWritableReference.SetSpecificReferenceLock(object baseKey, object targetKey, ReferenceLockStates newLockState)
        {
            // Quietly does nothing when writing is not possible, instead of throwing.
            if (!Ready || DataSource == null || !((IWritableReference)this).CanModifyReference || FromColumnDescriptor == null || ToColumnDescriptor == null)
                return ;

            baseKey = ChangeTypeEx(baseKey, FromColumnDescriptor.PropertyType);
            // A null targetKey means every row of the base key gets the new lock state. A target
            // that cannot be converted ends the call without changes.
            if (targetKey != null)
            {
                targetKey = ChangeTypeEx(targetKey, ToColumnDescriptor.PropertyType);
                if (targetKey == null)
                    return;
            }

            GroupingElement ge = DataSource.FindAny(FromColumnDescriptor, typeof(LTKeyComparerIndex), baseKey) as GroupingElement;
            if (ge == null)
                return;

            foreach (int n in ge.Values)
            {
                if (targetKey != null)
                {
                    object realTargetKey = ToColumnDescriptor.GetValue(DataSource[n]);
                    if (!LTGeneralKeyComparer.Instance.Equals(realTargetKey, targetKey))
                        continue;
                }

                // SperreZeile writes the lock value and raises MetadataChanged for each matching
                // row.
                SperreZeile(n, newLockState);
            }
        }

        void IWritableReference.Clear()
        {
            // The row removals run inside a batch update. PerformDeletion then calls CommitRemove,
            // but only when Ready is true.
            DataSource.BeginDataBatchUpdate();
            try
            {
                for (int n = 0; n < DataSource.Count; n++)
                    DataSource.RemoveAt(n);
            }
            finally
            {
                DataSource.EndDataBatchUpdate();
            }

            PerformDeletion();
        }

        bool IWritableReference.SetReference(object baseKey, IEnumerable aggregateKeys, ReferenceUpdateMode rum)
        {
            // Both arguments are required. An empty aggregateKeys is allowed and is handled by the
            // assignment mode chosen below.
            if (baseKey == null)
                throw new ArgumentNullException("104602012012");

            if (aggregateKeys == null)
                throw new ArgumentNullException("104602012012-2");

            if (!((IWritableReference)this).CanModifyReference)
                throw new InvalidOperationException(References_Resources.ZuordnungstabelleKannNichtModifiziertWerden);

            // The mode decides the rules. SetReferenceSimple accepts at most one target key, while
            // SetReferenceMultiAssign merges a list of keys using rum.
            if (UseMultiAssignment)
                return SetReferenceMultiAssign(baseKey, aggregateKeys, rum);
            else
                return SetReferenceSimple(baseKey, aggregateKeys);
        }

        void IWritableReference.RemoveReferences(Func<object, object, bool> filter)
        {

            // Each row the filter selects is offered to BeforeSetReference first. A row whose
            // change is canceled stays without an error.
            InternalRemoveReferences(filter);
        }

        bool IWritableReference.ChangeReferenceTarget(object oldKey, object newKey)
        {
            // Rewrites every row whose To equals oldKey. It returns false when any row's change
            // was canceled.
            return InternalChangeReferenceTarget(oldKey, newKey);
        }

        bool IWritableReference.ChangeReferenceSource(object oldKey, object newKey)
        {
            // Rewrites every row whose From equals oldKey. It returns false when any row's change
            // was canceled.
            return InternalChangeReferenceSource(oldKey, newKey);
        }

        string IWritableReference.GetLastErrorReason
        {
            // The reason stored by the last canceled event, or the reason carried by any event
            // that set one.
            get { return LastReferenceCancellationReason; }
        }

        /// <summary>
        /// Undocumented feature: Removes entries from the Assigment table, where same the From- and To-Value is found more than one time.
        /// </summary>
        public void RemoveDuplicates()
        {
            // With multi assignment, rows repeating a From/To pair are removed. Without it, rows
            // repeating only a From value are removed. The first row of each key is kept.
            InternalRemoveDuplicates();
        }

        #endregion

        // =============== IPretestAssignmentRestriction ===============
        bool IPretestAssignmentRestictions.ExistNonatomarAssignmentRestictions
        {
            // Comes from an overridable property whose value in this class is always true.
            get { return CheckExistNonatomarAssignmentRestictions; }
        }

        bool IPretestAssignmentRestictions.ExistNonatomarAssignmentRestiction(object aggregateKey1, object aggregateKey2)
        {
            // A reference that cannot be modified always reports a restriction.
            if (!((IWritableReference)this).CanModifyReference)
                return true;

            // Otherwise BeforeSetReference listeners are asked in pretest mode whether a move from
            // aggregateKey1 to aggregateKey2 is allowed.
            return !InternalIsMoveAllowed(aggregateKey1, aggregateKey2);
        }
        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            // Resources are forwarded only when the DataSource itself depends on external
            // resources. Otherwise the sequence is empty.
            var extSrc = DataSource as IExternalResourceDependent;
            if (extSrc != null)
                return extSrc.GetExternalResources();
            else
                return Enumerable.Empty<IExternalResource>();
        }

        bool IWritableReferencePretestSupport.CanSetReference(object baseKey, IEnumerable aggregateKeys, ReferenceUpdateMode rum, bool isInvokedByKeyChange)
        {
            // Asks BeforeSetReference for each pair of current and proposed targets in pretest
            // mode, without changing any data.
            return InternalCanSetReference(baseKey, aggregateKeys, rum, isInvokedByKeyChange);
        }

        // =============== Events ===============

        // ------------------- PropertyChanged -------------------
        /// <summary>
        /// side effect caution. don't mix up your manually call sequences!
        /// invoke EndInit!
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void SuspendPropertyChanged()
        {
            // Calls nest. Every SuspendPropertyChanged needs a ResumePropertyChanged, or all later
            // notifications stay silent.
            m_nSuspendRaisePropertyChanged++;
        }

        private void ResumePropertyChanged()
        {
            m_nSuspendRaisePropertyChanged--;
        }

        private bool IgnorePropertyChanged
        {
            get { return m_nSuspendRaisePropertyChanged > 0; }
        }

        /// <summary>
        /// Hilfsroutine für INotifyPropertyChanged
        /// </summary>
        protected void RaisePropertyChanged(string property, object oldValue, object newValue)
        {
            // Handler exceptions are traced and reported, not passed to the caller, so a failing
            // listener cannot stop the setter that raised the event.
            if (IgnorePropertyChanged)
                return;
            try
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new LTPropertyChangedArgs<object>(property, oldValue, newValue));
            }
            catch (Exception e)
            {
                TraceHelper.TraceAndReportError(e, isProgrammingError: true, isProgrammingWarning: true);
            }
        }

        /// <summary>
        /// Generic variant that puts typed old and new values into the event arguments.
        /// </summary>
        protected void RaisePropertyChanged<T>(string property, T oldValue, T newValue)
        {
            if (IgnorePropertyChanged)
                return;
            try
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new LTPropertyChangedArgs<T>(property, oldValue, newValue));
            }
            catch (Exception e)
            {
                TraceHelper.TraceAndReportError(e, isProgrammingError: true, isProgrammingWarning: true);
            }
        }

        /// <summary>
        /// Variant without old and new values, used by the column-name setters.
        /// </summary>
        protected void RaisePropertyChanged(string property)
        {
            if (IgnorePropertyChanged)
                return;
            try
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
            catch (Exception e)
            {
                TraceHelper.TraceAndReportError(e, isProgrammingError: true, isProgrammingWarning: true);
            }
        }
        // ------------------ ReadyStateChanged ------------------
        /// <summary>
        /// side effect caution. don't mix up your manually call sequences!
        /// The event is raised too many additional, once. sorry, but it's for safety reasons!
        /// </summary>
        public event EventHandler ReadyStateChanged;

        /// <summary>
        /// side effect caution. don't mix up your manually call sequences!
        /// </summary>
        protected void RaiseReadyStateChanged(bool readyStateBefore)
        {
            try
            {
                // Fires only when the current Ready differs from readyStateBefore. Handler
                // exceptions are traced, not rethrown.
                if (ReadyStateChanged != null && Ready != readyStateBefore)
                    ReadyStateChanged(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                TraceHelper.TraceAndReportError(e, isProgrammingError: true, isProgrammingWarning: true);
            }
        }

        /// <summary>
        /// side effect caution. don't mix up your manually call sequences!
        /// </summary>
        protected void SafeRaiseReadyStateChangedIfNeeded()
        {
            // The old state is taken from m_bLastReady, not from the caller. Ready is recomputed
            // with the assert switched off, and the event fires only on a real change. For
            // example, setting DataSource to null turns a true state into false and raises the
            // event once.
            bool oldReadyState = m_bLastReady;

            _raisingRaiseReadyStateChanged++;
            try
            {
                m_bLastReady = Ready;
            }
            finally
            {
                _raisingRaiseReadyStateChanged--;
            }

            RaiseReadyStateChanged(oldReadyState);
        }

        // ------------------ ???AddXXX, ???RemoveXXX, ???Changing ------------------

        protected bool RaiseGenericChangedEvent(
            object oldBaseKey, object newBaseKey, object oldDstKey, object newDstKey, bool refIsLocked,
            EventHandler<ChangeReferenceEventArgs> evt
            )
        {
            // With no subscribers the change is allowed.
            if (evt == null)
                return true;

            // Listeners cancel by setting args.Cancel and may give a reason. This args object is
            // never a pretest.
            ChangeReferenceEventArgs args = new ChangeReferenceEventArgs(oldBaseKey, newBaseKey, oldDstKey, newDstKey, refIsLocked, isForPretestOnly: false, invokedByKeyChange: false);

            try
            {
                evt(this, args);
            }
            catch (Exception e)
            {
                // A handler exception is traced and does not count as a cancel. Only args.Cancel
                // decides the result.
                TraceHelper.TraceAndReportError(e, isProgrammingError: true, isProgrammingWarning: true);
            }
            finally
            {
                // Runs in finally, so a reason set before a handler threw is still stored.
                SetLastReferenceCancellationReason(args.ReasonForCancellation);
            }

            return !args.Cancel;
        }

        // --------------
        /// <summary>
        /// throws exception if cancelled!
        /// </summary>
        public event EventHandler<ChangeReferenceEventArgs> ReferenceAdding;
        /// <summary>
        /// throws exception if cancelled!
        /// </summary>
        public event EventHandler<ChangeReferenceEventArgs> ReferenceAdded;
        /// <summary>
        /// throws exception if cancelled!
        /// </summary>
        public event EventHandler<ChangeReferenceEventArgs> ReferenceDeleting;
        /// <summary>
        /// throws exception if cancelled!
        /// </summary>
        public event EventHandler<ChangeReferenceEventArgs> ReferenceDeleted;

        /// <summary>
        /// Grund, wenn ValueRejectedException fliegt ("Die LONG-Zuordnung verhindert die Zuordnung").
        /// </summary>
        public string LastReferenceCancellationReason { get; internal set; }

        /// <summary>
        /// interne Umsetzung. ersetzt ggf. das Text lastReferenceCancellationReason.
        /// </summary>
        protected void SetLastReferenceCancellationReason(string s)
        {
            // Null never overwrites an earlier reason. Only ClearCancelError resets the text to
            // null.
            if (s == null)
                return;

            LastReferenceCancellationReason = s;
        }


        protected bool RaiseReferenceAdding(object baseKey, object dstKey, object oldlogicalDstKey)
        {
            // Adding carries DBNull as the old base key and oldlogicalDstKey as the old target.
            // AddReferences passes DBNull or null there.
            var bResult = RaiseGenericChangedEvent(DBNull.Value, baseKey, oldlogicalDstKey, dstKey, refIsLocked: false, evt: ReferenceAdding);
            return bResult;
        }

        protected bool RaiseReferenceAdded(object baseKey, object dstKey, object oldlogicalDstKey)
        {
            return RaiseGenericChangedEvent(DBNull.Value, baseKey, oldlogicalDstKey, dstKey, refIsLocked: false, evt: ReferenceAdded);
        }

        protected bool RaiseReferenceDeleting(object baseKey, object dstKey, bool refIsLocked)
        {
            // Deleting carries DBNull as the new base key and the new target, and passes on
            // whether the row is locked.
            return RaiseGenericChangedEvent(baseKey, DBNull.Value, dstKey, DBNull.Value, refIsLocked, evt: ReferenceDeleting);
        }

        protected bool RaiseReferenceDeleted(object baseKey, object dstKey)
        {
            return RaiseGenericChangedEvent(baseKey, DBNull.Value, dstKey, DBNull.Value, refIsLocked: false, evt: ReferenceDeleted);
        }

        // ------------------ Referenzänderung -------------------
        /// <summary>
        /// throws exception if cancelled!
        /// </summary>
        public event EventHandler<ChangeReferenceEventArgs> BeforeSetReference;

        /// <summary>
        /// Dient zum Aufruf von BeforeSetReference. 
        /// Diese Methode sollte immer vor dem Eintragen der neuen Referenz aufgerufen werden.
        /// False, wenn man abbrechen soll!
        /// </summary>
        protected bool RaiseBeforeSetReference(
                object oldBaseKey, object newBaseKey, out object correctedNewBaseKey,
                object newKey, out object correctedNewKey,
                object oldKey, 
                bool referenceIsLocked, bool invokedByKeyChange)
        {
            // With no subscribers, the corrected keys equal the inputs.
            correctedNewBaseKey = newBaseKey;
            correctedNewKey = newKey;

            if (BeforeSetReference == null)
                return true;

            // Listeners may replace NewBaseKey and NewKey in args. Those values come back through
            // the out parameters.
            ChangeReferenceEventArgs args = new ChangeReferenceEventArgs(oldBaseKey, newBaseKey, oldKey, newKey, referenceIsLocked, isForPretestOnly: false, invokedByKeyChange: invokedByKeyChange);

            TraceHelper.Assert(!args.Cancel, false); 

            // Unlike RaiseGenericChangedEvent, exceptions thrown by handlers reach the caller.
            BeforeSetReference(this, args);

            correctedNewBaseKey = args.NewBaseKey;
            correctedNewKey = args.NewKey;

            SetLastReferenceCancellationReason(args.ReasonForCancellation);

            return !args.Cancel;
        }

        /// <summary>
        /// throws exception if cancelled!
        /// </summary>
        public event EventHandler<ChangeReferenceEventArgs> AfterSetReference;

        protected bool RaiseAfterSetReference(
                object oldBaseKey, object newBaseKey,
                object newKey, object oldKey, bool referenceIsLocked, bool invokedByKeyChange)
        {
            // With no subscribers the change counts as accepted.
            if (AfterSetReference == null)
                return true;

            ChangeReferenceEventArgs args = new ChangeReferenceEventArgs(oldBaseKey, newBaseKey, oldKey, newKey, referenceIsLocked, isForPretestOnly: false, invokedByKeyChange: invokedByKeyChange);

            // kein Abbruch mehr erlaubt bei dieser Zuordnungsoperation: sie ist ja schon im Gange
            TraceHelper.Assert(!args.Cancel, false); 

            // Handler exceptions propagate. A cancel is still reported to the caller, which only
            // records false or asserts.
            AfterSetReference(this, args);

            SetLastReferenceCancellationReason(args.ReasonForCancellation);

            return !args.Cancel;
        }

        private bool SafeGetLocked(object row)
        {
            // Without a lock column no row counts as locked.
            if (LockColumnDescriptor == null)
                return false;

            // The stored value must be convertible to ushort. Convert.ChangeType throws otherwise,
            // for example on DBNull.
            ReferenceLockStates refLockState = (ReferenceLockStates)(ushort)Convert.ChangeType(LockColumnDescriptor.GetValue(row), typeof(ushort));

            return refLockState.Locked;
        }

        private bool RequestChangeReference(int nZeile)
        {
            object row = DataSource[nZeile];

            object baseKey = FromColumnDescriptor.GetValue(row);
            object targetKey = ToColumnDescriptor.GetValue(row);

            // Passes the row's current target as the new key and null as the old key, with the
            // same base key on both sides.
            return RaiseBeforeSetReference(baseKey, baseKey, targetKey, null, SafeGetLocked(row), false);
        }

        /// <summary>
        /// Dient zum Aufruf von BeforeSetReference. 
        /// Diese Methode sollte immer vor dem Eintragen der neuen Referenz aufgerufen werden.
        /// False, wenn man abbrechen soll!
        /// </summary>
        protected bool RaiseBeforeSetReference(
                object oldBaseKey, object newBaseKey,            
                object newKey,
                object oldKey, 
                bool referenceIsLocked, bool invokedByKeyChange)
        {
            object a, b;
            // Shorthand for callers that do not need the keys the listeners corrected.
            return RaiseBeforeSetReference(oldBaseKey, newBaseKey, out a, newKey, out b, oldKey, referenceIsLocked, invokedByKeyChange);
        }

        /// <summary>
        /// Event beim Zurücksetzen der Referenzen.
        /// </summary>
        public event EventHandler ReferenceReset;
        protected void RaiseReferenceReset()
        {
            try
            {
                // Raised by OnListReset after the DataSource was reset or reported multiple
                // changes. Handler exceptions are traced.
                if (ReferenceReset != null)
                    ReferenceReset(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                TraceHelper.TraceAndReportError(e, isProgrammingError: true, isProgrammingWarning: true);
            }
        }

        /// <summary>
        /// Event über die Änderung der Metadaten (z. B. Sperrstatus) einer Referenz.
        /// </summary>
        public event ReferenceMetadataChangedEventHandler MetadataChanged;

        protected bool RaiseReferenceMetadataChanged(object keyFrom, object keyTo, ReferenceMetadataChangedEventArgs.ReferenceMetadataChangedCategories cats)
        {
            // With no subscribers, the metadata change counts as accepted.
            if (MetadataChanged == null)
                return true;

            ReferenceMetadataChangedEventArgs args = new ReferenceMetadataChangedEventArgs(keyFrom, keyTo, ReferenceMetadataChangedEventArgs.ReferenceMetadataChangedCategories.LockStateChanged);
            // Cancel is reset explicitly before the handlers run, so only a handler can make this
            // call return false.
            args.Cancel = false;
            MetadataChanged(this, args);

            SetLastReferenceCancellationReason(args.ReasonForCancellation);

            return !args.Cancel;
        }

        protected bool RaiseReferenceMetadataChanged(int nZeile, ReferenceMetadataChangedEventArgs.ReferenceMetadataChangedCategories cats)
        {
            object row = DataSource[nZeile];
            // Looks up the From and To keys of the row, then delegates.
            return RaiseReferenceMetadataChanged(FromColumnDescriptor.GetValue(row), ToColumnDescriptor.GetValue(row), cats);
        }
        
        // --------------------------------------
        private void m_dataSource_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // Only a change whose category includes the ConnectionChanged flag triggers a Ready
            // recheck. Other component changes are ignored.
            if ((e.Category & ChangeCategory.ConnectionChanged) == ChangeCategory.ConnectionChanged)
                SafeRaiseReadyStateChangedIfNeeded();
        }

        // Pitfall: Sort also triggers OnListChanged (valid!!!).
        private void m_dataSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // No descriptor means a structural change such as an add, a delete or a reset. This
            // runs before the internal-change check, so edits made by this class also invalidate
            // the cache.
            if (e.PropertyDescriptor == null || e.PropertyDescriptor == FromColumnDescriptor)
                InvalidateFromValuesAreUnique();

            if (m_nInternalDataChange > 0) // means: we are busy, handling it by own
                return;

            // Only external changes reach this point. Ready is rechecked afterwards in either
            // case.
            OnExternalListChange(e);

            SafeRaiseReadyStateChangedIfNeeded();
        }

        private void m_dataSource_ExtendedListChanged(object sender, ExtendedListChangedEventArgs e)
        {
            // Cleared first, so that ThrowIfCancelError reports only a reason set while this event
            // is handled.
            ClearCancelError();

            // Transaction commit and rollback are ignored completely, including the Ready recheck.
            if (e.ExtendedListChangedType == ExtendedListChangedType.TransactionCommitted
                || e.ExtendedListChangedType == ExtendedListChangedType.TransactionRollback)
            {
                return;
            }

            // Several changes at once are handled like a reset: descriptors are cleared and
            // ReferenceReset fires.
            if (e.ExtendedListChangedType == ExtendedListChangedType.MultipleChanges)
                OnListReset();

            if (e.ExtendedListChangedType == ExtendedListChangedType.ItemChanging)
                m_dataSource_BeforeChangeValue(sender, e);
            // Each After handler runs only when no Before handler or other listener canceled the
            // change.
            if (e.ExtendedListChangedType == ExtendedListChangedType.ItemChanged && !e.Cancel)
                m_dataSource_AfterChangeValue(sender, e);

            if (e.ExtendedListChangedType == ExtendedListChangedType.ItemAdding)
                m_dataSource_BeforeItemAdded(sender, e);
            if (e.ExtendedListChangedType == ExtendedListChangedType.ItemAdded && !e.Cancel)
                m_dataSource_AfterItemAdded(sender, e);
            if (e.ExtendedListChangedType == ExtendedListChangedType.ItemDeleting)
                m_dataSource_BeforeItemDeleted(sender, e);
            if (e.ExtendedListChangedType == ExtendedListChangedType.ItemDeleted && !e.Cancel)
                m_dataSource_AfterItemDeleted(sender, e);
            if (e.ExtendedListChangedType == ExtendedListChangedType.DisplayDependentPropertiesUpdated)
                m_bExtendedListChangedInvalidate = true;

            // Runs after dispatch, even when a handler canceled.
            SafeRaiseReadyStateChangedIfNeeded();

            // Must come last, because the exception ends the DataSource's edit.
            ThrowIfCancelError(e);

        }

        private void ClearCancelError()
        {
            LastReferenceCancellationReason = null;
        }

        private void ThrowIfCancelError(ExtendedListChangedEventArgs args)
        {
            // A cancel without a reason does not throw. The DataSource only sees e.Cancel.
            if (args.Cancel && LastReferenceCancellationReason != null)
            {
                var caption = Caption;
                // The DataSource caption is preferred, so the message reads like "Orders: reason".
                // This class's own caption is used only when the DataSource caption is empty.
                if (!string.IsNullOrEmpty(DataSource?.Caption))
                    caption = DataSource.Caption;
                throw new BriveVik.Data.Common.Exceptions.ValueRejectedException(caption + ": " + LastReferenceCancellationReason);
            }
        }

        /// <summary>
        /// Reaktion auf Änderungen.
        /// </summary>
        private void OnExternalListChange(ListChangedEventArgs e)
        {
            // A schema change makes the cached column descriptors invalid.
            if (e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
            {
                ClearStoredPropertyDescriptors();
            }
            else if (e.ListChangedType == ListChangedType.Reset)
            {
                // During a recursive batch commit a Reset is ignored, unless a
                // DisplayDependentPropertiesUpdated has set the invalidate flag.
                if (!DataSourceHelper.ComittingDataBatchUpdateRecursive(DataSource) || m_bExtendedListChangedInvalidate)
                {
                    OnListReset();
                }
            }


            // With FilterChanges on, changes on other columns stop here. A To column change on a
            // real row must pass BeforeSetReference, or the change is refused with an exception.
            // From column changes pass without further action.
            if (FilterChanges && e.PropertyDescriptor != null)
            {
                string sPd = e.PropertyDescriptor.Name;

                if (sPd != FromColumnName && sPd != ToColumnName)
                    return;

                if (sPd == ToColumnName && e.NewIndex >= 0
                    && !RequestChangeReference(e.NewIndex))
                {
                    throw new Exception(References_Resources.AenderungNichtMoeglichDaDieSperrungenDiesVerhindern);
                }
            }
        }

        private void OnListReset()
        {
            // Clearing the flag means a later Reset during a batch commit is ignored again until
            // the next DisplayDependentPropertiesUpdated.
            m_bExtendedListChangedInvalidate = false; // ex. multiple changes!
            ClearStoredPropertyDescriptors();
            RaiseReferenceReset(); // retick
        }

        private void m_dataSource_BeforeItemAdded(object sender, ExtendedListChangedEventArgs e)
        {
            // Adds made by AddReferences are skipped here, because that method raises
            // ReferenceAdding itself.
            if (m_nInternalDataChange > 0) // means: we are busy, handling it by own
                return;

            OnExternalBeforeItemAdded(e);
        }

        private void OnExternalBeforeItemAdded(ExtendedListChangedEventArgs e)
        {
            // For a negative row index, ReferenceAdding is raised with DBNull as both keys.
            object baseKey = DBNull.Value;
            object targetKey = DBNull.Value;

            if (e.RowIndex >= 0)
            {
                object row = DataSource[e.RowIndex];
                baseKey = FromColumnDescriptor.GetValue(row);
                targetKey = ToColumnDescriptor.GetValue(row);
            }

            bool bResult = RaiseReferenceAdding(baseKey, targetKey, DBNull.Value);
            // Setting e.Cancel makes the DataSource drop the add. The ExtendedListChanged handler
            // then throws if a reason was given.
            if (!bResult)
                e.Cancel = true;
        }

        private void m_dataSource_AfterItemAdded(object sender, ExtendedListChangedEventArgs e)
        {
            if (m_nInternalDataChange > 0) // means: we are busy, handling it by own
                return;

            OnExternalAfterItemAdded(e);
        }

        private void OnExternalAfterItemAdded(ExtendedListChangedEventArgs e)
        {
            // The keys are read from the row that has just been added.
            DataSourceRowBase rd = DataSource.Rows[e.RowIndex] as DataSourceRowBase;
            object baseKey = FromColumnDescriptor.GetValue(rd);
            object targetKey = ToColumnDescriptor.GetValue(rd);

            RaiseReferenceAdded(baseKey, targetKey, DBNull.Value);
        }

        private void m_dataSource_BeforeItemDeleted(object sender, ExtendedListChangedEventArgs e)
        {
            if (m_nInternalDataChange > 0) // means: we are busy, handling it by own
                return;

            OnExternalBeforeItemDeleted(e);
        }

        private void OnExternalBeforeItemDeleted(ExtendedListChangedEventArgs e)
        {
            // A delete must name a row. Without one there are no keys to announce.
            if (e.RowIndex < 0)
                throw new InvalidOperationException("OnExternalBeforeItemDeleted: NewIndex=-1");

            object row = DataSource[e.RowIndex];
            object baseKey = FromColumnDescriptor.GetValue(row);
            object targetKey = ToColumnDescriptor.GetValue(row);
            // The row's lock state is passed along, so listeners can refuse to delete locked
            // references.
            bool bResult = RaiseReferenceDeleting(baseKey, targetKey, SafeGetLocked(row));
            if (!bResult)
            {
                e.Cancel = true;
                return;
            }

            // Deleted fires right after Deleting accepts, before the DataSource removes the row.
            // The after-delete handler adds nothing more.
            RaiseReferenceDeleted(baseKey, targetKey);
        }

        private void m_dataSource_AfterItemDeleted(object sender, ExtendedListChangedEventArgs e)
        {
            // Has no work left, because deletions were already announced when they were requested.
            if (m_nInternalDataChange > 0) // means: we are busy, handling it by own
                return;
        }

        private void m_dataSource_BeforeChangeValue(object sender, ExtendedListChangedEventArgs e)
        {
            if (m_nInternalDataChange > 0) // means: we are busy, handling it by own
                return;

            // Only value changes of the attached DataSource are handled. Any other sender triggers
            // an assert and is ignored.
            if (sender != DataSource)
            {
                TraceHelper.Assert(false, false);
                return;
            }

            OnExternalBeforeChangeValue(e);
        }

        /// <summary>
        /// FromSpalte kann zum Editieren zugelässig gemacht werden.
        /// Es sind aber keine Änderungen erlaubt, die mehrere From-Feldwerte auf einen identischen From-Feldwert setzilen.
        /// </summary>
        public bool AllowEditFromValues { get; set; }

        /// <summary>
        /// Reaktion auf evtl Änderung. Ermögliche premature cancel.
        /// </summary>
        private void OnExternalBeforeChangeValue(ExtendedListChangedEventArgs e)
        {
            // A change without a descriptor cannot be tied to a column and is ignored.
            if (e.PropertyDescriptor == null)
                return;

            if (e.PropertyDescriptor.Name == FromColumnName)
            {
                // With AllowEditFromValues, From edits are accepted without any check here.
                if (AllowEditFromValues)
                    return; // ignorieren.

                // Writing the same key again is allowed.
                if (LTGeneralKeyComparer.Instance.Equals(e.OldValue, e.NewValue))
                    return;

                // Filling an empty From value on a new row is allowed. Replacing a key that was
                // already set is refused, with a different hint under multi assignment.
                if (!(e.OldValue is DBNull)) // verhindert Änderung eines bereits gesetzten From-Werts
                {
                    object oldTargetKey = ToColumnDescriptor.GetValue(DataSource[e.RowIndex]);

                    string sHint = string.Format(References_Resources.ZuordnungrBasisDarfNichtGeaendertWerden, FromColumnDescriptor.DisplayName);
                    if (UseMultiAssignment)
                        sHint = string.Format(References_Resources.HinweisAenderungBeiMehrfachzuordnung, FromColumnDescriptor.DisplayName);
                    throw new ValueRejectedException(sHint);
                }
            }

            // After the From checks, only To column changes need further work.
            if (e.PropertyDescriptor.Name != ToColumnName)
                return;

            if (e.RowIndex < 0)
                return;

            object newKey = e.NewValue; // just implicitely: (newKey == DBNull.Value || newKey == null)

            // An empty string is stored as DBNull in both the event and the local key, so
            // listeners see DBNull.
            if (object.Equals(e.NewValue, string.Empty))
            {
                e.NewValue = newKey = DBNull.Value;
            }

            object row = DataSource[e.RowIndex];
            object baseKey = FromColumnDescriptor.GetValue(row);

            // Old and new base keys are the same, because only the target changes. A cancel marks
            // the event and processing continues.
            if (!RaiseBeforeSetReference(baseKey, baseKey, out var correctedNewBaseKey, newKey, out var correctedNewKey, e.OldValue, SafeGetLocked(row), false))
            {
                e.Cancel = true;
            }

            // The key corrected by listeners replaces the value being written, even when the
            // change was canceled. Without listeners it equals the value already there.
            e.NewValue = correctedNewKey;

            // Under one-to-one assignment, a target already held by some row is rejected by an
            // exception.
            CheckOneToOneCondition(e);
        }

        private void m_dataSource_AfterChangeValue(object sender, ExtendedListChangedEventArgs e)
        {
            // Skipped during internal edits. SperreZeile, for example, raises MetadataChanged
            // itself.
            if (m_nInternalDataChange > 0) // means: we are busy, handling it by own
                return;

            if (sender != DataSource)
            {
                TraceHelper.Assert(false, false);
                return;
            }

            OnExternalAfterChangeValue(e);
        }

        private void OnExternalAfterChangeValue(ExtendedListChangedEventArgs e)
        {
            // Unchanged values raise nothing.
            if (object.Equals(e.OldValue, e.NewValue)) // deaktiviert für Mehrfachsetzung
                return;

            if (e.PropertyDescriptor == null)
                return;

            // Lock column changes are announced as a metadata change, and the reference handlers
            // are skipped.
            if (e.PropertyDescriptor == LockColumnDescriptor)
            {
                if (!RaiseReferenceMetadataChanged(e.RowIndex, ReferenceMetadataChangedEventArgs.ReferenceMetadataChangedCategories.LockStateChanged))
                    e.Cancel = true;
                return;
            }

            // After that, only To column changes go on to AfterSetReference.
            if (e.PropertyDescriptor.Name != ToColumnName)
                return;

            object row = DataSource[e.RowIndex];
            object baseKey = FromColumnDescriptor.GetValue(row);
            if (!RaiseAfterSetReference(baseKey, baseKey, e.NewValue, e.OldValue, SafeGetLocked(row), false))
            {
                // The value is already stored at this point, so a cancel from AfterSetReference
                // only raises an assert.
                TraceHelper.Assert("AfterChangeValue unterstüzt cancel nicht!!!", false);
            }

        }

        private void CheckOneToOneCondition(ExtendedListChangedEventArgs e)
        {
            // Only active with UseOneToOneAssignment, and only for To column edits.
            if (!UseOneToOneAssignment)
                return;

            if (e.PropertyDescriptor == null)
                return;

            if (e.PropertyDescriptor.Name != ToColumnName)
                return;

            // Rows without a From value are not checked, so half-filled new rows are not blocked.
            if (e.RowIndex >= 0 && FromColumnDescriptor.GetValue(DataSource[e.RowIndex]) is DBNull)
                return;

            // The rule applies only to real targets, so any number of rows may have DBNull. For
            // example, with row (1→A) present, setting another row's To to A throws.
            if (!(e.NewValue is DBNull))
            {
                var ge = DataSource.FindAny(ToColumnDescriptor, typeof(LTKeyComparerIndex), e.NewValue) as GroupingElement;
                if (ge != null && !ge.Values.IsEmpty())
                {
                    throw new BriveVik.Data.Common.Exceptions.ValueRejectedException(References_Resources.Die11ZuordnungsbedindungVerhindertDassEineWeitereZuordnung);
                }
            }
        }

        // ======================== Helpers ========================

        private static object ChangeTypeEx(object obj, Type t)
        {
            // Null, an empty string and DBNull all become DBNull. Anything else is converted, and
            // the result is null when conversion fails, which several callers treat as "stop".
            if (obj == null || object.Equals(obj, string.Empty) || obj is DBNull)
                return DBNull.Value;

            return LTConvert.ChangeTypeOrReturnNull(obj, t);
        }

        private void DetachDataSource()
        {
            if (m_dataSource == null)
                return;

            // Delegates with the same target and method compare equal, so removing a newly built
            // delegate unsubscribes the one that was added.
            m_dataSource.ListChanged -= new ListChangedEventHandler(this.m_dataSource_ListChanged);
            m_dataSource.ExtendedListChanged -= new EventHandler<ExtendedListChangedEventArgs>(this.m_dataSource_ExtendedListChanged);
            m_dataSource.Changed -= new LTComponentChangedEventHandler(this.m_dataSource_Changed);
        }

        private void AttachDataSource()
        {
            if (m_dataSource == null)
                return;

            m_dataSource.ListChanged += new ListChangedEventHandler(this.m_dataSource_ListChanged);
            m_dataSource.ExtendedListChanged += new EventHandler<ExtendedListChangedEventArgs>(this.m_dataSource_ExtendedListChanged);
            m_dataSource.Changed += new LTComponentChangedEventHandler(this.m_dataSource_Changed);

            // The caption includes the DataSource caption, so it is rebuilt whenever a DataSource
            // is attached.
            BuildCaption();
        }

        protected PropertyDescriptor GetPropertyDescriptor(string columnName, ref PropertyDescriptor pd)
        {
            // A cached descriptor is reused only while it is a ColumnPropertyDescriptor whose
            // column still belongs to a DataSource. Any other cached descriptor is resolved again.
            if (pd != null)
            {
                ColumnPropertyDescriptor cpd = pd as ColumnPropertyDescriptor;
                if (cpd != null && cpd.Column != null && cpd.Column.DataSource != null)
                    return pd;
            }

            // A missing DataSource, name or column clears the cache and returns null. Callers such
            // as BelongsTo check for that null.
            if (DataSource == null || columnName == null || !DataSource.Columns.Contains(columnName))
            {
                pd = null;
                return null;
            }

            pd = DataSource.Columns[columnName].PropertyDescriptor;
            return pd;
        }

        /// <summary>
        /// Interner Zugriff auf den PropertyDescriptor
        /// Path löst bei jedem Zugriff relativ langsam eine PropertyDescriptor-Collection auf!
        /// </summary>
        internal PropertyDescriptor FromColumnDescriptor
        {
            get
            {
                // Resolves through the cache in m_pdFromColumn.
                return GetPropertyDescriptor(FromColumnName, ref m_pdFromColumn);
            }
        }

        /// <summary>
        /// Interner Zugriff auf den PropertyDescriptor
        /// Path löst bei jedem Zugriff relativ langsam eine PropertyDescriptor-Collection auf!
        /// </summary>
        internal PropertyDescriptor ToColumnDescriptor
        {
            get
            {
                // Resolves through the cache in m_pdToColumn.
                return GetPropertyDescriptor(ToColumnName, ref m_pdToColumn);
            }
        }

        /// <summary>
        /// Interner Zugriff auf den PropertyDescriptor
        /// Path löst bei jedem Zugriff relativ langsam eine PropertyDescriptor-Collection auf!
        /// </summary>
        internal PropertyDescriptor LockColumnDescriptor
        {
            get
            {
                // Resolves through the cache in m_pdLockColumn. Null means the optional lock
                // column is unused.
                return GetPropertyDescriptor(LockColumnName, ref m_pdLockColumn);
            }
        }

        /// <summary>
        /// Called on schema changes and resets. Descriptors are then looked up again on next
        /// access.
        /// </summary>
        protected virtual void ClearStoredPropertyDescriptors()
        {
            m_pdFromColumn = null;
            m_pdToColumn = null;
            m_pdLockColumn = null;
        }

        private bool GetFromValuesAreUnique()
        {
            // A valid cached answer is returned without scanning rows.
            if (m_bFromValuesAreUniqueValid)
                return m_bFromValuesAreUnique;

            // Without a DataSource or a From column the result is true and is not cached, so the
            // next call checks again.
            if (DataSource == null || FromColumnDescriptor == null)
                return true;

            // The uniqueness check runs on the From index, and the result is cached until an
            // invalidation.
            m_bFromValuesAreUnique = DataSource.AreCurrentValuesUnique(FromColumnDescriptor, typeof(LTKeyComparerIndex), false);
            m_bFromValuesAreUniqueValid = true;

            return m_bFromValuesAreUnique;
        }

        private void InvalidateFromValuesAreUnique()
        {
            // Only marks the cache as stale. The check itself waits until GetFromValuesAreUnique
            // is called.
            m_bFromValuesAreUniqueValid = false;
        }

        private void BuildCaption()
        {
            // The caption stays empty until DataSource, From and To are all set.
            if (DataSource == null || FromColumnName == null || ToColumnName == null)
            {
                Caption = string.Empty;
                return;
            }

            // For example, a DataSource captioned "Orders" with From "Id" and To "Group" gives
            // "Orders Id->Group".
            Caption = DataSource.Caption + " " + FromColumnName + "->" + ToColumnName;
        }

        private void SperreZeile(int n, ReferenceLockStates lockState)
        {
            object baseKey = FromColumnDescriptor.GetValue(DataSource[n]);
            object targetKey = ToColumnDescriptor.GetValue(DataSource[n]);

            // The lock value is written as an internal edit, so the after-change handler does not
            // raise MetadataChanged a second time.
            m_nInternalDataChange++;

            try
            {
                DataSource[LockColumnName, n] = lockState.ToUshort();
            }
            finally
            {
                m_nInternalDataChange--;

                // Runs in finally, so MetadataChanged is raised once per row even when the write
                // threw.
                RaiseReferenceMetadataChanged(n, ReferenceMetadataChangedEventArgs.ReferenceMetadataChangedCategories.LockStateChanged);
            }
        }

        /// <summary>
        /// Erlaubt das Löschen von Referenzen ohne Ikon-Abfrage zusätzlich (d.h. implizit mit dem Löschen der Quelle)
        /// </summary>
        public bool AllowQuickRemove { get; set; }

        /// <summary>
        /// Die Referenzen, die zu gelöschtes Segmenten gehören, werden gelöscht
        /// </summary>
        internal void PerformDeletion()
        {
            // Without Ready there is nothing to commit.
            if (!Ready)
                return; // no anything to do

            // Raised so that the change events fired by CommitRemove are handled as internal.
            m_nInternalDataChange++;
            try
            {
                DataSource.CommitRemove();
            }
            finally
            {
                m_nInternalDataChange--;
            }
        }

        /// <summary>
        /// Löscht die vom Filter ausgewählten Zuordnungseinträge innerhalb der DataSource.
        /// </summary>
        private void InternalRemoveReferences(Func<object, object, bool> filter)
        {
            // Rows are tested and removed inside one batch update. BeforeSetReference is asked
            // with DBNull as the new key and the row's target as the old key.
            DataSource.BeginDataBatchUpdate();
            try
            {
                for (int n = 0; n < DataSource.Rows.Count; n++)
                {
                    object row = DataSource.Rows[n];

                    object baseKey = FromColumnDescriptor.GetValue(row);
                    object targetKey = ToColumnDescriptor.GetValue(row);

                    if (filter(baseKey, targetKey))
                    {
                        // A canceled removal is skipped without changing the result, and the row
                        // stays.
                        if (!RaiseBeforeSetReference(baseKey, baseKey, DBNull.Value, targetKey, SafeGetLocked(row), invokedByKeyChange: false))
                        {
                            // ignoriert
                        }
                        else
                            DataSource.RemoveAt(n);
                    }
                }
            }
            finally
            {
                DataSource.EndDataBatchUpdate();
            }
        }

        private bool AddReferences(object baseKey, IEnumerable aggregateKeys, object oldlogicalDstKey)
        {
            // The key types come from the column descriptors. Each key is converted with
            // ChangeTypeEx, so DBNull stays DBNull.
            Type baseKeyType = FromColumnDescriptor.PropertyType;
            Type targetKeyType = ToColumnDescriptor.PropertyType;
            bool bResult = true;

            object convertedBaseKey = ChangeTypeEx(baseKey, baseKeyType);
            // Marks the adds as internal, so the add handlers do not raise Adding and Added a
            // second time.
            m_nInternalDataChange++;
            try
            {
                foreach (object aggregateKey in aggregateKeys)
                {
                    object convertedTargetKey = ChangeTypeEx(aggregateKey, targetKeyType);

                    // A canceled key is skipped, the rest are still added, and the method then
                    // returns false.
                    if (!RaiseReferenceAdding(convertedBaseKey, convertedTargetKey, oldlogicalDstKey))
                    {
                        bResult = false;
                        continue;
                    }

                    // When AddNew returns something that is not a DataSourceRowBase, the key is
                    // skipped without a change to the result.
                    DataSourceRowBase newRow = DataSource.AddNew() as DataSourceRowBase;
                    if (newRow != null)
                    {
                        try
                        {
                            // Defaults first, then the key columns, so the From and To values are
                            // not replaced by defaults.
                            DataSourceBase.InitWithDefaultValues(newRow);
                            FromColumnDescriptor.SetValue(newRow, convertedBaseKey);
                            ToColumnDescriptor.SetValue(newRow, convertedTargetKey);

                            // EndNew commits the pending row. If anything in this block throws,
                            // CancelNew drops it and the exception propagates.
                            if (DataSource != null)
                                ((ICancelAddNew)DataSource).EndNew(newRow.RowIndex);

                            if (!RaiseReferenceAdded(convertedBaseKey, convertedTargetKey, oldlogicalDstKey))
                                bResult = false;
                        }
                        catch
                        {
                            if (DataSource != null)
                                ((ICancelAddNew)DataSource).CancelNew(newRow.RowIndex);
                            throw;
                        }
                    }
                }
            }
            finally
            {
                m_nInternalDataChange--;
            }

            return bResult;
        }

        private bool SetReferenceSimple(object baseKey, IEnumerable aggregateKeys)
        {
            if (baseKey == null)
            {
                throw new ArgumentNullException("baseKey");
            }

            if (aggregateKeys == null)
            {
                throw new ArgumentNullException("aggregateKeys");
            }

            // The keys are materialized once. More than one key is refused, because single
            // assignment allows one target per base.
            List<object> aggregateKeyList = new List<object>(aggregateKeys.Cast<object>());
            if (aggregateKeyList.Count > 1)
            {
                throw new InvalidOperationException("UseMultiAssignment==false: Keine Mehrfachzuordnung erlaubt.");
            }

            object convertedTargetKey = DBNull.Value;
            // An empty list or a DBNull key means the target becomes DBNull.
            if (aggregateKeyList.Count == 1 && !(aggregateKeyList[0] is System.DBNull))
            {
                convertedTargetKey = ChangeTypeEx(aggregateKeyList[0], ToColumnDescriptor.PropertyType);
            }
            // Only a failed conversion gives null. Then nothing changes and the method returns
            // false.
            if (convertedTargetKey == null)
            {
                return false;
            }

            // not found or already the same references? -> no operation
            GroupingElement ge = DataSource.FindAny(FromColumnDescriptor, typeof(LTKeyComparerIndex), baseKey) as GroupingElement;
            // A base key with no rows is handled as a plain add of the original keys. An empty key
            // list adds nothing.
            if (ge == null || ge.Values.IsEmpty())
            {
                return AddReferences(baseKey, aggregateKeys, DBNull.Value);
            }

            // All existing rows of the base key are rewritten inside one nested batch. The
            // internal counter keeps the handlers quiet meanwhile.
            BeginInit();
            m_nInternalDataChange++;

            bool bResult = true;

            try
            {
                // The row indexes are copied first, so the loop does not walk the index while rows
                // change.
                foreach (int n in ge.Values.ToArray())
                {
                    object row = DataSource[n];
                    object oldTargetKey = ToColumnDescriptor.GetValue(row);
                    // Rows that already point to the target are left alone and raise no event.
                    if (!object.Equals(oldTargetKey, convertedTargetKey))
                    {
                        if (!RaiseBeforeSetReference(baseKey, baseKey, convertedTargetKey, oldTargetKey, SafeGetLocked(row), false))
                        {
                            // do nothing and return with false
                            bResult = false;
                        }
                        else
                        {
                            TraceHelper.Assert(LTGeneralKeyComparer.Instance.Equals(FromColumnDescriptor.GetValue(row), baseKey), false);

                            ToColumnDescriptor.SetValue(row, convertedTargetKey);
                            
                            // The write is checked afterwards. A value that does not stick, for
                            // example because a handler replaced it, throws
                            // InvalidDataModificationException.
                            if (!LTGeneralKeyComparer.Instance.Equals(ToColumnDescriptor.GetValue(row), convertedTargetKey))
                                throw new InvalidDataModificationException();

                            // opt. test
                            if (!LTGeneralKeyComparer.Instance.Equals(FromColumnDescriptor.GetValue(row), baseKey))
                                throw new InvalidDataModificationException();

                            // Every rewritten row raises AfterSetReference. A cancel there only
                            // makes the result false.
                            if (!RaiseAfterSetReference(baseKey, baseKey, convertedTargetKey, oldTargetKey, SafeGetLocked(row), false))
                            {
                                bResult = false;
                            }
                        }
                    }
                }
            }
            finally
            {
                m_nInternalDataChange--;
                EndInit();
            }

            return bResult;
        }

        static IEnumerable SafeConvert(IEnumerable src, Type t)
        {
            // Lazy conversion of each key to the column type. DBNull passes through unchanged,
            // while other values go through Convert.ChangeType, which can throw.
            foreach (object o in src)
            {
                if (!(o is DBNull))
                    yield return Convert.ChangeType(o, t);
                else
                    yield return o;
            }
        }
        static bool IsNotNull(object obj)
        {
            // Predicate for List.FindIndex. It marks key slots that are still unused, because used
            // slots are set to null.
            return obj != null;
        }

        static int FindIndex(List<object> list, object searchFor)
        {
            // Returns the first position whose value equals searchFor under LTGeneralKeyComparer,
            // or -1.
            return list.FindIndex(obj => LTGeneralKeyComparer.Instance.Equals(obj, searchFor));
        }

        /// <summary>
        /// Merges the new target list into the base key's rows. For example, base 7 with rows r1→A
        /// and r2→B and keys [B, C] under ReplaceExisting: r2 matches B and is kept, r1 is
        /// rewritten from A to C, and nothing is left to add.
        /// </summary>
        private bool SetReferenceMultiAssign(object baseKey, IEnumerable aggregateKeysRaw, ReferenceUpdateMode rum)
        {
            if (baseKey == null)
            {
                throw new ArgumentNullException("baseKey");
            }

            if (aggregateKeysRaw == null)
            {
                throw new ArgumentNullException("aggregateKeysRaw");
            }

            List<object> aggregateKeys = new List<object>((SafeConvert(aggregateKeysRaw, DataSource.Columns[ToColumnName].DataType).Cast<object>()));
            GroupingElement ge = DataSource.FindAny(FromColumnDescriptor, typeof(LTKeyComparerIndex), baseKey) as GroupingElement;
            int oldCnt = ge == null ? 0 : ge.Values.Count();
            int newCnt = aggregateKeys.Count;

            // With at most one old row and one new key, replacing is the simple case.
            if (oldCnt <= 1 && newCnt <= 1 && rum == ReferenceUpdateMode.ReplaceExisting)
                return SetReferenceSimple(baseKey, aggregateKeysRaw);

            bool bResult = true;

            m_nInternalDataChange++;

            // Row indexes of the base key's current rows. A matched row is set to -1 and skipped
            // in later passes.
            List<int> putNullDbLaterList = null;

            if (ge == null)
                putNullDbLaterList = new List<int>();
            else
                putNullDbLaterList = new List<int>(ge.Values);

            List<int> deleteRowsLaterList;

            // In replace mode DBNull keys are dropped, so an empty target does not survive next to
            // real ones. A single DBNull key for a base with no rows is kept and becomes one row
            // with an empty target.
            if (rum == ReferenceUpdateMode.ReplaceExisting)
            {
                // DBNulls aus der Neuerung entfernen, bis auf den Fall dass KEINE Zuordnung existiert!
                // (hantiert man DBNull =="gelöscht"); hier bleibt einer übrig)

                bool bLetTheFirstOneSurvive = ge == null && aggregateKeys.Count == 1;

                for (int n = 0; n < aggregateKeys.Count; n++)
                {
                    if (aggregateKeys[n] is DBNull)
                    {
                        if (bLetTheFirstOneSurvive)
                        {
                            bLetTheFirstOneSurvive = false;
                            continue;
                        }

                        aggregateKeys[n] = null;
                    }
                }
            }

            // try to integrate existing new & old keys
            for (int n = 0; n < putNullDbLaterList.Count; n++)
            {
                // delete doubles val
                int i = putNullDbLaterList[n];
                // A row whose target is already in the new list stays as it is, and that key is
                // used up.
                if (i >= 0)
                {
                    object oldTargetKey = DataSource[ToColumnName, i];
                    int keyIndex = FindIndex(aggregateKeys, oldTargetKey);

                    if (keyIndex >= 0)
                    {
                        // das aktuelle ist unverändert. also/Zeile n=i kann ganz ausgelassen werden.
                        putNullDbLaterList[n] = -1;

                        // aber es darf dieser Wert in der Liste nicht mehr vorkommen.
                        aggregateKeys[keyIndex] = null;
                    }
                }
            }

            deleteRowsLaterList = new List<int>();
            try
            {
                // update all Source-/SourceDbNull? newValues
                for (int n = 0; n < putNullDbLaterList.Count; n++)
                {
                    int i = putNullDbLaterList[n];
                    if (i >= 0)
                    {
                        object oldTargetKey = DataSource[ToColumnName, i];
                        // The next unused key, or DBNull when none is left.
                        int keyIndex = aggregateKeys.FindIndex(IsNotNull);
                        object newTargetKey = keyIndex >= 0 ? aggregateKeys[keyIndex] : DBNull.Value;

                        object row = DataSource[i];
                        // When a DBNull target is canceled, its key is dropped so it is not added
                        // later. Other canceled keys stay and are added by AddReferences.
                        if (!RaiseBeforeSetReference(baseKey, baseKey, newTargetKey, oldTargetKey, SafeGetLocked(row), false))
                        {
                            if (keyIndex >= 0 && (newTargetKey is DBNull))
                            {
                                aggregateKeys[keyIndex] = null;
                            }

                            // do nothing and return with false
                            bResult = false;
                        }
                        else
                        {
                            if (keyIndex >= 0)
                            {
                                // A row is rewritten in replace mode, or in any mode when its old
                                // target is DBNull. Other modes keep existing real targets and
                                // append new keys as new rows.
                                if ((rum == ReferenceUpdateMode.ReplaceExisting)
                                    || oldTargetKey is DBNull) // update source existing null
                                {
                                    TraceHelper.Assert(LTGeneralKeyComparer.Instance.Equals(DataSource[FromColumnName, i], baseKey), false);

                                    ToColumnDescriptor.SetValue(row, newTargetKey);

                                    if (!LTGeneralKeyComparer.Instance.Equals(ToColumnDescriptor.GetValue(row), newTargetKey))
                                        throw new InvalidDataModificationException();

                                    // opt. test
                                    if (!LTGeneralKeyComparer.Instance.Equals(FromColumnDescriptor.GetValue(row), baseKey))
                                        throw new InvalidDataModificationException();

                                    if (!RaiseAfterSetReference(baseKey, baseKey, newTargetKey, oldTargetKey, SafeGetLocked(row), false))
                                    {
                                        bResult = false;
                                    }

                                    // The key is used up by this row, so it is not added again at
                                    // the end.
                                    aggregateKeys[keyIndex] = null;

                                    continue;
                                }
                            }

                            // delete unused from
                            if (rum == ReferenceUpdateMode.ReplaceExisting)
                            {
                                if (!RaiseReferenceDeleting(baseKey, oldTargetKey, SafeGetLocked(row)))
                                {
                                    bResult = false;
                                    continue;
                                }

                                deleteRowsLaterList.Add(i);
                            }
                        }
                    }
                }
            }
            finally
            {
                m_nInternalDataChange--;
            }

            // Deletions wait until all rows were looked at, so the collected row indexes still
            // match the rows during the loop.
            DataSource.BeginDataBatchUpdate();
            try
            {
                foreach (var nIndex in deleteRowsLaterList)
                    DataSource.RemoveAt(nIndex);
            }
            finally
            {
                DataSource.EndDataBatchUpdate();
            }

            // add new ones
            aggregateKeys = aggregateKeys.Where(IsNotNull).ToList();

            bResult &= AddReferences(baseKey, aggregateKeys, null);
            return bResult;
        }

        // -------------------------------------
        protected virtual bool CheckExistNonatomarAssignmentRestictions
        {
            // Overridable. This class always reports that restrictions may exist.
            get { return true; }
        }

        #region Pretest
        bool InternalIsMoveAllowed(object aggregateKey1, object aggregateKey2)
        {
            // With no listener every move is allowed. Otherwise a pretest event is sent with null
            // base keys, and handler exceptions propagate.
            if (BeforeSetReference == null)
                return true;

            ChangeReferenceEventArgs args = new ChangeReferenceEventArgs(null, null, aggregateKey1, aggregateKey2, false, true, false);
            BeforeSetReference(this, args);
            return !args.Cancel;
        }

        bool InternalCanSetReference(object baseKey, IEnumerable aggregateKeys, ReferenceUpdateMode rum, bool isInvokedByKeyChange)
        {
            if (BeforeSetReference == null)
                return true;

            // Every distinct current target is paired with every distinct proposed key, and the
            // first cancel returns false. With TreatMissingReferenceAsDBNull off, a base key
            // without rows has no pairs and the result is true.
            foreach (object oldKey in BelongsTo(baseKey).Cast<object>().Distinct())
            {
                foreach (object newKey in aggregateKeys.Cast<object>().Distinct())
                {
                    ChangeReferenceEventArgs args = new ChangeReferenceEventArgs(baseKey, baseKey, oldKey, newKey, false, true, isInvokedByKeyChange);
                    BeforeSetReference(this, args);
                    if (args.Cancel)
                        return false;
                }
            }

            return true;
        }
        #endregion

        bool HaseBaseNonemptyAssignments(object baseKey)
        {
            // True when the base key still has a target that is neither null nor DBNull.
            return BelongsTo(baseKey).Cast<object>().Where(_distKey => _distKey.IsNotNullOrDBNull()).Count() > 0;
        }

        private bool InternalChangeReferenceTarget(object oldKey, object newKey)
        {
            if (DataSource == null || string.IsNullOrEmpty(FromColumnName) || string.IsNullOrEmpty(ToColumnName))
                throw new InvalidOperationException("Index nicht verfügbar");

            // Both keys are converted to the To column type. An empty or missing new key becomes
            // DBNull, which clears the reference.
            newKey = ChangeTypeEx(newKey, ToColumnDescriptor.PropertyType);
            oldKey = ChangeTypeEx(oldKey, ToColumnDescriptor.PropertyType);

            // not found or already the same references? -> no operation
            GroupingElement ge = DataSource.FindAny(ToColumnDescriptor, typeof(LTKeyComparerIndex), oldKey) as GroupingElement;
            // No rows with the old target means there is nothing to change, and the result is
            // true.
            if (ge == null)
                return true;

            BeginInit();
            m_nInternalDataChange++;

            bool bResult = true;
            // BeforeSetReference is told the change comes from a key change only when a real new
            // key is given. AfterSetReference is always told so.
            bool invokedByKeyChange = !(newKey is DBNull);

            List<int> deleteRowsLaterList = new List<int>();

            try
            {
                if (ge.Values.Count() > 0)
                {
                    AggregationTrace.TraceInformation(References_Resources.TraceChangeReferenceTarget1, ge.Values.Count(), oldKey, newKey, DataSource.Caption);
                }

                foreach (int n in ge.Values.ToArray())
                {
                    object row = DataSource[n];
                    object baseKey = FromColumnDescriptor.GetValue(row);
                    if (!RaiseBeforeSetReference(baseKey, baseKey, newKey, oldKey, SafeGetLocked(row), invokedByKeyChange))
                    {
                        bResult = false;
                        continue;
                    }

                    TraceHelper.Assert(LTGeneralKeyComparer.Instance.Equals(ToColumnDescriptor.GetValue(row), oldKey), false);

                    // The indexer writes the value while the internal counter is raised, so the
                    // before-change handler does not check this edit again.
                    DataSource[ToColumnName, n] = newKey; // "setze unter Umgehung von m_dataSource_BeforeChangeValue" 

                    if (!object.Equals(ToColumnDescriptor.GetValue(row), newKey))
                        throw new InvalidDataModificationException();

                    bResult &= RaiseAfterSetReference(baseKey, baseKey, newKey, oldKey, SafeGetLocked(row), invokedByKeyChange: true);

                    // In multi assignment, a row cleared to DBNull is deleted when its base still
                    // has other real targets. For example, base 1 with targets A and B: clearing A
                    // deletes that row, while a base with only A keeps one empty row.
                    if (UseMultiAssignment && newKey is DBNull && HaseBaseNonemptyAssignments(baseKey))
                        deleteRowsLaterList.Add(n);
                }

                DataSource.BeginDataBatchUpdate();
                try
                {
                    foreach (var nIndex in deleteRowsLaterList)
                        DataSource.RemoveAt(nIndex);
                }
                finally
                {
                    DataSource.EndDataBatchUpdate();
                }
            }
            finally
            {
                m_nInternalDataChange--;
                EndInit();
            }

            // After the batch ends, all listeners of the DataSource are told that everything may
            // have changed.
            DataSource.RaiseChangedExternal(ChangeCategory.Everything);

            return bResult;
        }

        private bool InternalChangeReferenceSource(object oldKey, object newKey)
        {
            if (DataSource == null || string.IsNullOrEmpty(FromColumnName) || string.IsNullOrEmpty(ToColumnName))
                throw new InvalidOperationException("Index nicht verfügbar");

            // Both keys are converted to the From column type. The rows are found through the From
            // index under the old key.
            newKey = ChangeTypeEx(newKey, FromColumnDescriptor.PropertyType);
            oldKey = ChangeTypeEx(oldKey, FromColumnDescriptor.PropertyType);

            // not found or already the same references? -> no operation
            GroupingElement ge = DataSource.FindAny(FromColumnDescriptor, typeof(LTKeyComparerIndex), oldKey) as GroupingElement;
            if (ge == null)
                return true;

            BeginInit();
            m_nInternalDataChange++;

            bool bResult = true;
            try
            {
                if (ge.Values.Count() > 0)
                {
                    AggregationTrace.TraceInformation(References_Resources.TraceChangeReferenceTarget2, ge.Values.Count(), oldKey, newKey, DataSource.Caption);
                }

                foreach (int n in ge.Values.ToArray())
                {
                    object row = DataSource[n];
                    object oldTargetKey = ToColumnDescriptor.GetValue(row);
                    object baseKey = FromColumnDescriptor.GetValue(row);

                    // Listeners see the old and the new base key, with the target unchanged on
                    // both sides.
                    if (!RaiseBeforeSetReference(baseKey, newKey, oldTargetKey, oldTargetKey, SafeGetLocked(row), true))
                    {
                        bResult = false;
                        continue;
                    }

                    FromColumnDescriptor.SetValue(row, newKey);

                    if (!object.Equals(FromColumnDescriptor.GetValue(row), newKey))
                        throw new InvalidDataModificationException();

                    // The row's From value is checked before AfterSetReference runs, so the event
                    // sees a value that was actually stored.
                    bResult &= RaiseAfterSetReference(oldKey, newKey, oldTargetKey, oldTargetKey, SafeGetLocked(row), true);
                }
            }
            finally
            {
                m_nInternalDataChange--;
                EndInit();
            }

            // Listeners learn of the change only after EndInit has closed the batch.
            DataSource.RaiseChangedExternal(ChangeCategory.Everything);

            return bResult;
        }

        private void InternalRemoveDuplicates()
        {
            List<int> removeRows = new List<int>();
            // With multi assignment a duplicate means the same From/To pair. Otherwise the same
            // From value alone is a duplicate. For example, rows (1→A), (1→B) and (1→A) lose only
            // the third row in multi mode, but the second and third otherwise.
            IEqualityComparer<_Ref> comparer =
                UseMultiAssignment ?
                (IEqualityComparer<_Ref>)new _Ref.FromToComparer() :
                (IEqualityComparer<_Ref>)new _Ref.FromOnlyComparer();

            Dictionary<_Ref, bool> refCheck = 
                new Dictionary<_Ref, bool>(DataSource.Rows.Count, comparer);

            // The removals run inside one batch update.
            DataSource.BeginDataBatchUpdate();

            try
            {
                for (int n = 0; n < DataSource.Rows.Count; n++)
                {

                    DataSourceRowBase rd = DataSource.Rows[n] as DataSourceRowBase;
                    if (rd != null)
                    {
                        _Ref item = new _Ref(
                            FromColumnDescriptor.GetValue(rd),
                            ToColumnDescriptor.GetValue(rd),
                            rd.RowIndex
                            );

                        // The first row of each key is kept, and later matches are removed.
                        if (refCheck.ContainsKey(item))
                        {
                            removeRows.Add(rd.RowIndex);
                            DataSource.RemoveAt(rd.RowIndex);
                        }
                        else
                        {
                            refCheck.Add(item, true);
                        }
                    }
                }

            }
            finally
            {
                DataSource.EndDataBatchUpdate();
            }

            if (removeRows.Count > 0)
            {
                // The count is traced only when rows were actually removed.
                AggregationTrace.TraceInformation(References_Resources.TraceRemoveDuplicates, removeRows.Count, DataSource.Caption);
            }
            
            refCheck = null;
        }

        /// <summary>
        /// Holds the keys of one row, so that rows can be compared with the comparers below.
        /// </summary>
        private class _Ref
        {
            // from-dings ist meist aggregierende, haben selten dubletten.
            public object From;
            // to-dings sind dagegen eher mehrfach vorhandene leere Werte; es reicht sich die BaseKeys (=From-Dings) anzugucken
            public object To;
            public int Index;

            public _Ref(object from, object to, int nIndex)
            {
                From = from;
                To = to;
                Index = nIndex;
            }

            /// <summary>
            /// Equal when From and To both match under LTGeneralKeyComparer. The hash XORs both key
            /// hashes, so equal pairs always get equal hashes.
            /// </summary>
            public class FromToComparer : IEqualityComparer<_Ref>
            {
                public bool Equals(_Ref x, _Ref y)
                {
                    return LTGeneralKeyComparer.Instance.Equals(x.From, y.From)
                        && LTGeneralKeyComparer.Instance.Equals(x.To, y.To);
                }

                public int GetHashCode(_Ref obj)
                {
                    return LTGeneralKeyComparer.Instance.GetHashCode(obj.From)
                        ^ LTGeneralKeyComparer.Instance.GetHashCode(obj.To);
                }

            }

            /// <summary>
            /// Equal when the From values match. To is ignored for both equality and hashing.
            /// </summary>
            public class FromOnlyComparer : IEqualityComparer<_Ref>
            {
                public bool Equals(_Ref x, _Ref y)
                {
                    return LTGeneralKeyComparer.Instance.Equals(x.From, y.From);
                }

                public int GetHashCode(_Ref obj)
                {
                    return LTGeneralKeyComparer.Instance.GetHashCode(obj.From);
                }

            }
        }
    }
}
