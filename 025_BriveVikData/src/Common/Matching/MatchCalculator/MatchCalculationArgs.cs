/*
 * Holds the two tables and the key column names for one match calculation. MatchCalculator uses
 * these objects as cache keys, comparing them through
 * MatchCalculationArgsEqualityComparer.Instance.
 */
using System.Diagnostics;
using BriveVik.Common.Comparison;

namespace BriveVik.Data.Common.Matching.MatchCalculator
{
    [DebuggerDisplay("SourceTable={SourceTable}, SourceKeyColumnName={SourceKeyColumnName}, TargetTable={TargetTable}, TargetKeyColumnName={TargetKeyColumnName}, QuickCalculation={QuickCalculation}, Type={GetType()}")]
    public class MatchCalculationArgs
    {
        public object SourceTable { get; set; }
        public string SourceKeyColumnName { get; set; }
        public object TargetTable { get; set; }
        public string TargetKeyColumnName { get; set; }

        /// <summary>
        /// When true, MatchCalculator runs its QuickMatchCalculation delegate instead of
        /// StandardMatchCalculation; every args object built by MatchCalculatorHelper sets it.
        /// </summary>
        public bool QuickCalculation { get; set; } = false;

        public bool MatchDBNullValues { get; set; } = false;
    }

    public class MatchCalculationArgsEqualityComparer
        : PropertyComparer<MatchCalculationArgs>
    {
        public MatchCalculationArgsEqualityComparer()
            : base()
        {
        }

        /// <summary>
        /// A single shared comparer, passed to each cache dictionary that MatchCalculator creates.
        /// </summary>
        public static MatchCalculationArgsEqualityComparer Instance { get; private set; } = new MatchCalculationArgsEqualityComparer();
    }
}
