/*
 * Chooses which part of a string is taken: the middle, the start or the end.
 */
namespace BriveVik.Data.Common.Columns.Substring
{
    public enum SubstringType
    {
        Mid, Left, Right
    }
}
