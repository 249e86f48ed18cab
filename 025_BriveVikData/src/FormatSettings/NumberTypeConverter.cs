/*
 * Gives the NumberType values readable names by passing KlartextTypeConverter two arrays built in
 * matching order, with the value at each index next to its resource text at the same index.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data.FormatSettings
{
    /// <summary>
    /// Shows the number types under their localized names.
    /// </summary>
    public class NumberTypeConverter : KlartextTypeConverter
    {
        /// <summary>
        /// A new NumberType needs its text at the same index. NumberType.Text is the one entry
        /// shown with a differently named resource, NumTypeUnformatiert.
        /// </summary>
        public NumberTypeConverter()
            : base(
                new object[]
                {
                    NumberType.Zahl,
                    NumberType.Waehrung,
                    NumberType.Prozent,
                    NumberType.Wissenschaft,
                    NumberType.Text,
                    NumberType.Sonderformat,
                    NumberType.Benutzerdefiniert,
                },
                new string[]
                {
                    Common.FormatSettings.FormatSettings_Resources.NumTypeZahl,
                    Common.FormatSettings.FormatSettings_Resources.NumTypeWaehrung,
                    Common.FormatSettings.FormatSettings_Resources.NumTypeProzent,
                    Common.FormatSettings.FormatSettings_Resources.NumTypeWissenschaft,
                    Common.FormatSettings.FormatSettings_Resources.NumTypeUnformatiert,
                    Common.FormatSettings.FormatSettings_Resources.NumTypeSonderformat,
                    Common.FormatSettings.FormatSettings_Resources.NumTypeBenutzerdefiniert,
                })
        {
        }
    }
}
