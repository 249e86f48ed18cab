/*
 * Shows TextScaleMode values as localized labels; values and labels pair by position, so
 * FitRectToText gets the forbid label.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
    public class TextScaleModeTypeConverter : KlartextTypeConverter
    {
        public TextScaleModeTypeConverter()
            : base(new object[] { TextScaleMode.FitRectToText, TextScaleMode.AllowStretching },
                   new string[] { Resources.Verbieten, Resources.Erlauben })
        {
        }
    }
}
