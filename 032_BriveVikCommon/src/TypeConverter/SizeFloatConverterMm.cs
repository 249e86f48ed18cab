/*
 * Size converter that stores values in millimetres and displays them in the layout unit from the
 * current app settings.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Konvertiert von und in Strings.
    /// </summary>
    public class SizeFloatConverterMm : SizeFloatConverter
    {
        public SizeFloatConverterMm() : base(MetricUnit.Mm)
        {
            base.DisplayUnit = AppDisplaySizeSettings.GetCurrent().LayoutUnit;
        }
    }
}
