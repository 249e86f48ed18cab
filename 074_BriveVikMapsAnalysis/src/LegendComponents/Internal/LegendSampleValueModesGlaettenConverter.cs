/*
 * Maps the exact/rounded part of a LegendSampleValueModes value to a bool: true means
 * RoundedValues.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal {
    public class LegendSampleValueModesGlaettenConverter : BoolDefaultTypeConverter {
        public static bool GetValue(LegendSampleValueModes value) {
            return value.IsGeglaettet();
        }

        public static LegendSampleValueModes CalcValue(LegendSampleValueModes currentValue, bool newValue) {
            // Both flags are cleared first, so exactly one of them is set afterwards while other
            // bits stay as they were.
            currentValue &= ~LegendSampleValueModes.ExactValues;
            currentValue &= ~LegendSampleValueModes.RoundedValues;
            if (newValue)
                currentValue |= LegendSampleValueModes.RoundedValues;
            else
                currentValue |= LegendSampleValueModes.ExactValues;
            return currentValue;
        }
    }
}
