using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using BriveVik.Drawing;
using BriveVik.Common.Conversion;
using BriveVik.Common.Logging;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Die Klasse wird verwendet, wenn nicht von Anfang an auf m², km², cm² gewandelt werden soll, sondern die richtige Wandlung gefunden 
    /// werden soll, falls ein anderer Wert verwendet wird.
    /// Konvertiert von und in Strings.
    /// Beispielsweise Maximalwert bei Dichtediagramm. Der Wert Null Meter ist wahrscheinlicher als die Null Quadratkilometer für die Einheit der Fläche. 
    /// </summary>
    public class SizeFloatConverterAutoMetric : SizeFloatConverter
    {
        /// <summary>
        /// One shared instance. CheckUnit changes its DisplayUnit, so a switched unit carries over
        /// to later calls.
        /// </summary>
        public static SizeFloatConverterAutoMetric Instance { get; internal set; }

        static SizeFloatConverterAutoMetric()
        {
            Instance = new SizeFloatConverterAutoMetric();
        }

        /// <summary>
        /// Values are stored in metres. Display starts at the user's geographic unit, read once
        /// here.
        /// </summary>
        public SizeFloatConverterAutoMetric() : base(Graphics.Metric.MetricUnit.M)
        {
            base.DisplayUnit = AppDisplaySizeSettings.GetCurrent().GeographicUnit;
        }
        /// <summary>
        /// Switches the display unit only while it is still M or Yard. After a switch, no branch
        /// applies, so it never switches back.
        /// </summary>
        private void CheckUnit(object value, CultureInfo culture)
        {
            if (value == null)
            {
                return;
            }

            Double d;
            // Non-numeric values and zero keep the unit, so 0 is not moved to a smaller unit.
            if (!LTConvert.TryToDouble(value, culture, out d) || d == 0) // sonst Datentype oder 0:müssen wir nicht weiter machen
            {
                return;
            }

            if (DisplayUnit == Graphics.Metric.MetricUnit.M)
            {
                if (d > 1000)
                {
                    DisplayUnit = Graphics.Metric.MetricUnit.Km;

                }
                if (d < 0.001)
                {
                    DisplayUnit = Graphics.Metric.MetricUnit.Mm;

                }
                // This check applies only to values that the millimetre check did not take. Negative
                // values count as below 0.001 too.
                else if (d < 1)
                {
                    DisplayUnit = Graphics.Metric.MetricUnit.Cm;

                }
            }
            else if (DisplayUnit == Graphics.Metric.MetricUnit.Yard)
            {
                if (d > 1000)
                {
                    DisplayUnit = Graphics.Metric.MetricUnit.UsMile;
                }
                if (d < 1)
                {
                    DisplayUnit = Graphics.Metric.MetricUnit.Inch;
                }

            }
        }
        /// <summary>
        /// Wandelt sich die Einheit automatisch um, gibt es in den Userdaten nichts Näheres ein.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object o = base.ConvertFrom(context,culture,value);

            // The unit is kept so a switch made by CheckUnit can be detected.
            Graphics.Metric.MetricUnit outUnit = DisplayUnit; // der Wert ändert sich bei der ersten Zuweisung eventuell
            CheckUnit(o, culture);// Wert prüfen, ob andere Einheit nötig ist

            if (outUnit == DisplayUnit)                // wenn Einheit nicht geändert wurde, Ergebnis zurückgeben
                return o;

            // Parsed again so the result uses the unit CheckUnit just picked.
            return base.ConvertFrom(context, culture, value); // ansonsten nochmal versuche zu wandeln.
        }
        /// <summary>
        /// Wandelt sich die Einheit automatisch um, gibt es in den Userdaten nichts Näheres ein.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Flags only System.Drawing.SizeF. The SizeF handled below is the type from the
            // imported drawing namespace.
            TraceHelper.Assert(value == null || value.GetType().FullName != "System.Drawing.SizeF", "Falsche Verwendung des SizeFloatConverters.", false);
            if( (value is SizeF) && (destinationType == typeof(string)))
            {
              SizeF size = (SizeF)value;
              // Each side is converted by a recursive call, so CheckUnit runs per side and the
              // height may use a unit switched by the width.
              return string.Format("{0} × {1}",ConvertTo(context,culture,size.Width,destinationType),ConvertTo(context,culture,size.Height,destinationType)); // weil ein Rechteck Speziell umgewandelt wird
            }

            CheckUnit(value, culture);// Wert prüfen, ob andere Einheit nötig ist
            return base.ConvertTo(context, culture, value, destinationType);// und normale Umwandlung nutzen
        }
    }
}
