/*
 * Paints previews for Werteklasse values in the Styles and Combi columns. The class's tag, which
 * may be an image, a line style or a font, is drawn through a colourised editor that is fed the
 * representative colour of the class's brush. Each small editor subclass only overrides its colour
 * source to return the colour given to its constructor.
 */
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Maps.Layout;
using System.ComponentModel;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    public class KlassifizierungColumnCombiEditor : LTTypeEditor
    {

        public KlassifizierungColumnCombiEditor()
        {
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        /// <summary>
        /// Each tag type is tested in turn, and a matching one is drawn in the class colour. The
        /// base PaintValue runs after that whether or not anything matched. A value that is not a
        /// Werteklasse returns straight away, without the base painting.
        /// </summary>
        public override void PaintValue(PaintValueEventArgs e)
        {
            Werteklasse w = e.Value as Werteklasse;
            if (w == null)
                return;
            TransparentImage ti = w.Tag as TransparentImage;
            if (ti != null)
                DrawCombined(e, ti, w);

            EditableLineStyle els = w.Tag as EditableLineStyle;
            if (els != null)
                DrawCombined(e, els, w);

            SizelessFont sf = w.Tag as SizelessFont;
            if (sf != null)
                DrawCombined(e, sf, w);

            base.PaintValue(e);
        }

        private void DrawCombined(PaintValueEventArgs e, TransparentImage ti, Werteklasse wk)
        {
            // A brush of any kind is reduced to one representative colour, because the image
            // editor colourises with a single Color.
            TransparentImageColorizedEditor tice = new TransparentImageColorizedEditor(CommonBrush.GetRepresentativeColor(wk.farbe)); 
            tice.PaintValue(ti, e.Graphics, e.Bounds);
        }
        private void DrawCombined(PaintValueEventArgs e, EditableLineStyle els, Werteklasse wk)
        {
            GeographicCombinedPenStyleColorizedEditor tice = new GeographicCombinedPenStyleColorizedEditor(CommonBrush.GetRepresentativeColor(wk.farbe));
            tice.PaintValue(els.CombinedPenStyle, e.Graphics, e.Bounds);
        }
        private void DrawCombined(PaintValueEventArgs e, SizelessFont sf, Werteklasse wk)
        {
            SizelessFontColorizedEditor tice = new SizelessFontColorizedEditor(CommonBrush.GetRepresentativeColor(wk.farbe));
            tice.PaintValue(sf, e.Graphics, e.Bounds);
        }


    }

    /// <summary>
    /// Replaces the colour the image editor would otherwise take from its context with the fixed
    /// colour given at construction.
    /// </summary>
    class TransparentImageColorizedEditor : TransparentImageEditorWinforms
    {
        Drawing.Color m_c;
        public TransparentImageColorizedEditor(Drawing.Color c)
        {
            m_c = c;
        }

        protected override Drawing.Color GetColor(ITypeDescriptorContext ctx)
        {
            return m_c;
        }
    }

    class GeographicCombinedPenStyleColorizedEditor : BriveVik.Common.TypeEditors.GeographicCombinedPenStyleEditor
    {
        Drawing.Color m_c;
        public GeographicCombinedPenStyleColorizedEditor(Drawing.Color c)
        {
            m_c = c;
        }

        protected override Drawing.Color GetColor(ITypeDescriptorContext context)
        {
            return m_c;
        }
    }

    /// <summary>
    /// Unlike the other two editors, this one works with a Brush, so the colour is wrapped in a
    /// SolidBrush once in the constructor.
    /// </summary>
    class SizelessFontColorizedEditor : SizelessFontEditor
    {
        Brush m_c;
        public SizelessFontColorizedEditor(Drawing.Color c)
        {
            m_c = new SolidBrush(c);
        }

        protected override Brush GetColor()
        {
            return m_c;
        }
    }
}
