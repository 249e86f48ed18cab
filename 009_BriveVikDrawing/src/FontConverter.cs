/*
 * Turns a Font into text of the form "name, size+unit[, style=...]" and parses such text back,
 * using the culture's list separator between the parts. ConvertTo writes the size in the culture's
 * number format, followed by a unit abbreviation, and adds the style only when it is not Regular.
 * ConvertFrom splits the text, reads the name from the first part and then reads each later part
 * as a style setting, an extra style name or a size. Both directions share GetUnitAbbreviation, so
 * the suffixes written are the ones recognised on parsing.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Converts a Font to and from text in the form of System.Drawing.FontConverter:
    /// "Name, Size[unit][, style=Style1, Style2]", e.g. "Segoe UI, 8.25pt, style=Bold".
    /// </summary>
    public class FontConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var font = value as Font;
            if (destinationType == typeof(string) && font != null)
            {
                if (culture == null)
                    culture = CultureInfo.CurrentCulture;
                // A blank follows the separator; parsing trims each part, so the blank does no
                // harm when the text is read back.
                string sep = culture.TextInfo.ListSeparator + " ";
                var sb = new StringBuilder();
                sb.Append(font.Name);
                sb.Append(sep);
                sb.Append(font.Size.ToString(culture));
                sb.Append(GetUnitAbbreviation(font.Unit));
                // A Regular style is left out, and ConvertFrom then keeps its Regular default.
                if (font.Style != FontStyle.Regular)
                {
                    sb.Append(sep);
                    sb.Append("style=");
                    // A combined flags value prints as for example "Bold, Italic", always with a
                    // comma, whatever the list separator is.
                    sb.Append(font.Style.ToString());
                }
                return sb.ToString();
            }
            // A null value becomes an empty string, and ConvertFrom turns an empty string back
            // into null.
            if (destinationType == typeof(string) && value == null)
                return string.Empty;
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            text = text.Trim();
            if (text.Length == 0)
                return null;
            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            // Only the first character of the list separator is used for splitting.
            char separator = culture.TextInfo.ListSeparator[0];
            string[] parts = text.Split(separator);
            string name = parts[0].Trim();
            // These defaults hold when the text has only a name, e.g. "Arial" gives 8.25 Point
            // Regular.
            float size = 8.25f;
            GraphicsUnit unit = GraphicsUnit.Point;
            FontStyle style = FontStyle.Regular;

            for (int i = 1; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.Length == 0)
                    continue;
                // Parts with '=' are never read as sizes; only the key "style" is used, and any
                // other key is skipped.
                int eq = part.IndexOf('=');
                if (eq >= 0)
                {
                    if (string.Equals(part.Substring(0, eq).Trim(), "style", StringComparison.OrdinalIgnoreCase))
                        style = ParseStyle(part.Substring(eq + 1));
                    continue;
                }
                FontStyle flag;
                // When the list separator is a comma, "Arial, 8.25pt, style=Bold, Italic" splits
                // into "style=Bold" and "Italic", and this branch adds Italic. The i > 1 test
                // keeps the second part from being read as a style.
                if (Enum.TryParse(part, true, out flag) && size > 0 && i > 1)
                {
                    // the further style names after "style=A"
                    style |= flag;
                    continue;
                }
                string number = part;
                // Display is not tried, since Font refuses it. A size without a suffix keeps the
                // unit found so far, which is Point at first.
                foreach (GraphicsUnit u in new[] { GraphicsUnit.Point, GraphicsUnit.Pixel, GraphicsUnit.Millimeter, GraphicsUnit.Inch, GraphicsUnit.Document, GraphicsUnit.World })
                {
                    string abbr = GetUnitAbbreviation(u);
                    if (abbr.Length > 0 && part.EndsWith(abbr, StringComparison.OrdinalIgnoreCase))
                    {
                        unit = u;
                        number = part.Substring(0, part.Length - abbr.Length);
                        break;
                    }
                }
                // A part that is neither a style nor a number makes float.Parse throw a
                // FormatException; a later size part replaces an earlier one.
                size = float.Parse(number.Trim(), NumberStyles.Float, culture);
            }
            // Sizes such as "0pt" pass parsing but are refused by the Font constructor with an
            // ArgumentException.
            return new Font(name, size, style, unit);
        }

        private static FontStyle ParseStyle(string text)
        {
            FontStyle style = FontStyle.Regular;
            // The style list is split on commas on its own. With a ';' separator, "style=Bold,
            // Italic" stays as one part and is split here, and unknown names are skipped.
            foreach (string s in text.Split(','))
            {
                FontStyle flag;
                if (Enum.TryParse(s.Trim(), true, out flag))
                    style |= flag;
            }
            return style;
        }

        private static string GetUnitAbbreviation(GraphicsUnit unit)
        {
            switch (unit)
            {
                case GraphicsUnit.Display:
                    return "display";
                case GraphicsUnit.Document:
                    return "doc";
                case GraphicsUnit.Inch:
                    return "in";
                case GraphicsUnit.Millimeter:
                    return "mm";
                case GraphicsUnit.Pixel:
                    return "px";
                case GraphicsUnit.Point:
                    return "pt";
                case GraphicsUnit.World:
                    return "world";
                // An undefined unit gets no suffix, and an empty abbreviation is never matched
                // while parsing.
                default:
                    return string.Empty;
            }
        }
    }
}
