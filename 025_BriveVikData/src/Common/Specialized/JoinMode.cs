namespace BriveVik.Data.Common.Specialized
{
    /// <summary>
    /// Full, left or right join.
    /// </summary>
    public enum JoinMode { Full, Left, Right }
}
