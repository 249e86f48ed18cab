/*
 * Square-kilometre area converter whose display unit is taken from the current application display
 * settings at construction.
 */
using BriveVik.Common.UIElements;

namespace BriveVik.Common.TypeConverter
{
    /// <inheritdoc/>
    public class QuadratSizeFloatConverterQKm : QuadratSizeFloatConverter
    {
        /// <inheritdoc/>
        public QuadratSizeFloatConverterQKm()
            : base(QuadratSizeFloatConverterMeasurementUnit.QKm)
        {
            this.DisplayUnit = AppDisplaySizeSettings.Current.LargeRangeGeographicUnit;
        }
    }
}
