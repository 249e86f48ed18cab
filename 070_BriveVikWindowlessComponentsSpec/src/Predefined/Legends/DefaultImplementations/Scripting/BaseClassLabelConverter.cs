/*
 * Converts a pipe-separated column definition to display text. Each part that equals a standard
 * value, or one of its aliases, is replaced with that value's text from the base converter, and
 * the parts are then joined with " | ". Conversion from other types is refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

using BriveVik.Common.TypeConverter;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;
/// <summary>
/// Stellt einen KlartextTypeConverter bereit, der den KlartextProvider nutzt, um
/// die Macros durch Klartext zu ersetzen. Der Converter unterstützt keine ConvertFrom-Konvertierungen.
/// </summary>
public class BaseClassLabelConverter : KlartextTypeConverter
{
    protected BaseClassLabelConverter()
    {
    }

    protected BaseClassLabelConverter(object[] sValues, string[] sBezeichnungen) : base(sValues, sBezeichnungen)
    {
    }

    /// <summary>
    /// Derived converters can yield further spellings that display as the same standard value; the
    /// default yields only the value itself.
    /// </summary>
    protected virtual IEnumerable<object> GetAllStandardValueAliases(object standardValue)
    {
        yield return standardValue;
    }

    /// <summary>
    /// Returning false lets the user enter definitions that are not in the standard list.
    /// </summary>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
        return false;
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        // A nested call made while the loop runs goes straight to the base converter, so standard
        // values are converted plainly instead of re-entering the pipe handling.
        if (_inConvertTo > 0)
        {
            return base.ConvertTo(context, culture, value, destinationType);
        }

        if (destinationType == typeof(string) && value is string str)
        {
            // The surrounding pipes let the regex match the first and last parts like the middle
            // ones. For example, with a standard value a shown as X, "a|a" becomes "|a|a|", then
            // "|X|X|", then "X | X".
            var temp = "|" + str + "|";
            _inConvertTo++;
            foreach (string val in GetStandardValues(context))
            {
                foreach (string valueAlias in GetAllStandardValueAliases(val))
                {
                    var rex = new Regex(@"\|" + Regex.Escape(valueAlias.ToString()) + @"\|");
                    var repl = "|" + base.ConvertTo(context, culture, val, destinationType) + "|";

                    temp = ReplaceAll(rex, temp, repl);
                }
            }

            temp = temp.Trim('|');
            temp = temp.Replace("|", " | ");
            _inConvertTo--;
            return temp;
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }

    private static string ReplaceAll(Regex rex, string output, string replaceWith)
    {
        string process = null;
        do
        {
            // Repeats until the text stops changing, because neighbouring matches share a pipe:
            // one pass over "|a|a|" replaces only the first part.
            process = output;
            output = rex.Replace(output, replaceWith);
        }
        while (process != output);
        return output;
    }

    private int _inConvertTo;

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => false;
}
