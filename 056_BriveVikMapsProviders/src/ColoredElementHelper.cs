/*
 * Resolves an element area's fill brush by letting its logical area layer's AreaPaint handler fill
 * in an AreaPaintEventArgs, and returns the given default when no such handler exists.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers
{
    public static class ColoredElementHelper
    {
        public static Brush GetBrush(IStylingContext stylingContext, IElementArea a)
        {
            return GetBrush(stylingContext, a, Brushes.Transparent);
        }

        public static Brush GetBrush(IStylingContext stylingContext, IElementArea a, Brush def)
        {
            if (!(a.Layer is ILogicalAreaLayer logical) || logical.AreaPaint == null)
                return def;

            var args = new AreaPaintEventArgs(stylingContext, a.Key.ToString(), a.Index, a.ParentPlacement);
            logical.AreaPaint(a, args);

            // A handler that sets only a pen still yields a fill: a solid brush in the pen's
            // color. If it sets neither, null is returned, not the default.
            if (args.Brush == null && args.Pen != null)
            {
                return new SolidBrush(args.Pen.Color);
            }
            return args.Brush;
        }
    }
}
