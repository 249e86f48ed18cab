namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// The short forms of the IGraphicsPath members, as System.Drawing.Drawing2D.GraphicsPath
    /// offers them; they all end in the argument-object members of the interface.
    /// </summary>
    public static class IGraphicsPathExtensions
    {
        /// <summary>
        /// Default tension of AddClosedCurve, as in GDI+.
        /// </summary>
        public static float DefaultTension = 0.5f;

        public static void AddArc(this IGraphicsPath path, float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            path.AddArc(new RectangleF(x, y, width, height), startAngle, sweepAngle);
        }

        public static void AddBezier(this IGraphicsPath path, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
        {
            path.AddBezier(new PointF(x1, y1), new PointF(x2, y2), new PointF(x3, y3), new PointF(x4, y4));
        }

        public static void AddClosedCurve(this IGraphicsPath path, PointF[] points)
        {
            path.AddClosedCurve(points, DefaultTension);
        }

        public static void AddEllipse(this IGraphicsPath path, float x, float y, float width, float height)
        {
            path.AddEllipse(new RectangleF(x, y, width, height));
        }

        public static void AddLine(this IGraphicsPath path, float x1, float y1, float x2, float y2)
        {
            path.AddLine(new PointF(x1, y1), new PointF(x2, y2));
        }

        public static void AddPie(this IGraphicsPath path, float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            path.AddPie(new RectangleF(x, y, width, height), startAngle, sweepAngle);
        }

        /// <summary>
        /// The bounds of the points, without transform and pen.
        /// </summary>
        public static RectangleF GetBounds(this IGraphicsPath path)
        {
            return path.GetBounds(new PathBoundsArgs());
        }

        public static RectangleF GetBounds(this IGraphicsPath path, Matrix matrix)
        {
            return path.GetBounds(new PathBoundsArgs(matrix, null));
        }

        public static RectangleF GetBounds(this IGraphicsPath path, Matrix matrix, Pen pen)
        {
            return path.GetBounds(new PathBoundsArgs(matrix, pen));
        }

        public static void Widen(this IGraphicsPath path, Pen pen)
        {
            path.Widen(new WidenArgs(pen));
        }

        public static void Widen(this IGraphicsPath path, Pen pen, Matrix matrix, float flatness)
        {
            path.Widen(new WidenArgs(pen, matrix, flatness));
        }

        /// <summary>
        /// Widens the path to the outline of a solid pen of the given width.
        /// </summary>
        public static void Widen(this IGraphicsPath path, float width)
        {
            using (var pen = new Pen(Color.Black, width))
                path.Widen(new WidenArgs(pen));
        }
    }
}
