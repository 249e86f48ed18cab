namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Points and point types (PathPointType) of a path, one type per point; mirrors
    /// System.Drawing.Drawing2D.PathData.
    /// </summary>
    public sealed class PathData
    {
        public PointF[] Points { get; set; }

        public byte[] Types { get; set; }
    }
}
