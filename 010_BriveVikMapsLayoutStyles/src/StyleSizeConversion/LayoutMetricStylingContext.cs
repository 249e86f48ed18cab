/*
 * Styling context for layout output. Its RealWorld conversion uses a layout metric's
 * world-per-point factor together with a signature scale adaption factor, and both are read
 * through callbacks on every call. Graphics and World sizes fall back to the base conversions.
 * While the metric callback returns null, RealWorld conversions throw InvalidOperationException,
 * and SupportsUnit reports RealWorld as unsupported.
 */
using System;
using BriveVik.Common.Graphics.Metric;

namespace BriveVik.Maps.Layout.Styles.StyleSizeConversion
{
    public class LayoutMetricStylingContext : DefaultStylingContext
    {
        private Func<IMetric> _getLayoutMetric;
 
        private Func<float> _getSignatureScaleAdaption;

        public LayoutMetricStylingContext(Func<double> getMapScale, Func<IMetric> layoutMetric, Func<float> getSignatureScaleAdaption, Func<double> getCoordinatesPerMeter) : 
            base(getMapScale, getCoordinatesPerMeter)
        {
            _getLayoutMetric = layoutMetric;
            _getSignatureScaleAdaption = getSignatureScaleAdaption;
        }

        public IMetric LayoutMetric => _getLayoutMetric();

        public float SignatureScaleAdaption => _getSignatureScaleAdaption();

        public override float ToOutputSize(float f, Units units)
        {
            if (units == Units.RealWorld)
            {
                // Each access to LayoutMetric calls the callback again, both here and when it is
                // used below.
                if (LayoutMetric == null)
                {
                    throw new InvalidOperationException("LayoutMetric is not set");
                }

                // Example: 0.5 world units per point and size 10 give 5, and an adaption of 2
                // turns that into 10.
                float result = LayoutMetric.GetWorldPerPoint() * f;

                result *= SignatureScaleAdaption;

                return result;
            }

            return base.ToOutputSize(f, units);
        }

        public override float FromOutputSize(float f, Units units)
        {
            if (units == Units.RealWorld)
            {
                if (LayoutMetric == null)
                {
                    throw new InvalidOperationException("LayoutMetric is not set");
                }

                // Undoes ToOutputSize in reverse order. Output 10 with adaption 2 and 0.5 world
                // units per point gives 10 / 2 / 0.5 = 10.
                float descaledOutputSize = f / SignatureScaleAdaption;
                float result = descaledOutputSize / LayoutMetric.GetWorldPerPoint();

                return result;
            }

            return base.FromOutputSize(f, units);
        }

        public override bool SupportsUnit(Units unit)
        {
            // Graphics and World are always supported. RealWorld is supported only while the
            // metric callback returns a metric.
            return (unit != Units.RealWorld) || (LayoutMetric != null);
        }
    }
}
