using System;
using System.Diagnostics;

namespace BriveVik.Common.Graphics.Metric
{
    /// <summary>
    /// Extensions methods for <see cref="MetricFloat"/>.
    /// </summary>
    public static class MetricFloatExtensions
    {
        /// <summary>
        /// Converts <paramref name="mf"/> to a number of pixels for a device with <paramref name="dpi"/>, returns the
        /// result as float value. Throws <see cref="ArgumentOutOfRangeException"/> if <paramref name="dpi"/> is smaller
        /// or equal than zero.
        /// </summary>
        public static float ToPixel(this MetricFloat mf, float dpi) {
            // ToPixel only multiplies, yet zero and negative dpi are rejected here too, so both
            // directions share one precondition.
            if (dpi <= 0.0f) { throw new ArgumentOutOfRangeException(nameof(dpi)); }
            // Example: 0.5 inch at 96 dpi gives 48 pixels; other units go through inches first.
            return mf.ToScalar(MetricUnit.Inch) * dpi;
        }

        /// <summary>
        /// Converts a value given in pixel for a device with <paramref name="dpi"/> to a <see cref="MetricFloat"/>
        /// value. Throws <see cref="ArgumentOutOfRangeException"/> if <paramref name="dpi"/> is smaller
        /// or equal than zero or <paramref name="fPixel"/> is negative.
        /// </summary>
        /// <param name="fPixel">Value in logical pixels.</param>
        public static MetricFloat FromPixel(float fPixel, float dpi) {
            // dpi is the divisor; zero would yield infinity or NaN instead of a length.
            if (dpi <= 0.0f) { throw new ArgumentOutOfRangeException(nameof(dpi)); }
            if (fPixel < 0.0f) { throw new ArgumentOutOfRangeException(nameof(fPixel)); }
            // Example: 192 pixels at 96 dpi gives 2 inches; the result always carries the Inch
            // unit.
            return new MetricFloat(fPixel / dpi, MetricUnit.Inch);
        }

        /// <summary>
        /// Throws an exception if <paramref name="mf"/> has not a valid <see cref="MetricUnit"/> value. Only active in
        /// the debug build.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Verify(this MetricFloat mf) {
            // Builds without DEBUG drop the call and its argument evaluation, so nothing passed
            // here may have side effects.
            Logging.TraceHelper.Assert(mf.GetCurrentUnit() != MetricUnit.Empty, "Invalid MetricUnit", false);
        }
    }
}
