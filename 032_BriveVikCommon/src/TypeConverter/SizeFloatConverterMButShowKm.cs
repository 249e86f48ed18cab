/*
 * Keeps metre storage from SizeFloatConverterM. Its constructor runs after the base constructor
 * and replaces the display unit with the large-range geographic unit.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Konvertiert von und in Strings.
    /// </summary>
    public class SizeFloatConverterMButShowKm : SizeFloatConverterM
    {
        public SizeFloatConverterMButShowKm()
        {
            base.DisplayUnit = AppDisplaySizeSettings.GetCurrent().LargeRangeGeographicUnit;
        }
    }
}
