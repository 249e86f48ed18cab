using System;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing.CommonSupport
{
    /// <summary>
    /// Conversions between the graphics units and between the coordinate spaces of an IGraphics,
    /// shared by the back ends.
    /// </summary>
    public static class GraphicsUnitSupport
    {
        /// <summary>
        /// How many units make one inch. Pixel and World use dpi; World is further divided by the
        /// scale of worldTransform when one is given. Display counts as 1/100 inch, as for
        /// printers.
        /// </summary>
        public static float GetUnitsPerInch(GraphicsUnit gu, float dpi = 96f, Matrix worldTransform = null)
        {
            switch (gu)
            {
                case GraphicsUnit.World:
                    if (worldTransform != null)
                    {
                        double scale = Math.Sqrt(Math.Abs(worldTransform.Determinant()));
                        if (scale != 0)
                            return (float)(dpi / scale);
                    }
                    return dpi;
                case GraphicsUnit.Pixel:
                    return dpi;
                case GraphicsUnit.Display:
                    return 100f;
                case GraphicsUnit.Point:
                    return 72f;
                case GraphicsUnit.Inch:
                    return 1f;
                case GraphicsUnit.Document:
                    return 300f;
                case GraphicsUnit.Millimeter:
                    return 25.4f;
                default:
                    throw new ArgumentOutOfRangeException("gu");
            }
        }

        /// <summary>
        /// How many destination units make one source unit, e.g. 72/25.4 from millimeters to
        /// points.
        /// </summary>
        public static float GetDestPerSrcUnits(GraphicsUnit guFrom, GraphicsUnit guTo, float dpi, Matrix worldTransform = null)
        {
            return GetUnitsPerInch(guTo, dpi, worldTransform) / GetUnitsPerInch(guFrom, dpi, worldTransform);
        }

        /// <summary>
        /// The scale from page units (PageUnit, PageScale) to device pixels in x.
        /// </summary>
        public static float GetPageToDeviceScale(IGraphics g)
        {
            return GetPageScale(g, g.DpiX);
        }

        /// <summary>
        /// The transform from page coordinates to device pixels.
        /// </summary>
        public static Matrix GetPageToDeviceMatrix(IGraphics g)
        {
            return Matrix.Scaling(GetPageScale(g, g.DpiX), GetPageScale(g, g.DpiY));
        }

        private static float GetPageScale(IGraphics g, float dpi)
        {
            float scale = g.PageScale;
            if (scale == 0)
                scale = 1;
            if (g.PageUnit == GraphicsUnit.World || g.PageUnit == GraphicsUnit.Pixel)
                return scale;
            return GetDestPerSrcUnits(g.PageUnit, GraphicsUnit.Pixel, dpi) * scale;
        }

        /// <summary>
        /// The transform from the given space to device pixels.
        /// </summary>
        private static Matrix GetToDeviceMatrix(IGraphics g, CoordinateSpace space)
        {
            switch (space)
            {
                case CoordinateSpace.Device:
                    return new Matrix();
                case CoordinateSpace.Page:
                    return GetPageToDeviceMatrix(g);
                default:
                    var m = g.Transform;
                    m.Multiply(GetPageToDeviceMatrix(g), MatrixOrder.Append);
                    return m;
            }
        }

        /// <summary>
        /// Converts pts in place from srcSpace to destSpace, as Graphics.TransformPoints does.
        /// </summary>
        public static void TransformPoints(IGraphics g, CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] pts)
        {
            if (g == null)
                throw new ArgumentNullException("g");
            if (pts == null)
                throw new ArgumentNullException("pts");
            if (destSpace == srcSpace)
                return;
            var m = GetToDeviceMatrix(g, srcSpace);
            var toDest = GetToDeviceMatrix(g, destSpace);
            toDest.Invert();
            m.Multiply(toDest, MatrixOrder.Append);
            m.TransformPoints(pts);
        }
    }
}
