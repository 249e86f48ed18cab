using System.ComponentModel;
using System.ComponentModel.Design;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Konvertiert von und in Strings, die die Zahlen im Punkteformat beschreiben. Eine Null wird als Haarlinie formatiert.
    /// </summary>
    public class SizeFloatConverterPt0AsHaarlinie : SizeFloatConverter
    {
        public SizeFloatConverterPt0AsHaarlinie() : base(MetricUnit.Pt)
        {
            // A zero value is shown as this resource text instead of a number.
            RepresentationOf0 = Properties.Resources.Haarlinie;
            // Values are stored in points and displayed in the font-size unit, read once.
            base.DisplayUnit = AppDisplaySizeSettings.GetCurrent().FontSizeUnit;
        }
    }
}
