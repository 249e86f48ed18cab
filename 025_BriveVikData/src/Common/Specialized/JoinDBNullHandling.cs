/*
 * Chooses whether DBNull keys take part in a join.
 */
namespace BriveVik.Data.Common.Specialized
{
    public enum JoinDBNullHandling
    {
        JoinDBNull,
        DontJoinDBNull
    }
}
