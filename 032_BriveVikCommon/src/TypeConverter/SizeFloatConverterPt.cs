using System.ComponentModel;
using System.ComponentModel.Design;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Konvertiert von und in Strings, die die Zahlen im Punkteformat beschreiben.
    /// </summary>
    public class SizeFloatConverterPt : SizeFloatConverter
    {
        /// <summary>
        /// Values are stored in points. The font-size display unit is read once when the converter
        /// is created.
        /// </summary>
        public SizeFloatConverterPt() : base(MetricUnit.Pt)
        {
            base.DisplayUnit = AppDisplaySizeSettings.GetCurrent().FontSizeUnit;
        }
    }
}
