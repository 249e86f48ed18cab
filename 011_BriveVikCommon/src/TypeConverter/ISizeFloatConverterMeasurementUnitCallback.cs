/*
 * Chooses the measurement unit for a given property descriptor's size values.
 */
using System.ComponentModel;

namespace BriveVik.Common.TypeConverter
{
    public interface ISizeFloatConverterMeasurementUnitCallback
    {
        SizeFloatConverterMeasurementUnit GetSizeFloatConverterMeasurementUnit( PropertyDescriptor pd );
    }
}
