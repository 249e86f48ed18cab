/*
 * Wraps another styling context and multiplies every output size it produces by a fixed factor.
 * Going back, it divides by the same factor before converting. Unit support and map scale come
 * from the wrapped context unchanged.
 */
using System;

namespace BriveVik.Maps.Layout.Styles.StyleSizeConversion
{
    public class ScaledOutputStylingContext : IStylingContext
    {
        public ScaledOutputStylingContext(IStylingContext underlyingStylingContext, float scaleFactor)
        {
            if (underlyingStylingContext == null)
            {
                throw new ArgumentNullException(nameof(underlyingStylingContext));
            }

            UnderlyingStylingContext = underlyingStylingContext;
            ScaleFactor = scaleFactor;
        }

        public IStylingContext UnderlyingStylingContext { get; private set; }

        public float ScaleFactor { get; private set; }

        public float ToOutputSize(float f, Units units)
        {
            // Example: a wrapped result of 8 with a factor of 1.5 gives 12.
            float result = UnderlyingStylingContext.ToOutputSize(f, units) * ScaleFactor;

            return result;
        }

        public float FromOutputSize(float f, Units units)
        {
            // Divides before delegating, so it exactly reverses ToOutputSize when the wrapped
            // context's own conversions invert each other. A factor of 0 gives infinity or NaN.
            float result = UnderlyingStylingContext.FromOutputSize((f / ScaleFactor), units);

            return result;
        }

        public bool SupportsUnit(Units unit)
        {
            return UnderlyingStylingContext.SupportsUnit(unit);
        }

        public double GetMapScale()
        {
            return UnderlyingStylingContext.GetMapScale();
        }
    }
}
