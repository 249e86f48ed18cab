using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
  /// <summary>
  /// Shows values (usually enum members) as plain text ("Klartext"): values[i] is shown as
  /// descriptions[i]; the values are the standard values of the property.
  /// </summary>
  public class KlartextTypeConverter : System.ComponentModel.TypeConverter
  {
    protected object[] m_Values;
    protected string[] m_Descriptions;

    /// <summary>
    /// For converters that fill m_Values and m_Descriptions themselves.
    /// </summary>
    protected KlartextTypeConverter()
      : this(new object[0], new string[0], true)
    {
    }

    public KlartextTypeConverter(object[] values, string[] descriptions)
      : this(values, descriptions, true)
    {
    }

    public KlartextTypeConverter(object[] values, string[] descriptions, bool exclusive)
    {
      BriveVik.Common.Logging.TraceHelper.Assert(values != null && descriptions != null && values.Length == descriptions.Length, false);
      m_Values = values ?? new object[0];
      m_Descriptions = descriptions ?? new string[0];
      Exclusive = exclusive;
    }

    /// <summary>
    /// Whether only the listed values may be chosen.
    /// </summary>
    public bool Exclusive { get; protected set; }

    public object[] Values => m_Values;

    public string[] Descriptions => m_Descriptions;

    /// <summary>
    /// The text of a value; values not in the list are shown with ToString.
    /// </summary>
    public string GetDescription(object value)
    {
      for (int i = 0; i < m_Values.Length; i++)
      {
        if (CompareObjects(m_Values[i], value))
        {
          return i < m_Descriptions.Length ? m_Descriptions[i] : Convert.ToString(value, CultureInfo.CurrentCulture);
        }
      }
      return value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Whether a standard value stands for the given value.
    /// </summary>
    protected virtual bool CompareObjects(object objStandardValue, object objValue)
    {
      return Equals(objStandardValue, objValue) || Equals(ToPropertyType(objValue?.GetType(), objStandardValue), objValue);
    }

    /// <summary>
    /// A value of another enum type (a converter's own enum beside the property's) as the value of
    /// the property's enum type with the same number.
    /// </summary>
    private static object ToPropertyType(Type propertyType, object value)
    {
      return propertyType != null && propertyType.IsEnum && value is Enum && value.GetType() != propertyType ? Enum.ToObject(propertyType, value) : value;
    }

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
      if (destinationType == typeof(string))
      {
        return GetDescription(value);
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Finds the value of a text; enum names are accepted as well.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string s = value as string;
      if (s == null)
      {
        return base.ConvertFrom(context, culture, value);
      }
      for (int i = 0; i < m_Descriptions.Length && i < m_Values.Length; i++)
      {
        if (string.Equals(m_Descriptions[i], s, StringComparison.CurrentCultureIgnoreCase))
        {
          return ToPropertyType(context?.PropertyDescriptor?.PropertyType, m_Values[i]);
        }
      }
      foreach (object v in m_Values)
      {
        if (v != null && string.Equals(Convert.ToString(v, CultureInfo.InvariantCulture), s, StringComparison.OrdinalIgnoreCase))
        {
          return v;
        }
      }
      Type t = context?.PropertyDescriptor?.PropertyType;
      // A text property whose list is not exclusive takes any text as its value.
      if (t == typeof(string) && !GetStandardValuesExclusive(context))
      {
        return s;
      }
      if (t != null && t.IsEnum)
      {
        return Enum.Parse(t, s, true);
      }
      throw new FormatException(s);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return Exclusive;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      Type t = context?.PropertyDescriptor?.PropertyType;
      return new StandardValuesCollection(Array.ConvertAll(m_Values, v => ToPropertyType(t, v)));
    }
  }
}
