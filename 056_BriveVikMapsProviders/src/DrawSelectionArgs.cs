/*
 * Extends DrawArgs with what drawing a selection needs: the filter of selected keys, a border pen,
 * a fill brush and a separate massive-fill brush.
 */
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Styles;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers
{
    public class DrawSelectionArgs : DrawArgs
    {
        public DrawSelectionArgs(BriveVik.Drawing.IGraphics g, IStylingContext displayContext, IFilter selectedKeys, BriveVik.Drawing.Pen borderStyle, BriveVik.Drawing.Brush fillStyle)
            : base(g, displayContext)
		{
            SelectedKeys = selectedKeys;
			BorderStyle = borderStyle;
			FillStyle = fillStyle;
			// When no massive brush is given, it defaults to the ordinary fill brush.
			MassiveFillStyle = FillStyle;
        }

       

        /// <summary>
        /// Chains to the five-argument constructor and then overrides MassiveFillStyle; setting
        /// border and fill again repeats the same values.
        /// </summary>
        public DrawSelectionArgs(BriveVik.Drawing.IGraphics g, IStylingContext displayContext, IFilter selectedKeys, BriveVik.Drawing.Pen borderStyle, BriveVik.Drawing.Brush fillStyle, BriveVik.Drawing.Brush massiveFillStyle)
            : this(g, displayContext, selectedKeys, borderStyle, fillStyle)
		{
			BorderStyle = borderStyle;
			FillStyle = fillStyle;
			MassiveFillStyle = massiveFillStyle;
		}

        /// <summary>
        /// The setters are internal, so only this assembly can change the styles after
        /// construction.
        /// </summary>
        public BriveVik.Drawing.Pen BorderStyle { get; internal set; }

        public BriveVik.Drawing.Brush FillStyle { get; internal set; }

        public BriveVik.Drawing.Brush MassiveFillStyle { get; internal set; }

        /// <summary>
        /// Die Filterdefinition, für die zu zeichnen ist.
        /// </summary>
        public IFilter SelectedKeys { get; internal set; }
        
    }
}
