using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.Logging;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Um Zahlenwerte in die Einheit mm²,cm²,in² usw. umzuwandeln.
    /// </summary>
    [ConvertAlways(ConvertAlwaysMode.ConvertToString)]
    public class QuadratSizeFloatConverter : SizeFloatConverter
    {
        /// <summary>
        /// The cast keeps the numeric enum value, so each QuadratMetricUnit member must share its
        /// value with the matching linear MetricUnit member.
        /// </summary>
        public QuadratSizeFloatConverter(QuadratMetricUnit defUnit) :
            base((MetricUnit)defUnit)
        { }

        /// <summary>
        /// Wandelt die Quadrateinheiten in die Basiseinheiten um.
        /// </summary>
        /// <param name="s">Eine Zahl, beendet von einer möglichen Quadrateinheit</param>
        /// <returns>Der Originalstring, wenn keine Einheit enthalten ist oder die Einheit entfernt, wenn eine enthalten ist.</returns>
        new public static string ToBaseUnit(string s)
        {
            // The first row that matches wins, so rows whose text contains another row's text must
            // come first. "cm²" and "mm²" must stay before "m²", and "qmm" before "qm". Replace
            // changes every occurrence of that suffix.
            for (int i = 0; i < qUnitToUnit.GetLength(0); i++)
            {
                if (s.Contains(qUnitToUnit[i, 0]))
                {
                    return s.Replace(qUnitToUnit[i, 0], qUnitToUnit[i, 1]);
                }
            }
            return s;
        }

        /// <summary>
        /// Wandelt die Basiseinheiten in die Quadrateinheiten um.
        /// </summary>
        /// <param name="s">Eine Zahl, beendet von einer möglichen Basiseinheit</param>
        /// <returns>Der Originalstring, wenn keine Einheit enthalten ist oder die Einheit durch die Quadrateinheit ersetzt wurde, wenn eine enthalten ist.</returns>
        new public static string ToQuadratUnit(string s)
        {
            // Same first-match rule: "m" is last because "cm", "mm" and "km" contain it. The first
            // row listed for a base unit picks its display form, so "cm" becomes "cm²", not "qcm".
            for (int i = 0; i < qUnitToUnit.GetLength(0); i++)
            {
                if (s.Contains(qUnitToUnit[i, 1]))
                {
                    return s.Replace(qUnitToUnit[i, 1], qUnitToUnit[i, 0]);
                }
            }
            return s;
        }

        /// <summary>
        /// Rechnet einen Flächenwert von einer Einheit in eine andere um.
        /// </summary>
        /// <param name="f">Der Float-Wert</param>
        /// <param name="unitFrom">ursprüngliche Einheit</param>
        /// <param name="unitTo">neue Einheit</param>
        /// <returns>gewandelter Wert</returns>
        protected override Single InternalChangeUnit(Single f, MetricUnit unitFrom, MetricUnit unitTo)
        {
            // An area is converted by its side length: 1 m² to cm gives sqrt 1 = 1 m, 100 cm, 100²
            // = 10000 cm². A negative value becomes NaN here.
            f = (float)Math.Sqrt(f); // raus aus dem Quadrat 
            f = base.InternalChangeUnit(f, unitFrom, unitTo); // Umrechnung
            f = (float)Math.Pow(f, 2); // wieder rein ins Quadrat
            return f;
        }
        /// <summary>
        /// Die angepasste Umrechnung in den Displaywert
        /// </summary>
        /// <param name="context">Contextdaten</param>
        /// <param name="culture">Culture</param>
        /// <param name="value">Umzuwandelns Object</param>
        /// <param name="destinationType">Zieltyp</param>
        /// <returns>Angepasster Wert</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The base class writes the linear unit suffix, and it is then swapped for the square
            // form.
            object o = base.ConvertTo(context, culture, value, destinationType);
            if (o is String)
            {
                return ToQuadratUnit((String)o);
            }
            return o;
        }
        /// <summary>
        /// Wandelt den Displaywert um
        /// </summary>
        /// <param name="context">Contextdaten</param>
        /// <param name="culture">Cultures</param>
        /// <param name="value">umzuwandelnder Wert</param>
        /// <returns>gewandelter Wert</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The square suffix is reduced to the linear one before the base class parses.
            // Non-string values pass through unchanged.
            if (value is String)
            {
                value = ToBaseUnit((String)value);
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Zuordnung der Quadrateinheiten zu den Basiseinheiten. 
        /// </summary>
        static string[,] qUnitToUnit = new string[,] { { "cm²","cm" }, { "qcm", "cm" }, { "mm²", "mm" }, { "qmm", "mm" }, { "pt²", "pt" }, { "qpt", "pt" }, { "km²", "km" }, { "qkm", "km" }, { "in²", "in" }, { "sq in", "in" }, { "sqin", "in" }, { "in²", "in" }, { "sq mi", "mi" }, { "mi²", "mi" }, { "sqmi", "mi" }, { "sq yd", "yd" }, { "yd²", "yd" }, { "sqyd", "yd" }, { "sq ft", "ft" }, { "ft²", "ft" }, { "sqft", "ft" }, {"m²","m"},{"qm","m"}}; 

    }
}
