/*
 * Gives each RectElementAppearance its sizing mode, preferred width-to-height ratio, border rule
 * and outline as a graphics path. The type editor uses these to paint a preview of a value. It
 * applies margins, fits the box to the preferred ratio and builds the path. It then fills and
 * outlines the path with antialiasing, restoring the graphics state afterwards.
 */
using System;
using System.ComponentModel;

using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;

using TypeEditorDrawingHelper = BriveVik.Common.Controls.TypeEditors.Helper.TypeEditorDrawingHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
    public static class RectElementAppearanceExtensions
    {
        /// <summary>
        /// Acts as a marker rather than a real ratio. Sampletext returns it, and callers that
        /// compare against it skip ratio fitting, so any shape with a true ratio of 5 would be
        /// treated the same way.
        /// </summary>
        public static float UndefinedRatio { get; private set; } = 5F;
        public static float HorzLineRatio { get; private set; } = 4F;

        /// <summary>
        /// Quadrat, Circle, Em80Pie and Em80Segment keep their aspect ratio when sized. Every other
        /// appearance may be stretched.
        /// </summary>
        public static SizeMode GetSizeMode(this RectElementAppearance rea)
        {
            switch (rea)
            {
                case RectElementAppearance.Quadrat:
                case RectElementAppearance.Circle:
                case RectElementAppearance.Em80Pie:
                case RectElementAppearance.Em80Segment:
                    return SizeMode.Isotropic;
                default:
                    return SizeMode.Anisotropic;
            }
        }

        /// <summary>
        /// Rect, Ellipse and RoundedRect prefer 1.5:1, HorzLine prefers 4:1, and every unlisted
        /// appearance prefers 1:1.
        /// </summary>
        public static float GetPreferredWidthHeightQuotient(this RectElementAppearance rea)
        {
            switch (rea)
            {
                case RectElementAppearance.Rect:
                case RectElementAppearance.Ellipse:
                case RectElementAppearance.RoundedRect:
                    return 1.5F;
                case RectElementAppearance.Sampletext:
                    return UndefinedRatio;
                case RectElementAppearance.HorzLine:
                    return HorzLineRatio;
                default:
                    return 1f;
            }
        }
        /// <summary>
        /// Widens or narrows the box about its centre so its width over height matches the
        /// preferred ratio of the shape, keeping the height; shapes without a fixed ratio
        /// (<see cref="UndefinedRatio"/>) and empty boxes are returned as they are.
        /// </summary>
        public static ParallelogramF SetToPreferredWidthHeightQuotient(this ParallelogramF par, RectElementAppearance rea)
        {
            var d = rea.GetPreferredWidthHeightQuotient();
            if (d == UndefinedRatio || par.Width <= 0 || par.Height <= 0)
                return par;
            // For example, a 200×100 box for Rect has wh = 2 and d = 1.5, so the x scale is 0.75
            // and the width becomes 150.
            float wh = par.Width / par.Height;
            return par.Scale(d / wh, 1);
        }

        /// <summary>
        /// Only Sampletext and HorzLine go without an outline.
        /// </summary>
        public static bool ShouldDrawBorder(RectElementAppearance rea)
        {
            switch (rea)
            {
                case RectElementAppearance.Sampletext:
                case RectElementAppearance.HorzLine:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false and leaves the path unchanged for appearances not listed, such as
        /// Sampletext or UserDefinedPolygon. HorzLine adds a plain rectangle.
        /// </summary>
        public static bool AddToGraphicsPath(this RectElementAppearance rea, RectangleF bounds, IGraphicsPath gp)
        {
            if (gp == null) throw new ArgumentNullException(nameof(gp));
            switch (rea)
            {
                case RectElementAppearance.Rect:
                case RectElementAppearance.Quadrat:
                case RectElementAppearance.HorzLine:
                    gp.AddRectangle(bounds);
                    break;
                case RectElementAppearance.Ellipse:
                case RectElementAppearance.Circle:
                    gp.AddEllipse(bounds);
                    break;
                case RectElementAppearance.Em80Pie:
                    // The ellipse is twice the size of the bounds, so its centre is the
                    // bottom-right corner of the bounds. The 90-degree sweep from 180 draws one
                    // quarter that exactly fills the bounds.
                    gp.AddPie(bounds.Left, bounds.Top, bounds.Width * 2, bounds.Height * 2, 180, 90);
                    break;
                case RectElementAppearance.Em80Segment:
                    // Sweeps 270 degrees from 225 to 135, leaving a 90-degree wedge open between
                    // 135 and 225.
                    gp.AddPie(bounds.Left, bounds.Top, bounds.Width, bounds.Height, 225, 270);
                    break;
                case RectElementAppearance.RoundedRect:
                    // The corner radius is a quarter of the shorter side. For example, an 80×40
                    // box gets a radius of 10.
                    gp.AddPath(Common.Graphics.SpecialForms.RoundedRect.GetAsPath(gp.DrawingFactory, bounds, Math.Min(bounds.Height, bounds.Width) / 4), true);
                    break;
                default:
                    return false;
            }
            return true;
        }
    }
    public class RectElementAppearanceTypeEditor : LTTypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public Brush Fill { get; set; }
        /// <summary>
        /// Editors start with DefaultPen, which PaintValue recognises by reference and replaces
        /// with a hairline in the context's fore colour.
        /// </summary>
        public Pen Pen { get; set; } = DefaultPen;
        public static Pen DefaultPen = BriveVik.Drawing.Pens.Black;
        [DefaultValue(true)]
        public bool ApplyMargins { get; set; } = true;

        public override void PaintValue(PaintValueEventArgs e)
        {
            // Values that are not appearances, and user-defined polygons, paint nothing.
            if (!(e.Value is RectElementAppearance)) return;
            var rea = (RectElementAppearance)e.Value;
            if (rea == RectElementAppearance.UserDefinedPolygon)
                return;
            RectangleF r = e.Bounds;
            if (ApplyMargins)
                r = TypeEditorDrawingHelper.ApplyDefaultMargins(e.Bounds);
            // Sampletext's undefined ratio skips fitting, so its shape fills the whole margin box.
            var d = rea.GetPreferredWidthHeightQuotient();
            if (d != RectElementAppearanceExtensions.UndefinedRatio)
            {
                r = TypeEditorDrawingHelper.GetBoundsForAspectRatio(r, d);
            }
            var gp = e.Graphics.DrawingFactory.CreateGraphicsPath();
            // The result is ignored, so an appearance without an outline leaves an empty path and
            // nothing visible is drawn.
            rea.AddToGraphicsPath(r, gp);
            // The state is saved before SmoothingMode changes, and restored in finally even if
            // drawing throws.
            var saveResult = e.Graphics.Save();
            try
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                if (Fill != null)
                {
                    using (var nbrush = new PrepareBrushInplaceScope(Fill))
                    {
                        nbrush.PrepareForDrawing(gp);
                        nbrush.PrepareForDrawing(e.Graphics, r);
                        e.Graphics.FillPath(nbrush.Brush, gp);
                    }
                }
                if (Pen != null && RectElementAppearanceExtensions.ShouldDrawBorder(rea))
                {
                    var pen = Pen;
                    if (pen == DefaultPen)
                    {
                        pen = new BriveVik.Drawing.Pen(e.Context.ForeColor(), 0f) {LineJoin = LineJoin.Miter, StartCap = LineCap.Square, EndCap = LineCap.Square};
                    }
                    e.Graphics.DrawPath(pen, gp);
                    // This tests the property, not the local pen, so only the temporary pen
                    // created above is disposed. A pen supplied by the caller is never disposed
                    // here.
                    if (Pen == DefaultPen)
                    {
                        pen.Dispose();
                    }
                }
            }
            finally
            {
                e.Graphics.Restore(saveResult);
            }
        }
    }
}
