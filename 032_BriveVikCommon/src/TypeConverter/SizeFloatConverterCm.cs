/*
 * Size converter that stores values in centimetres and displays them in the layout unit from the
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
    public class SizeFloatConverterCm : SizeFloatConverter
    {
        public SizeFloatConverterCm() : base(MetricUnit.Cm)
        {
            base.DisplayUnit = AppDisplaySizeSettings.GetCurrent().LayoutUnit;
        }
    }
}
