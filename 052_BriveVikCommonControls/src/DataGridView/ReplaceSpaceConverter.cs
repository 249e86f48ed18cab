/*
 * Turns ordinary spaces into no-break spaces when producing a string and turns them back when
 * reading one, so shown text cannot wrap at its spaces while parsed input still has normal spaces.
 * Instance provides one shared converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Common.Controls.DataGridView
{
    public class ReplaceSpaceConverter : StringConverter
    {
        public static ReplaceSpaceConverter Instance { get; } = new ReplaceSpaceConverter();

        private static char s_noBreakSpace = '\u00A0';
        private static char s_space = ' ';

        public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
        {
            object? val = base.ConvertTo(context, culture, value, destinationType);
            // Only string output is rewritten; other destination types are returned as the base
            // converter produced them.
            if (destinationType == typeof(string) && val != null)
            {
                string? str = (string)val.ToString();
                str = str.Replace(s_space, s_noBreakSpace);
                return str;
            }
            return val;
        }

        public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value)
        {
            // Non-string input goes straight to the base converter unchanged.
            string? str = value as string;
            if (str != null)
            {
                str = str.Replace(s_noBreakSpace, s_space);
                value = str;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
