/*
 * Passes the base converter two arrays of equal length, the selectable modes and their German
 * display texts, in the same order.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.GlobalSettingsClasses
{
    /// <summary>
    /// Offers the four classification modes of the settings grid; None is not selectable.
    /// </summary>
    public class ApplySelectedDataModesConverter : KlartextTypeConverter
    {
        /// <summary>
        /// Both arrays must stay aligned by index, so a new mode needs its text at the same
        /// position.
        /// </summary>
        public ApplySelectedDataModesConverter()
            : base(new object[] {
                    ApplySelectedDataModes.ColorClassified,
                    ApplySelectedDataModes.ColorContinous,
                    ApplySelectedDataModes.SizeClassified,
                    ApplySelectedDataModes.SizeProportional },
                new string[] {
                    "Farbe, klassifiziert",
                    "Farbe, stufenlos",
                    "Größe, klassifiziert",
                    "Größe, proportional" })
        {
        }
    }
}
