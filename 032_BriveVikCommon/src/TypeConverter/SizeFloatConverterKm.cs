/*
 * Size converter that stores values in kilometres and displays them in the large-range geographic
 * unit, read when the converter is constructed.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Konvertiert von und in Strings.
    /// </summary>
    public class SizeFloatConverterKm : SizeFloatConverter
    {
        public SizeFloatConverterKm() : base(MetricUnit.Km)
        {
            base.DisplayUnit = AppDisplaySizeSettings.GetCurrent().LargeRangeGeographicUnit;
        }
    }
}
