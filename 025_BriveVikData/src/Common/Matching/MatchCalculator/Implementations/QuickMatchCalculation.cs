/*
 * Estimates match statistics between a source and a target list by sampling about 200 source rows
 * instead of scanning both lists. Each sampled key is looked up in the target by primary key or
 * IBindingList.Find. The distinct target rows hit are gathered in a hashtable. The share of
 * distinct hits among sampled rows is then applied to the target row count to estimate matched and
 * unmatched target rows.
 */
using System; 
using System.Collections; 
using System.Linq; 
    
using BriveVik.Common; 
using BriveVik.Common.Conversion; 
using BriveVik.Common.Logging; 
    
using BriveVik.Data.List; 
    
    
  
namespace BriveVik.Data.Common.Matching.MatchCalculator.Implementations { 
    public class QuickMatchCalculation : IMatchCalculator { 
        #region Implementation of MatchCalculator 
  
        public bool Interrupted { get; private set; } 
  
        /// <summary>
        /// The default limit is far shorter than the full calculation's. It is checked only when a
        /// sampled value reaches the lookup, and sampling stops with Interrupted set once it
        /// passes.
        /// </summary>
        public int MaximumMillis { 
            get; 
            set; 
        } = 500; 

        public QuickMatchCalculation() { 
        } 

        public MatchResult GetMatchResult(MatchCalculationArgs e) { 
            var result = new MatchResult(); 
            Interrupted = false; 
  
            var sourceList = ListHelper.GetTypedList(e.SourceTable) as IList;
            // Unlike the full calculation, this one requires a source key column name in the args.
            if (sourceList == null || string.IsNullOrEmpty(e.SourceKeyColumnName)) {  
                return MatchResult.Error; 
            }  
            string keyPropertyName = e.SourceKeyColumnName; 
            if ((keyPropertyName == null) && (sourceList != null)) { 
                keyPropertyName = sourceList.ToDataSource().GetKeyColumnName(); 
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
            var ibindingList = typedTargetList as System.ComponentModel.IBindingList;
            var iList = typedTargetList as IList;
            // Returns Error only when the target has neither a data source nor an IBindingList.
            if ((ds == null) && (ibindingList == null)) { 
                return MatchResult.Error;
            } 
            TraceHelper.Assert(iList != null); 
            keyPropertyName = e.TargetKeyColumnName; 
            if ((keyPropertyName == null) && (iList != null)) { 
                keyPropertyName = iList.ToDataSource().GetKeyColumnName(); 
            } 
            if (keyPropertyName == null) { 
                return MatchResult.Error; 
            } 
            var targetColumn = ListHelper.GetListColumns(typedTargetList)[keyPropertyName]; 
            if (targetColumn == null) { 
                throw new ArgumentException(); 
            } 
            // Sets the step between sampled rows. With 1000 source rows the step is 5, sampling
            // rows 0, 5, ..., 995; below 400 rows the step is 1 and every row is sampled.
            int stepSize = Math.Max(1, sourceList.Count / 200); 
  
            // Counts every sampled row, including empty and unmatched ones, and becomes the
            // denominator of the estimate.
            int numForChance = 0; 
            // Used as a set of target keys, so a target row hit by several sampled source rows
            // counts once.
            var portion = new Hashtable(); 
            int tickStart = Environment.TickCount; 
            for (int i = 0; i < sourceList.Count;) {
                numForChance++;
                object v = comparedProperty.GetValue(sourceList[i]); 
                // The source counts cover the sampled rows only, not the whole source list.
                if (v.IsNullOrDBNull()) {
                    result.EmptySourceRecordCount++;
                }
                else if (v.IsNullOrDBNullOrNonFinite() || (v is IComparable) == false) {
                    result.UnmatchedSourceRecordCount++;
                }
                else {
                    int diff = Math.Abs(Environment.TickCount - tickStart);
                    if (diff > MaximumMillis) {
                        Interrupted = true;
                        break;
                    }
                    object referenceRow = null;
                    if (hasPrimaryKey) {
                        // The primary key lookup uses the raw source value; only the IBindingList
                        // path converts it to the target key type first.
                        referenceRow = ds.GetRowForPrimaryKey(v); 
                    }
                    else if (ibindingList != null) {
                        bool ok = false;
                        object o = v.TryChangeType(targetColumn.PropertyType, out ok);
                        if (ok) {
                            int index = ibindingList.Find(targetColumn, o);
                            referenceRow = index >= 0 ? ibindingList[index] : null;
                        }
                        else {
                            referenceRow = null;
                        }
                    }
                    if (!referenceRow.IsNullOrDBNullOrNonFinite()) {
                        result.MatchedSourceRecordCount++; 
                        try {
                            // The found row is recorded by its target key value. If reading that
                            // value throws, the row object itself is used as the key.
                            object key = targetColumn.GetValue(referenceRow);
                            portion[key] = true;
                        }
                        catch (Exception) {
                            portion[referenceRow] = true;
                        }
                    }
                    else {
                        result.UnmatchedSourceRecordCount++;
                    }
                }

                i += stepSize;
            }

            if (iList != null) {
                // With fewer target rows than samples, the target count becomes the denominator
                // instead.
                numForChance = Math.Min(numForChance, iList.Count);
            }

            // Example: 200 samples hitting 150 distinct target keys, with 1000 target rows, give p
            // = 0.75, so 750 matched and 250 unmatched target rows. EmptyTargetRecordCount is
            // never set here.
            float p = result.MatchedSourceRecordCount == 0 ? 0 : (((float)portion.Count) / (float)numForChance);
            result.MatchedTargetRecordCount = (int)Math.Round(iList.Count * p); 
            result.UnmatchedTargetRecordCount = (int)Math.Round(iList.Count * (1f - p)); 
  
            return result; 
        } 

        public static QuickMatchCalculation Instance { get; private set; } = new QuickMatchCalculation();

        #endregion
    } 
} 
