/*
 * Derives record totals, match percentages and the traffic-light value from a MatchResult; empty
 * records are left out of every total.
 */
namespace BriveVik.Data.Common.Matching.MatchCalculator
{
    public static class MatchResultExtensions
    {
        public static float GetSourceRecordCount(this MatchResult mr) =>
            mr.MatchedSourceRecordCount + mr.UnmatchedSourceRecordCount;

        public static float GetMatchedSourcePercent(this MatchResult mr)
        {
            float srcc = mr.GetSourceRecordCount();
            if (srcc != 0)
                return 100.0F * mr.MatchedSourceRecordCount / srcc;
            // Zero records give 0 percent instead of a division by zero.
            return 0;
        }

        public static float GetTargetRecordCount(this MatchResult mr) =>
            mr.MatchedTargetRecordCount + mr.UnmatchedTargetRecordCount;

        public static float GetMatchedTargetPercent(this MatchResult mr)
        {
            float trgc = mr.GetTargetRecordCount();
            if (trgc != 0)
                return 100.0F * mr.MatchedTargetRecordCount / trgc;
            return 0;
        }

        public static AmpelValues CalcAmpelValues(this MatchResult mr)
        {
            if (mr.InError)
                return AmpelValues.Invalid;

            // Example: 96 of 100 source records and 60 of 100 target records matched gives Green.
            // With the source at 96% and the target at 40%, the result is neither Green nor Red,
            // so it is Yellow.
            if (mr.GetMatchedTargetPercent() > 50 && mr.GetMatchedSourcePercent() > 95)
                return AmpelValues.Green;

            // A side with no records has 0 percent, so an empty target always ends Red unless the
            // result is in error.
            if (mr.GetMatchedTargetPercent() == 0 || mr.GetMatchedSourcePercent() < 50)
                return AmpelValues.Red;

            return AmpelValues.Yellow;
        }
    }
}
