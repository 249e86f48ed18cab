using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
  /// <summary>
  /// Shows a password as a fixed row of asterisks, so neither the text nor its length is
  /// displayed. Taking the mask back leaves the password as it is.
  /// </summary>
  public class PasswordConverter : StringConverter
  {
    public const string Mask = "********";

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        return string.IsNullOrEmpty(value as string) ? string.Empty : Mask;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value as string == Mask && context != null && context.PropertyDescriptor != null && context.Instance != null)
      {
        return context.PropertyDescriptor.GetValue(context.Instance);
      }
      return base.ConvertFrom(context, culture, value);
    }
  }
}
