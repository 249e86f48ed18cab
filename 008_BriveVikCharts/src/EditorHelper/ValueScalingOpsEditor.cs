/*
 * Draws a small preview bitmap next to each value-scaling option in the property grid. The three
 * bitmaps are loaded once into static fields. PaintValue picks one by the enum value, fits it into
 * the cell bounds and draws it with bilinear interpolation, restoring the previous interpolation
 * mode afterwards. A null value, or an option without a bitmap, draws nothing beyond the base
 * painting.
 */
using BriveVik.Drawing.Design;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Utilities;

namespace BriveVik.Charts.EditorHelper
{
    public class ValueScalingOpsEditor : LTTypeEditor
    {
        public static IBitmap s_default = ResourceLoader.LoadBitmap("Resources/balkenskal_default_small.png", typeof(ChartSizingModelEditor), Factories.Instance);
        public static IBitmap s_log10 = ResourceLoader.LoadBitmap("Resources/balkenskal_logarithmisch_small.png", typeof(ChartSizingModelEditor), Factories.Instance);
        public static IBitmap s_sqrt = ResourceLoader.LoadBitmap("Resources/balkenskal_wurzel_small.png", typeof(ChartSizingModelEditor), Factories.Instance);

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);

            if (e.Value == null)
                return;

            IBitmap img = null;
            switch ((ValueScalingOps)e.Value)
            {
                case ValueScalingOps.Default:
                    img = s_default;
                    break;
                case ValueScalingOps.Log10:
                    img = s_log10;
                    break;
                case ValueScalingOps.Sqrt:
                    img = s_sqrt;
                    break;
            }

            if (img == null)
                return;

            // IsotropicFitEnlarge derives the source rectangle from the bitmap's full rectangle
            // and the cell bounds.
            RectangleF srcrect = ((RectangleF)e.Bounds).IsotropicFitEnlarge(new RectangleF(PointF.Empty, img.Size));
            // The Graphics object belongs to the grid, so its interpolation mode is saved here and
            // restored after drawing.
            InterpolationMode originalMode = e.Graphics.InterpolationMode;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
            e.Graphics.DrawImage(img, e.Bounds, srcrect, BriveVik.Drawing.GraphicsUnit.Pixel);
            e.Graphics.InterpolationMode = originalMode;
        }
    }
}
