/*
 * Size converter that stores values in metres and displays them in the geographic unit from the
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
    public class SizeFloatConverterM : SizeFloatConverter
    {
        public SizeFloatConverterM() : base(MetricUnit.M)
        {
            base.DisplayUnit = AppDisplaySizeSettings.GetCurrent().GeographicUnit;
        }
    }
}
