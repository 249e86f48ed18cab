using BriveVik.Common.Graphics.Metric;
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.UI
{
    /// <summary>
    /// Converts between stored sizes in hundredths of a millimetre and user facing values in a
    /// chosen unit.
    /// </summary>
    public interface ISizeFormatting
    {
        IEnumerable<Units> SupportedUnits { get; } //MOD V12.0

        /// <summary>
        /// getfriendly size using the input unit
        /// </summary>
        MetricFloat ToUserFormattedSize(double size, Units unit); //MOD V12.0

        /// <summary>
        /// Get the size in 1/100_mm
        /// </summary>
        double FromUserFormattedSize(MetricFloat size, Units unit); //MOD V12.0
    }
}
