namespace BriveVik.Data.Common.Specialized
{
    /// <summary>
    /// Full, left or right join.
    /// </summary>
    public enum JoinMode { Full, Left, Right,
        // OuterFull: every row of both sides, with its partner or without; driven by the left list.
        OuterFull,
        // Inner is Full, the view editor's preset relation: only rows with a partner on both sides;
        // driven by the left list like Left.
        Inner = Full,
        // Other names the callers use for the same modes.
        FullJoin = Full, FullPreserving = Full,
        LeftJoin = Left, LeftPreserving = Left, LeftOuter = Left,
        RightJoin = Right, RightPreserving = Right,
        InnerJoin = Inner, SimpleJoin = Inner, LeftInner = Inner, Using = Inner }
}
