/*
 * Marks whether a joined column comes from the left list or the right list.
 */
namespace BriveVik.Data.Common.Specialized
{
    public enum JoinedColumnSource { Left, Right }
}
