namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Units of TimeSpanConverter; the order is the index into its conversion tables.
    /// </summary>
    public enum TimeSpanConverterMeasurementUnit
    {
        Seconds,

        Minutes,

        Hours,

        Days
    }
}
