// Stand-in for the native MELRANIA map engine (the C++ half of BriveVik.BrinoVik, not in the source).
// This file: drawing of areas, borders, texts, symbols and free objects through the program's IGraphics
// (BriveVik.Drawing), and the boxes the hit tests use.
using System;
using BriveVik.BrinoVik;
using BriveVik.Drawing;

namespace MelraniaEngine
{
    internal static class MelraniaRenderer
    {
        private static readonly Font s_defaultFont = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.World);

        /// <summary>The bounding box of a free object: the text box for texts, the symbol square for symbols.</summary>
        public static RectangleF FreeObjectBounds(GeoTemplate t, GeoFreeObject fo, IGraphics g)
        {
            if (fo.Kind == FreeObjectKind.Text)
            {
                MTextdarstellung td;
                Font font = t.Textdarstellungen.TryGetValue(fo.TextdarstellungID, out td) && td.Schriftart != null ? td.Schriftart : s_defaultFont;
                SizeF size = g != null ? g.MeasureString(fo.Name ?? "", font) : new SizeF(font.Size * (fo.Name ?? "").Length * 0.6f, font.Size);
                return new RectangleF(fo.Mittelpunkt.X - size.Width / 2f, fo.Mittelpunkt.Y - size.Height / 2f, size.Width, size.Height);
            }
            MSymboldarstellung sd;
            float s = t.Symboldarstellungen.TryGetValue(fo.SymboldarstellungID, out sd) ? sd.Size : 1000f;
            return new RectangleF(fo.Mittelpunkt.X - s / 2f, fo.Mittelpunkt.Y - s / 2f, s, s);
        }
    }
}
