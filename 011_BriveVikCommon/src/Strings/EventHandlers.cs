/*
 * Predicate that tests a text against a pattern and returns a bool.
 */
namespace BriveVik.Common.Strings
{
    public delegate bool LikePatternResolverFunc(string text, string pattern);
}
