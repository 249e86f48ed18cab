/*
 * Shows the automatic/manual part of a LegendSampleValueModes value as a two-state choice, with
 * localized texts for automatic and user-defined.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal {
    public class LegendSampleValueModesAutoManualConverter : BoolTypeConverter {
        #region Constructors
        public LegendSampleValueModesAutoManualConverter()
            : base(ShowKlassensummeOptionsConverter_Resources.LegendSampleValueModeAuto, ShowKlassensummeOptionsConverter_Resources.LegendSampleValueModeBenutzerdefiniert) {
        } 
        #endregion Constructors

        #region Public Methods
        public static bool GetValue(LegendSampleValueModes value) {
            return !value.IsManual();
        }

        /// <summary>
        /// Only the Auto bit is set or cleared; every other flag in currentValue is returned as it
        /// came in.
        /// </summary>
        public static LegendSampleValueModes CalcValue(LegendSampleValueModes currentValue, bool newValue) {
            if (newValue)
                currentValue |= LegendSampleValueModes.Auto;
            else
                currentValue &= ~LegendSampleValueModes.Auto;
            return currentValue;
        } 
        #endregion Public Methods
    }
}
