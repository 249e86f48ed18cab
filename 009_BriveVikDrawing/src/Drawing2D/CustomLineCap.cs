using System;

namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// A line cap drawn from a fill or stroke path, as System.Drawing.Drawing2D.CustomLineCap; the
    /// back ends convert it when a pen uses LineCap.Custom.
    /// </summary>
    public class CustomLineCap : ICloneable, IDisposable
    {
        /// <summary>
        /// Tells plain caps from adjustable arrow caps without a type test.
        /// </summary>
        internal CustomLineCapType clctype = CustomLineCapType.Default;

        internal CustomLineCap()
        {
        }

        public CustomLineCap(IGraphicsPath fillPath, IGraphicsPath strokePath)
            : this(fillPath, strokePath, LineCap.Flat)
        {
        }

        public CustomLineCap(IGraphicsPath fillPath, IGraphicsPath strokePath, LineCap baseCap)
            : this(fillPath, strokePath, baseCap, 0f)
        {
        }

        public CustomLineCap(IGraphicsPath fillPath, IGraphicsPath strokePath, LineCap baseCap, float baseInset)
        {
            FillPath = fillPath;
            StrokePath = strokePath;
            BaseCap = baseCap;
            BaseInset = baseInset;
        }

        public IGraphicsPath FillPath { get; private set; }

        public IGraphicsPath StrokePath { get; private set; }

        public LineCap BaseCap { get; set; }

        public float BaseInset { get; set; }

        public virtual object Clone()
        {
            return new CustomLineCap(FillPath == null ? null : (IGraphicsPath)FillPath.Clone(),
                StrokePath == null ? null : (IGraphicsPath)StrokePath.Clone(), BaseCap, BaseInset);
        }

        public void Dispose()
        {
        }
    }
}
