/*
 * Carries the matched, unmatched and empty record counts for both sides of a match, plus an error
 * flag. The traffic-light value is derived from these counts each time it is read.
 */
using System.Diagnostics;

namespace BriveVik.Data.Common.Matching.MatchCalculator
{
    [DebuggerDisplay("MatchedSourceRecordCount={MatchedSourceRecordCount}, UnmatchedSourceRecordCount={UnmatchedSourceRecordCount}, MatchedTargetRecordCount={MatchedTargetRecordCount}, UnmatchedTargetRecordCount={UnmatchedTargetRecordCount}, Type={GetType()}")]
    public class MatchResult
    {
        public int MatchedSourceRecordCount { get; set; }
        public int UnmatchedSourceRecordCount { get; set; }
        public int EmptySourceRecordCount { get; set; }

        public int MatchedTargetRecordCount { get; set; }
        public int UnmatchedTargetRecordCount { get; set; }
        public int EmptyTargetRecordCount { get; set; }

        public AmpelValues Ampel => this.CalcAmpelValues();

        public bool InError { get; internal set; } = false;

        /// <summary>
        /// A shared error instance with all counts at zero; its Ampel is Invalid.
        /// </summary>
        public static MatchResult Error = new MatchResult() { InError = true };
    }
}
