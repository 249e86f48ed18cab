/*
 * Converts style sizes between their stated unit and output size using two callbacks, one for map
 * scale and one for coordinates per meter. Both callbacks are called again on every access, so the
 * values are never cached. Graphics sizes pass through unchanged. World and RealWorld sizes are
 * multiplied by coordinates per meter going out and divided by it coming back.
 */
using System;

namespace BriveVik.Maps.Layout.Styles.StyleSizeConversion
{
    public class DefaultStylingContext : IStylingContext
    {
        private Func<double> _getCoordinatesPerMeter;

        private Func<double> _getMapScale;

        private const float PtsPerM = 2834.65f;

        /// <summary>
        /// Both callbacks are required. The coordinates-per-meter callback is checked first, so
        /// when both are null, that parameter name is the one reported.
        /// </summary>
        public DefaultStylingContext(Func<double> getMapScale, Func<double> getCoordinatesPerMeter)
        {
            if (getCoordinatesPerMeter == null)
            {
                throw new ArgumentNullException(nameof(getCoordinatesPerMeter));
            }

            if (getMapScale == null)
            {
                throw new ArgumentNullException(nameof(getMapScale));
            }

            _getCoordinatesPerMeter = getCoordinatesPerMeter;
            _getMapScale = getMapScale;
        }

        public double CoordinatesPerMeter => _getCoordinatesPerMeter();

        public double MapScale => _getMapScale();

        public virtual float ToOutputSize(float f, Units units)
        {
            switch (units)
            {
                case Units.Graphics: return f;
                case Units.World: return (float)(CoordinatesPerMeter * f);
                // RealWorld returns the same product as World. For example, 2 coordinates per
                // meter and f = 5 give 10.
                case Units.RealWorld: 
                    float pointsPerMeter = f / PtsPerM;                    
                    double metersPerWorld = pointsPerMeter / MapScale;
                    return (float)(CoordinatesPerMeter * f);
                // Units other than the three cases throw ArgumentException.
                default: throw new ArgumentException("Unit not supported");
            }
        }

        public virtual float FromOutputSize(float f, Units units)
        {
            switch (units)
            {
                case Units.Graphics: return f;
                // Inverse of ToOutputSize, so 10 at 2 coordinates per meter gives 5. A
                // CoordinatesPerMeter of 0 gives infinity or NaN, not an exception.
                case Units.World: return (float)(f / CoordinatesPerMeter);
                case Units.RealWorld: return (float)(f / CoordinatesPerMeter);
                default: throw new ArgumentException("Unit not supported");
            }
        }

        /// <summary>
        /// LayoutMetricStylingContext overrides this to refuse RealWorld when no metric is
        /// available.
        /// </summary>
        public virtual bool SupportsUnit(Units unit)
        {
            return true;
        }

        public double GetMapScale()
        {
            return MapScale;
        }
    }
}
