/*
 * Builds IStylingContext objects for a windowless component from its nearest GeographicArea
 * ancestor, and wraps one in an IEditStyleUnitSupport that proposes a factor when a style value
 * moves to another unit. Each context takes lambdas, so scale, layout metric, signature adaption
 * and coordinates per meter are read whenever the context is used, not when it is created.
 * GetEditStyleUnitSupport always builds the current-view context first, which throws without a
 * GeographicArea. In the default mode it then replaces that context with one based on the 100% map
 * output scale.
 */
using System;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    public static class StylingContextHelper
    {
        public static IStylingContext GetStylingContext(this WindowlessComponent wc)
        {
            var ga = wc.FindTypedParent<GeographicArea>();

            if (ga == null)
                throw new ArgumentException("No GeographicArea found in parent hierarchy");

            // The GeographicArea and the component are captured, not their values, so later zoom
            // or metric changes show up in this context.
            return new LayoutMetricStylingContext(
                () => ga.GetScaleForVisibilityIntervalCheck(),
                (() => wc.LayoutMetric),
                () => WindowlessComponentHelper.GetSignatureScaleAdaption(wc),
                () => ga.CoordinatesPerMeter);
        }

        public static IStylingContext GetStylingContext(this WindowlessComponent wc, double overrideCoordinatesPerMeter)
        {
            var ga = wc.FindTypedParent<GeographicArea>();

            if (ga == null)
                throw new ArgumentException("No GeographicArea found in parent hierarchy");

            // Same as the overload above, except that coordinates per meter is fixed to the passed
            // value rather than read from the GeographicArea.
            return new LayoutMetricStylingContext(
                () => ga.GetScaleForVisibilityIntervalCheck(),
                () => wc.LayoutMetric,
                () => WindowlessComponentHelper.GetSignatureScaleAdaption(wc),
                () => overrideCoordinatesPerMeter);
        }

        public static IEditStyleUnitSupport GetEditStyleUnitSupport(this WindowlessComponent wc,
            EditStyleUnitSupportModes mode = EditStyleUnitSupportModes.Use100ProzentMapOutputScale)
        {
            var orgUmrechner = wc.GetStylingContext();

            if (mode == EditStyleUnitSupportModes.Use100ProzentMapOutputScale)
            {
                var ga = wc.FindTypedParent<GeographicArea>();

                if (ga != null)
                {
                    // The signature adaption is fixed at 1 and the scale at the 100% output scale,
                    // so the proposed factor does not change with the current view.
                    orgUmrechner = new LayoutMetricStylingContext(
                        () => ga.Get100ProzentMapOutputScale(),
                        () => wc.LayoutMetric,
                        () => 1,
                        () => ga.CoordinatesPerMeter);
                }
            }

            return new Umrechner(orgUmrechner);
        }

        private class Umrechner : IEditStyleUnitSupport
        {
            public IStylingContext _context;

            public Umrechner(IStylingContext context)
            {
                _context = context;
            }

            public float ProposeScaleForUnitChange(Units oldUnit, Units newUnit)
            {
                // Both units are converted at size 1 and divided. If 1 oldUnit gives 10 output
                // units and 1 newUnit gives 2, the result is 5, so a value of 3 in the old unit
                // becomes 15 in the new one. A zero result for newUnit gives infinity or NaN under
                // float division.
                float oldInMm = _context.ToOutputSize(1, oldUnit);
                float newInMm = _context.ToOutputSize(1, newUnit);

                return oldInMm / newInMm;
            }
        }

        /// <summary>
        /// Legt fest, wie Maßstabsbezogene Darstellungsoptionen bei der Konvertierung in
        /// andere Einheiten gehandhabt werden sollen.
        /// </summary>
        public enum EditStyleUnitSupportModes : int
        {
            /// <summary>
            /// Die aktuelle Ausgabescale wird genutzt. Ändert sich die aktuelle
            /// Ansicht, ändern sich auch die Werte 
            /// </summary>
            UseCurrentView,

            /// <summary>
            /// Beim Rechnen wird eine hypotethische Kartendarstellung mit einem Maßstab von 1:100% angenommen.
            /// </summary>
            Use100ProzentMapOutputScale,
        }
    }
}
