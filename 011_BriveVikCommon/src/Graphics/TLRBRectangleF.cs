using System;

namespace BriveVik.Common.Graphics
{
    /// <summary>
    /// Rechteck, das über seine vier Kanten (Top, Left, Right, Bottom) statt über Ursprung und
    /// Größe gehalten wird; jede Kante lässt sich einzeln setzen, ohne die anderen zu verschieben.
    /// </summary>
    public struct TLRBRectangleF
    {
        public TLRBRectangleF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }

        public static explicit operator TLRBRectangleF(System.Drawing.RectangleF rt)
        {
            return new TLRBRectangleF(rt.Left, rt.Top, rt.Right, rt.Bottom);
        }

        public static explicit operator System.Drawing.RectangleF(TLRBRectangleF trt)
        {
            return System.Drawing.RectangleF.FromLTRB(trt.Left, trt.Top, trt.Right, trt.Bottom);
        }

        public static explicit operator TLRBRectangleF(BriveVik.Drawing.RectangleF rt)
        {
            return new TLRBRectangleF(rt.Left, rt.Top, rt.Right, rt.Bottom);
        }

        public static explicit operator BriveVik.Drawing.RectangleF(TLRBRectangleF trt)
        {
            return new BriveVik.Drawing.RectangleF(trt.Left, trt.Top, trt.Right - trt.Left, trt.Bottom - trt.Top);
        }
    }
}
