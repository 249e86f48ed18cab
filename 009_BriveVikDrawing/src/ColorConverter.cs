using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Converts text to colours; mirrors System.Drawing.ColorConverter: a colour name, "#RRGGBB",
    /// "0xAARRGGBB" or "r, g, b" / "a, r, g, b" with the list separator of the culture.
    /// </summary>
    public class ColorConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var s = value as string;
            if (s == null)
                return base.ConvertFrom(context, culture, value);
            return StaticConvertFromString(context, s, culture);
        }

        /// <summary>
        /// A known or named colour gives its name, any other "r, g, b" (or "a, r, g, b" when not
        /// opaque), an empty colour an empty text, as System.Drawing.ColorConverter does.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string) || !(value is Color))
                return base.ConvertTo(context, culture, value, destinationType);
            var color = (Color)value;
            if (color.IsEmpty)
                return string.Empty;
            if (color.IsNamedColor)
                return color.Name;
            string separator = (culture ?? CultureInfo.CurrentCulture).TextInfo.ListSeparator + " ";
            return (color.A < 255 ? color.A + separator : string.Empty) + color.R + separator + color.G + separator + color.B;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// All known colours, system colours included, like System.Drawing.ColorConverter.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var colors = new System.Collections.ArrayList();
            foreach (KnownColor kc in Enum.GetValues(typeof(KnownColor)))
                colors.Add(KnownColors.FromKnownColor(kc));
            return new StandardValuesCollection(colors);
        }

        /// <summary>
        /// An empty text gives Color.Empty; a value that matches a known colour gives that colour.
        /// </summary>
        public static object StaticConvertFromString(ITypeDescriptorContext context, string s, CultureInfo culture)
        {
            if (culture == null)
                culture = CultureInfo.InvariantCulture;
            s = s.Trim();
            if (s.Length == 0)
                return Color.Empty;

            if (char.IsLetter(s[0]))
            {
                KnownColor kc;
                if (!Enum.TryParse(s, true, out kc) || !Enum.IsDefined(typeof(KnownColor), kc))
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Invalid color name '{0}'.", s));
                return KnownColors.FromKnownColor(kc);
            }

            string separator = culture.TextInfo.ListSeparator;
            Color result = Color.Empty;
            if (s.IndexOf(separator, StringComparison.Ordinal) == -1)
            {
                bool sharp = s[0] == '#';
                int start = sharp ? 1 : 0;
                bool hex = false;
                if (s.Length > start + 1 && s[start] == '0')
                {
                    hex = s[start + 1] == 'x' || s[start + 1] == 'X';
                    if (hex)
                        start += 2;
                }
                if (sharp || hex)
                {
                    s = s.Substring(start);
                    int argb = int.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    // Six digits or fewer carry no alpha: the colour is opaque.
                    if (s.Length <= 6)
                        argb |= unchecked((int)0xFF000000);
                    result = Color.FromArgb(argb);
                }
            }

            if (result.IsEmpty)
            {
                var cvt = new Int32Converter();
                string[] parts = s.Split(separator.ToCharArray());
                var n = new int[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                    n[i] = (int)cvt.ConvertFrom(context, culture, parts[i]);
                switch (n.Length)
                {
                    case 1: result = Color.FromArgb(n[0]); break;
                    case 3: result = Color.FromArgb(n[0], n[1], n[2]); break;
                    case 4: result = Color.FromArgb(n[0], n[1], n[2], n[3]); break;
                    default: throw new ArgumentException(s + " is not a valid color value.");
                }
            }

            return KnownColors.FindColorMatch(result);
        }
    }
}
