using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace BriveVik.Common.Winforms.TypeConverter
{
    /// <summary>
    /// Converts colors to and from HTML color strings.
    /// </summary>
    public class ColorRGBTypeConverter : StringConverter 
    {
        #region CanConvertFrom

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
        {
            if ( sourceType == typeof(string) ) return true;
            return base.CanConvertFrom(context, sourceType);
        } 
        #endregion

        #region ColorFromString

        /// <summary>
        /// Converts the HTML color to an RGB color.
        /// </summary>
        public static Color ColorFromString(string s)
        {
            Color result = ColorTranslator.FromHtml(s);
            // A string of six characters or fewer has no alpha digits; "#FF0000" is seven
            // characters, so it does not take this branch.
            if (s.Length <= 6)
                // if original color had no alpha charnannel, 
                // assure that it will be completely opaque
                result = Color.FromArgb(255, result);
            // In alpha mode, a zero alpha with a nonzero RGB, such as "#00FF0000", is read as
            // opaque red, but "#00000000" stays fully transparent.
            if (BriveVik.Common.Graphics.HtmlAlphaRepresentation.Value == BriveVik.Common.Graphics.HtmlAlphaRepresentation.HtmlAlphaRepresentations.IfMissing)
                // if we're calculating the alpha charannel ourselves
                if (result.A == 0)
                    // if the alpha charannel did not specify transparency
                    // (0 means 100% transparent, or not visible at all)
                    if (result.B > 0 || result.G > 0 || result.R > 0)
                        // But the RGB portion indicates that there is some color
                        // Then there should be some visible color
                        result = Color.FromArgb(255, result);
            // The alpha charannel is only significant if the AlphaRepresentation is modified.
            return result;
        } // ColorFromString
        #endregion

        /// <summary>
        /// Kept in a field because the HTML form of Color.Transparent never changes.
        /// </summary>
        private static string s_htmlTransparent = System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.Transparent);

        #region ConvertFrom
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) 
        {
            if ( value is string ) 
            {
                // The localized "no colour" text is checked first, so it always maps to
                // Transparent and is never parsed as HTML.
                if ( Resources.BrushNoColor.Equals( value ) ) return Color.Transparent;
                // There's some weird stuff about transparency in HTML
                if (s_htmlTransparent.Equals(value)) return Color.Transparent;
                return ColorFromString((string)value);
            }
            return base.ConvertFrom(context, culture, value);
        }
        #endregion

        #region ColorToString
        public static string ColorToString(Color c)
        {
            // The alpha charannel is only significant if the AlphaRepresentation is modified.
            // 18-07-2006: It's not the only thing. We need to be able to force it to HTML
            // mode on the way OUT as well, which is why we can just look at the alpha charannel
            if (c.A == 255)
                return "#" + (c.ToArgb() & 0xFFFFFF).ToString("X6");
            // Any other alpha keeps all eight digits, for example "#80FF0000" for half-transparent
            // red.
            return "#" + c.ToArgb().ToString("X8");
        } // ColorToString
        #endregion

        #region ConvertTo
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is Color && destinationType == typeof(string))
            {
                Color c = (Color)value;
                // Any fully transparent colour, whatever its RGB, is shown as the "no colour"
                // text, which ConvertFrom reads back as Transparent.
                if (c.A == 0)
                    return Resources.BrushNoColor;
                return ColorToString(c);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion
    }
}
