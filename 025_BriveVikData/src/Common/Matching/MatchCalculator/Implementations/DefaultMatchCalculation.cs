/*
 * Counts how many source keys find a row in a target list, and how many target rows find a source
 * key. GetMatchResult first resolves both key columns and checks that their types can be compared.
 * A first pass then looks up each source key in the target, by primary key or IBindingList.Find,
 * and collects the keys converted to a common comparison type. The collected keys are sorted, and
 * a second pass binary-searches each target row's key in them. Either pass stops and sets
 * Interrupted when it runs longer than MaximumMillis, which leaves partial counts.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using BriveVik.Common.Comparison;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Conversion;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Data.List;
using BriveVik.Data.Matching;

namespace BriveVik.Data.Common.Matching.MatchCalculator.Implementations {
    internal class DefaultMatchCalculation : IMatchCalculator {
        #region Implementation of MatchCalculator

        /// <summary>
        /// True when the last GetMatchResult stopped a pass early. The counts in that result then
        /// cover only the rows seen before the stop; each call resets it.
        /// </summary>
        public bool Interrupted { get; private set; }

        private static readonly DebugWriterSwitch Debug = new DebugWriterSwitch();
        /// <summary>
        /// When this returns true for a target row, the first pass treats that row as not found.
        /// The second pass skips the row without counting it in any total.
        /// </summary>
        public Predicate<object> ForceNoMatchForTargetRow { get; set; }
        /// <summary>
        /// Receives percentages from 0 to 99 during the target pass, then a final 100.
        /// </summary>
        public Action<int> ProgressCallback { get; set; }

        /// <summary>
        /// Time limit in milliseconds for each of the two passes, measured with
        /// Environment.TickCount; the sort between the passes is not limited.
        /// </summary>
        public int MaximumMillis {
            get;
            set;
        } = 5000;
        /// <summary>
        /// Selects SortParallel instead of ArrayList.Sort for sorting the collected source keys.
        /// </summary>
        public bool AllowParallelCalculation {
            get;
            set;
        } = true;

        private void SendProgressCallback(int n) {
            ProgressCallback?.Invoke(n);
        }

        /// <summary>
        /// Used when the key types cannot be compared: every row on both sides counts as unmatched.
        /// </summary>
        private MatchResult GetCompleteMismatch(IList sourceList, IList targetList) {
            if ((sourceList == null) || (targetList == null)) {
                return MatchResult.Error;
            }
            var result = new MatchResult();
            result.UnmatchedSourceRecordCount = sourceList.Count;
            result.UnmatchedTargetRecordCount = targetList.Count;
            return result;
        }

        public MatchResult GetMatchResult(MatchCalculationArgs e) {
            var result = new MatchResult();
            Interrupted = false;

            var sourceList = ListHelper.GetTypedList(e.SourceTable) as IList;
            if (sourceList == null) {
                return MatchResult.Error;
            }
            string keyPropertyName = e.SourceKeyColumnName;
            // Falls back to the source list's own key column when the args name none.
            if (string.IsNullOrEmpty(keyPropertyName) && (sourceList != null)) {
                keyPropertyName = sourceList.ToDataSource().GetKeyColumnName();
            }
            if (string.IsNullOrEmpty(keyPropertyName)) {
                return MatchResult.Error;
            }
            var comparedProperty = ListHelper.GetListColumns(sourceList)[keyPropertyName];
            if (comparedProperty == null) {
                throw new ArgumentException();
            }

            var typedTargetList = e.TargetTable.GetTypedList();
            if (typedTargetList == null) {
                return MatchResult.Error;
            }
            var ds = typedTargetList.ToDataSource();
            bool hasPrimaryKey = ds.HasPrimaryKey();
            var ibindingList = typedTargetList as IBindingList;
            var iList = typedTargetList as IList;
            // Without an IBindingList the target must have a primary key, because the lookups
            // below go through one or the other.
            if ((ibindingList == null) && (((IPrimaryKey)typedTargetList.ToDataSource()).HasPrimaryKey == false)) {
                return MatchResult.Error;
            }
            keyPropertyName = e.TargetKeyColumnName;
            if ((keyPropertyName == null) && (iList != null)) {
                keyPropertyName = iList.ToDataSource().GetKeyColumnName();
            }
            if (iList == null || keyPropertyName == null) {
                return MatchResult.Error;
            }
            var targetColumn = ListHelper.GetListColumns(typedTargetList)[keyPropertyName];
            if (targetColumn == null) {
                throw new ArgumentException();
            }
            // A source key type that is neither IConvertible nor object must equal the target key
            // type. Otherwise no conversion is tried and the result is a complete mismatch.
            if (!LTComponentHelper.MatchType(comparedProperty.PropertyType, typeof(IConvertible)) && (comparedProperty.PropertyType != typeof(object)) && (comparedProperty.PropertyType != targetColumn.PropertyType)) {
                return GetCompleteMismatch(sourceList, iList);
            }
            if (comparedProperty.PropertyType.IsEnum) {
                return MatchResult.Error;
            }
            // Both sides' keys are converted to cmpType, so the sorted source keys and the target
            // keys are compared with one comparer.
            var cmpType = MatchComparison.GetCompareType(comparedProperty.PropertyType);
            try {
                var sourceValues = new ArrayList();
                sourceValues.Capacity = sourceList.Count;
                int t0 = Environment.TickCount;
                int t1 = Environment.TickCount;
                // Get all column values from the source table
                for (int i = 0; i < sourceList.Count; i++) {
                    int diff = Math.Abs(Environment.TickCount - t1);
                    if (diff > MaximumMillis) {
                        Interrupted = true;
                        break;
                    }
                    object v = comparedProperty.GetValue(sourceList[i]);
                    bool isDBNull = v is DBNull;
                    // A null counts as empty. A DBNull also counts as empty, unless
                    // MatchDBNullValues is set; then it goes on to the lookup like a key.
                    if (!(e.MatchDBNullValues && isDBNull) && v.IsNullOrDBNull()) {
                        result.EmptySourceRecordCount++;
                    }
                    else if ((v is IComparable) == false && !isDBNull) {
                        result.UnmatchedSourceRecordCount++;
                    }
                    else {
                        // The value is converted to the target key type before lookup. A failed
                        // conversion counts as unmatched, and the value is not collected for the
                        // second pass.
                        if (comparedProperty.PropertyType != targetColumn.PropertyType && !isDBNull) {
                            bool ok = false;
                            v = v.TryChangeType(targetColumn.PropertyType, out ok);
                            if (!ok) {
                                result.UnmatchedSourceRecordCount++;
                                continue;
                            }
                        }
                        object referenceRow = null;
                        // Find this column value in the target List
                        if (hasPrimaryKey) {
                            referenceRow = ds.GetRowForPrimaryKey(v);
                        }
                        else if (ibindingList != null) {
                            int index = ibindingList.Find(targetColumn, v);
                            referenceRow = index >= 0 ? ibindingList[index] : null;
                        }
                        // The filter can veto a row the lookup found, turning a match into an
                        // unmatched source record.
                        if (ForceNoMatchForTargetRow != null && ForceNoMatchForTargetRow?.Invoke(referenceRow) == true) {
                            referenceRow = null;
                        }
                        if (referenceRow != null) {
                            result.MatchedSourceRecordCount++;
                        }
                        else {
                            result.UnmatchedSourceRecordCount++;
                        }
                        // Every value that reached the lookup is collected, whether or not it
                        // matched. The second pass therefore searches among all comparable source
                        // keys; a null from conversion leaves the value out.
                        object targetValue = isDBNull ? DBNull.Value : v.ChangeTypeOrReturnNull(cmpType);
                        if (targetValue != null) {
                            sourceValues.Add(targetValue);
                        }
                    }
                }
                t0 = Environment.TickCount;
                try {
                    // The last sort uses LTGeneralKeyComparer, the comparer BinarySearch below
                    // needs the list ordered by. A failure while sorting ends the whole
                    // calculation with Error.
                    if (AllowParallelCalculation) {
                        sourceValues.SortParallel(WirbelComparer.Instance);
                        sourceValues.SortParallel(LTGeneralKeyComparer.Instance);
                    }
                    else {
                        sourceValues.Sort(WirbelComparer.Instance);
                        sourceValues.Sort(LTGeneralKeyComparer.Instance);
                    }
                }
                catch (Exception ex) {
                    ex.TraceError();
                    return MatchResult.Error;
                }
                t0 = Environment.TickCount;
                t1 = Environment.TickCount;
                // Progress is reported about every 5 percent. With 1000 target rows fraction is
                // 50, so calls go out at i = 0, 50, 100 with n = 0, 5, 10, and so on.
                var fraction = Math.Max(1, iList.Count / 20);
                for (int i = 0; i < iList.Count; i++) {
                    int diff = Math.Abs(Environment.TickCount - t1);
                    if (diff > MaximumMillis) {
                        Interrupted = true;
                        break;
                    }
                    if (ProgressCallback != null && i % fraction == 0) {
                        var n = i * 100 / iList.Count;
                        SendProgressCallback(n);
                    }
                    var targetRow = iList[i];
                    if (ForceNoMatchForTargetRow?.Invoke(targetRow) == true) {
                        continue;
                    }
                    object sv = null;
                    sv = targetColumn.GetValue(targetRow);
                    bool isDBNull = sv is DBNull;
                    // Applies the same empty rule as the source side.
                    if (!(e.MatchDBNullValues && isDBNull) && sv.IsNullOrDBNull()) {
                        result.EmptyTargetRecordCount++;
                        continue;
                    }
                    else {
                        if (isDBNull) {
                            sv = DBNull.Value;
                        }
                        else if (sv.IsNullOrDBNullOrNonFinite()) {
                            sv = null;
                        }
                        else {
                            sv = sv.ChangeTypeOrReturnNull(cmpType);
                        }
                        int j = -1;
                        if (sv != null) {
                            try {
                                // BinarySearch returns a negative index when the value is absent.
                                // A comparer exception is logged and also treated as absent.
                                j = sourceValues.BinarySearch(sv, LTGeneralKeyComparer.Instance);
                            }
                            catch (Exception ex) {
                                ex.TraceError();
                                j = -1;
                            }
                        }
                        if (j < 0) {
                            result.UnmatchedTargetRecordCount++;
                        }
                        else {
                            result.MatchedTargetRecordCount++;
                        }
                    }
                }
                // Reports 100 so listeners see the work end, whether or not it was interrupted.
                SendProgressCallback(100);
            }
            catch (Exception ex) {
                // Any other failure is logged, and the counts gathered so far are returned instead
                // of Error.
                ex.TraceError();
            }
            return result;
        }

        /// <summary>
        /// A single shared instance: its settable properties and Interrupted are seen by every
        /// caller that uses it.
        /// </summary>
        public static DefaultMatchCalculation Instance { get; private set; } = new DefaultMatchCalculation();
        #endregion
    }
}
