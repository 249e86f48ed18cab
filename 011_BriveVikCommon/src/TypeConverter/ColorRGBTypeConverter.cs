/*
 * Converts colors to and from hex text for property editing, with one localized "no color" caption
 * standing for every fully transparent color. ConvertTo sends alpha 0 to that caption and other
 * colors through ColorToString. ConvertFrom maps the caption, or the HTML text of
 * Color.Transparent, back to Color.Transparent and parses anything else with ColorFromString, so
 * transparency survives a round trip through text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Drawing;
using BriveVik.Common.Properties;
using BriveVik.Common.Graphics;


namespace BriveVik.Common.TypeConverter
{
	public class ColorRGBTypeConverter : System.ComponentModel.StringConverter
	{
        /// <summary>
        /// Computed once so ConvertFrom can match the HTML form of transparent by plain string
        /// comparison.
        /// </summary>
        private static string s_htmlTransparent = BriveVik.Drawing.ColorTranslator.ToHtml(Color.Transparent);

		#region custom methods

        /// <inheritdoc/>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
            if(sourceType == typeof(string))
            {
                return true;
            }
			else
                return base.CanConvertFrom(context, sourceType);
		}

        /// <inheritdoc/>
        public static Color ColorFromString(string s)
        {
            Color c = BriveVik.Drawing.ColorTranslator.FromHtml(s);
            // Input of six characters or fewer always comes back with alpha forced to 255,
            // whatever alpha the parser produced.
            if (s.Length <= 6)
            { // nicht standardisiertes html argb-format
                c = Color.FromArgb(255, c); // alpha auf incht transparent setzen
            }
            else if (HtmlAlphaRepresentation.Value == HtmlAlphaRepresentation.HtmlAlphaRepresentations.Inverted
                && (c.A == 0))
            {
                // invertierung wird nicht durch ms-Code geregelt!!!!
                if (c.B != 0 || c.G != 0 || c.R != 0)
                {
                    c = Color.FromArgb(255, c);
                }
                
                
            }
            return c;
        }
        /// <inheritdoc/>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if(value is String)
            {
				// Both checks are exact, case-sensitive string matches.
				if(Resources.BrushNoColor.Equals(value))
				{
					return Color.Transparent;
                }
                else if(s_htmlTransparent.Equals(value))
                {
                    return Color.Transparent;
                }
				return ColorFromString((string) value);
			}
            else
                return base.ConvertFrom(context, culture, value);
		}

        /// <inheritdoc/>
        public static string ColorToString(Color c)
        {
			string s;
			// Opaque colors drop the alpha byte: opaque red is ARGB FF FF 00 00, and masking with
			// 0xffffff leaves "#FF0000"; any other alpha keeps eight digits, e.g. alpha 128 blue
			// gives "#800000FF".
			if (c.A == 255)
			{
				s = string.Format("#{0:X6}",c.ToArgb()&0xffffff);
            }
            else
            {
				s = string.Format("#{0:X8}", c.ToArgb());
            }
            return s;
        }
        /// <inheritdoc/>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if ((value is Color)&&(destinationType == typeof(string)))
			{
				Color cVal = (Color) value;
				// Alpha 0 is answered with the caption before formatting, matching the caption
				// check in ConvertFrom.
				if (cVal.A == 0)
				{
					return Resources.BrushNoColor;
				}
				string s;
                s = ColorToString((Color)value);
                return s;
			}
            else
                return base.ConvertTo(context,culture,value,destinationType);
		}

		#endregion
	} // class ColorRGBTypeConverter

}
