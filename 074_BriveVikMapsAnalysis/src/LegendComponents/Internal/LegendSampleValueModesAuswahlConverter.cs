/*
 * Converts the value-selection part of a LegendSampleValueModes flag set to and from one of two
 * choices, MinAvgMax or Aequidistant, each with a localized display text. GetValue reads the
 * choice out of a combined value, and CalcValue writes a new choice back.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal {
    public class LegendSampleValueModesAuswahlConverter : KlartextTypeConverter {
        public LegendSampleValueModesAuswahlConverter()
            : base(
                new object[] { LegendSampleValueModes.MinAvgMax, LegendSampleValueModes.Aequidistant },
                new string[] { ShowKlassensummeOptionsConverter_Resources.LegendSampleValueModesMinAvgMax, ShowKlassensummeOptionsConverter_Resources.LegendSampleValueModesAequidistant }
            ) {
        }

        /// <summary>
        /// MinAvgMax is tested first, so a value with both flags reports MinAvgMax, and a value
        /// with neither flag also falls back to MinAvgMax.
        /// </summary>
        public static LegendSampleValueModes GetValue(LegendSampleValueModes value) {
            if ((value & LegendSampleValueModes.MinAvgMax) == LegendSampleValueModes.MinAvgMax)
                return LegendSampleValueModes.MinAvgMax;
            else if ((value & LegendSampleValueModes.Aequidistant) == LegendSampleValueModes.Aequidistant)
                return LegendSampleValueModes.Aequidistant;
            else
                return LegendSampleValueModes.MinAvgMax;
        }

        public static LegendSampleValueModes CalcValue(LegendSampleValueModes currentValue, LegendSampleValueModes newValue) {
            // Both choice flags are cleared before the new one is ORed in, so that only one can be
            // set; all other bits of currentValue pass through unchanged.
            currentValue &= ~LegendSampleValueModes.MinAvgMax;
            currentValue &= ~LegendSampleValueModes.Aequidistant;
            System.Diagnostics.Debug.Assert(newValue.IsMinAvgMax() || newValue.IsAequidistant());
            currentValue |= newValue;
            return currentValue;
        }
    }
}
