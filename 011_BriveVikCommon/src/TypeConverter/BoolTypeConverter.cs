/*
 * BoolTypeConverter maps a bool to one of two texts fixed at construction and maps either text
 * back, trimmed and compared case-insensitively in the current culture. Anything else goes to
 * BooleanConverter. The two standard-values overrides turn the grid cell into a closed drop-down
 * of true and false, shown as the two texts.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
  /// <summary>
  /// Shows a bool as one of two texts (for example "sichtbar"/"unsichtbar") and offers both as
  /// the only standard values.
  /// </summary>
  public class BoolTypeConverter : BooleanConverter
  {
    private readonly string m_trueText;
    private readonly string m_falseText;

    /// <summary>
    /// The default texts are bool.TrueString and bool.FalseString ("True" and "False"), so this
    /// form shows and parses exactly what the base converter does.
    /// </summary>
    public BoolTypeConverter()
      : this(bool.TrueString, bool.FalseString)
    {
    }

    public BoolTypeConverter(string trueText, string falseText)
    {
      m_trueText = trueText;
      m_falseText = falseText;
    }

    public string TrueText => m_trueText;

    public string FalseText => m_falseText;

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is bool)
      {
        return (bool)value ? m_trueText : m_falseText;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Accepts the two texts (case-insensitive) and the usual "True"/"False".
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string s = value as string;
      if (s != null)
      {
        // Trimming lets " sichtbar " still match "sichtbar".
        s = s.Trim();
        if (string.Equals(s, m_trueText, StringComparison.CurrentCultureIgnoreCase))
        {
          return true;
        }
        if (string.Equals(s, m_falseText, StringComparison.CurrentCultureIgnoreCase))
        {
          return false;
        }
      }
      // Non-strings and texts matching neither of the two texts, such as "True" with custom texts,
      // are left to BooleanConverter.
      return base.ConvertFrom(context, culture, value);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Only the list values are allowed; the inherited GetStandardValues supplies true and false,
    /// which ConvertTo displays as the two texts.
    /// </summary>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }
  }
}
