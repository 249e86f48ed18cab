/*
 * Converts a duration stored as whole seconds to and from the text "Xh Ym Zs". ConvertFrom parses
 * that text, or a bare integer string, into total seconds. ConvertTo formats seconds back into
 * that text, or returns them as int or double. Number parsing in both uses the given culture.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

namespace CYRINO.Easymap.Tours.Editors
{
    internal class HourTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => destinationType == typeof(int) || destinationType == typeof(double) || destinationType == typeof(string);

        public override object? ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null || value == DBNull.Value) return null;
            if (value is not string stringValue) return null;

            // Splitting on single spaces gives three pieces for "1h 30m 5s" and one for "90";
            // extra spaces add pieces and lead to null.
            var pieces = stringValue.Split(' ');
            if (pieces.Length == 3)
            {
                // Unit letters are trimmed, not checked, so the pieces are read by position as
                // hours, minutes and seconds.
                var hourText = pieces[0].Trim('h', 'm', 's', ' ');
                if (!int.TryParse(hourText, NumberStyles.Integer, culture, out var hours))
                    throw new FormatException(string.Format(Properties.Resources.FmtError, "0h 0m 0s"));

                var minText = pieces[1].Trim('h', 'm', 's', ' ');
                if (!int.TryParse(minText, NumberStyles.Integer, culture, out var minutes))
                    throw new FormatException(string.Format(Properties.Resources.FmtError, "0h 0m 0s"));

                var secText = pieces[2].Trim('h', 'm', 's', ' ');
                if (!int.TryParse(secText, NumberStyles.Integer, culture, out var seconds))
                    throw new FormatException(string.Format(Properties.Resources.FmtError, "0h 0m 0s"));

                // "1h 30m 5s" gives 3600 + 1800 + 5 = 5405.
                var total = hours * 60 * 60;
                total += minutes * 60;
                total += seconds;
                return total;
            }
            else
            {
                // Any other shape, or a single piece that does not parse, yields null instead of
                // an error.
                if (pieces.Length == 1 && int.TryParse(pieces[0], NumberStyles.Integer, culture, out var total))
                    return total;

                return null;
            }
        }
        public override object? ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null || value == DBNull.Value) return null;


            try
            {
                var total = 0;
                if (value is string str)
                {
                    if (!int.TryParse(str, NumberStyles.Integer, culture, out total))
                        throw new FormatException();
                }
                else
                {
                    // Convert.ToInt32 rounds a double to the nearest integer.
                    total = Convert.ToInt32(value, culture);
                }

                if (destinationType == typeof(int)) return total;
                if (destinationType == typeof(double)) return (double)total;

                // Flooring TotalHours keeps whole days in the hour count, so 90000 seconds gives
                // "25h 0m 0s" and 5405 gives "1h 30m 5s".
                var time = TimeSpan.FromSeconds(total);
                var hours = Math.Floor(time.TotalHours);
                var min = time.Minutes;
                var sec = time.Seconds;
                return string.Format(culture, "{0}h {1}m {2}s", hours, min, sec);
            }
            catch (FormatException ex)
            {
                // Wrapped with the localized message, keeping the original exception as the inner
                // exception.
                throw new FormatException(string.Format(Properties.Resources.FmtError, Properties.Resources.NumTypeZahl), ex);
            }
        }
    }
}
