/*
 * Computes a MatchResult from MatchCalculationArgs, either through an implementing object or
 * through the delegate below, which has the same signature.
 */
namespace BriveVik.Data.Common.Matching.MatchCalculator
{
    public interface IMatchCalculator
    {
        MatchResult GetMatchResult(MatchCalculationArgs e);
    }

    public delegate MatchResult MatchCalculationFunc(MatchCalculationArgs e);
}
