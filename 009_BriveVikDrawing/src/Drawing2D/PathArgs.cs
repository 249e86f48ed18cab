namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Arguments of IGraphicsPath.Flatten; a null Matrix means no transform. Flatness is the
    /// largest allowed distance between curve and line segments (0.25 as in GDI+).
    /// </summary>
    public class FlattenArgs
    {
        public FlattenArgs()
            : this(null, 0.25f)
        {
        }

        public FlattenArgs(Matrix matrix, float flatness)
        {
            Matrix = matrix;
            Flatness = flatness;
        }

        public Matrix Matrix { get; set; }

        public float Flatness { get; set; }
    }

    /// <summary>
    /// Arguments of IGraphicsPath.GetBounds; a null Matrix means no transform, a null Pen the
    /// bounds of the outline without stroke.
    /// </summary>
    public class PathBoundsArgs
    {
        public PathBoundsArgs()
        {
        }

        public PathBoundsArgs(Matrix matrix, Pen pen)
        {
            Matrix = matrix;
            Pen = pen;
        }

        public Matrix Matrix { get; set; }

        public Pen Pen { get; set; }
    }

    /// <summary>
    /// Arguments of IGraphicsPath.Widen; Flatness is used only together with a Matrix.
    /// </summary>
    public class WidenArgs
    {
        public WidenArgs()
            : this(null, null, 0.25f)
        {
        }

        public WidenArgs(Pen pen)
            : this(pen, null, 0.25f)
        {
        }

        public WidenArgs(Pen pen, Matrix matrix, float flatness)
        {
            Pen = pen;
            Matrix = matrix;
            Flatness = flatness;
        }

        public Pen Pen { get; set; }

        public Matrix Matrix { get; set; }

        public float Flatness { get; set; }
    }

    /// <summary>
    /// Arguments of IGraphicsPath.Warp: SourceRect is mapped onto the parallelogram (3 points) or
    /// quadrilateral (4 points) given by DestinationPoints.
    /// </summary>
    public class WarpArgs
    {
        public WarpArgs()
        {
            WarpMode = WarpMode.Perspective;
            Flatness = 0.25f;
        }

        public WarpArgs(PointF[] destinationPoints, RectangleF sourceRect, Matrix matrix, WarpMode warpMode, float flatness)
        {
            DestinationPoints = destinationPoints;
            SourceRect = sourceRect;
            Matrix = matrix;
            WarpMode = warpMode;
            Flatness = flatness;
        }

        public PointF[] DestinationPoints { get; set; }

        public RectangleF SourceRect { get; set; }

        public Matrix Matrix { get; set; }

        public WarpMode WarpMode { get; set; }

        public float Flatness { get; set; }
    }
}
