/*
 * Sets up a FlagsKlartextTypeConverter for StyleTypes that pairs each of the five single flags
 * with a plural resource text, and MaskAll with one text for all types.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Layout.Styles.StyleSet
    {
    public class StyleTypeConverter : FlagsKlartextTypeConverter
        {
        /// <summary>
        /// One shared instance, so callers need not rebuild the arrays.
        /// </summary>
        public static readonly StyleTypeConverter Instance = new StyleTypeConverter();

        /// <summary>
        /// The value and text arrays are matched by position, so a new flag needs its text at the
        /// same index.
        /// </summary>
        public StyleTypeConverter() :
            base(typeof(StyleTypes),
            new object[] { StyleTypes.Background, StyleTypes.Areal, StyleTypes.Line, StyleTypes.Symbol, StyleTypes.Text },
            new string[] { Styles_Resources.StyleTypes_Background, Styles_Resources.StyleTypes_Areal, Styles_Resources.StyleTypes_Line, Styles_Resources.StyleTypes_Symbol, Styles_Resources.StyleTypes_Text },
            new object[] { StyleTypes.MaskAll },
            new string[] { Styles_Resources.StyleTypes_All },
            true)
            {
            }
    }
}
