/*
 * Sets up a FlagsKlartextTypeConverter for StyleTypes like StyleTypeConverter, but with singular
 * resource texts for Areal, Line, Symbol and Text. Background and MaskAll keep the same texts in
 * both converters.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Layout.Styles.StyleSet
    {
    public class StyleTypeConverterSingular : FlagsKlartextTypeConverter
        {
        /// <summary>
        /// One shared instance, so callers need not rebuild the arrays.
        /// </summary>
        public static readonly StyleTypeConverterSingular Instance = new StyleTypeConverterSingular();

        /// <summary>
        /// Each value is paired with the text at the same index, so the two arrays must keep the
        /// same order.
        /// </summary>
        public StyleTypeConverterSingular() :
            base(typeof(StyleTypes),
            new object[] { StyleTypes.Background, StyleTypes.Areal, StyleTypes.Line, StyleTypes.Symbol, StyleTypes.Text },
            new string[] { Styles_Resources.StyleTypes_Background, Styles_Resources.StyleTypes_ArealSing, Styles_Resources.StyleTypes_LineSing, Styles_Resources.StyleTypes_SymbolSing, Styles_Resources.StyleTypes_TextSing },
            new object[] { StyleTypes.MaskAll },
            new string[] { Styles_Resources.StyleTypes_All },
            true)
            {
            }
    }
}
