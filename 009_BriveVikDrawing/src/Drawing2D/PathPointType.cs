namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Values as in System.Drawing, so the back ends can cast between both.
    /// </summary>
    public enum PathPointType
    {
        Start = 0x0,
        Line = 0x1,
        Bezier = 0x3,
        PathTypeMask = 0x7,
        DashMode = 0x10,
        PathMarker = 0x20,
        CloseSubpath = 0x80,
        Bezier3 = 0x3,
    }
}
