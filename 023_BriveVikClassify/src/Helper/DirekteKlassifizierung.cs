/*
 * Reads colours and a symbol size directly from a data value, for direct classless classification,
 * and builds a brush from those colours. A numeric value is taken as an OLE colour and as the size
 * at the same time. Any other value is read from its text as ';'-separated decimal numbers or '#'
 * hex entries, and each readable entry adds one colour. GetBrush turns the resulting colour list
 * into a default brush, the original brush, or a hatch made of all the colours.
 */
using System;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.SpecialBrushes;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Graphics;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BriveVik.Classify.Helper
{
    /// <summary>
    /// Hilfsklasse für Berechnungen bzgl. GenModes.KlassenlosDirekt
    /// </summary>
    public static class DirekteKlassifizierung
    {

        /// <summary>
        /// Die Formatierung dieser Klasse entspricht der ColorTypeConverter.FormatColor zugrundeliegenden Rechtvorschrift für
        /// das Speichern von Farben in eine Zeichenkette.
        /// </summary>
        /// <param name="wert">Ein Wert, der durch Aufruf seiner ToString()-Methode eine mögliche Darstellungsform für doppelkodierte
        /// Aussagen ergibt.</param>
        public static VirtualDirectInfos GetVirtualDirectInfos(this object wert)
        {
            VirtualDirectInfos vdi = new VirtualDirectInfos();
            //ich weiß nicht, mit IConvertible kommt beim Boolean der Fehler: Ungültiges casten von 'Boolean' zu 'double'.
            if (wert is IConvertible && LTComponentHelper.IsNumericType(wert.GetType()))
            {
                // A number that does not fit in an int makes Convert.ToInt32 throw, and then the
                // whole value yields null.
                try
                {
                    int i = Convert.ToInt32(wert);
                    Drawing.Color c = ColorTranslator.FromOle(i);
                    vdi.Colors.Add(c);
                    vdi.Symbolsize = Convert.ToDouble(wert);
                    return vdi;
                }
                catch
                {
                    return null;
                }
            }

            if (wert == null) return null;
            string s = wert.ToString();
            s = s.Trim();
            string[] sp = s.Split(';');

            for (int i = 0; i < sp.Length; i++)
            {
                // Each readable part overwrites Symbolsize, so the last part sets the size while
                // colours accumulate in order. For example, "12;#FF0000" gives two colours and a
                // size of 16711680. Parts that match neither form are skipped.
                if (double.TryParse(sp[i], out var db))
                {
                    vdi.Symbolsize = db;
                    Drawing.Color c = ColorTranslator.FromOle((int)db);
                    vdi.Colors.Add(c);
                }
                else if (sp[i].Length >= 2 && sp[i][0] == '#')
                {
                    string h = sp[i].Substring(1);

                    try
                    {
                        // The hex digits are parsed as an int and then reinterpreted as unsigned,
                        // so FFFFFFFF gives 4294967295. More than eight digits, or non-hex text,
                        // throws and drops that part.
                        uint ui = (uint)int.Parse(h, NumberStyles.AllowHexSpecifier);
                        vdi.Symbolsize = ui;
                        Drawing.Color c = ColorRGBTypeConverter.ColorFromString(sp[i]);
                        vdi.Colors.Add(c);
                    }
                    catch
                    {

                    }
                }
            }
            return vdi;
        }

        /// <summary>
        /// With no colours, defaultResult is returned. With a single colour whose source value is
        /// already a brush, that brush is kept. In every other case, including a single colour from
        /// a plain value, all colours form a backward-diagonal wide hatch.
        /// </summary>
        public static Brush GetBrush(List<Color> farben, object originalValue, Brush defaultResult)
        {
            if (farben.Count == 0) return defaultResult;
            if (farben.Count == 1 && originalValue is EditableBrush eb) return eb;
            if (farben.Count == 1 && originalValue is Brush b) return b;
            return WideHatchBrushExtensions.CreateWideHatchBrushOptimized(farben.ToArray(), 10, HatchStyle.BackwardDiagonal);
        }


        public class VirtualDirectInfos
        {
            public double Symbolsize { get; set; }
            public List<Color> Colors { get; set; } = new List<Color>();
        }
    }
}
