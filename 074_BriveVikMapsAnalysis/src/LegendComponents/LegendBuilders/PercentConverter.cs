/*
 * Converts between a stored scale factor and the percent text shown in a property grid. Parsing
 * removes '%', reads the number in the given culture and divides by 100. The result's type follows
 * the edited property: double, decimal, or float otherwise. Formatting multiplies by 100, rounds
 * to two decimals and appends " %".
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders
{
	/// <summary>
	/// Zeigt einen Skalierungsfaktor als Prozentwert: 2.0 erscheint als "200 %", die Eingabe
	/// "50" oder "50 %" ergibt 0.5.
	/// </summary>
	public class PercentConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string s = value as string;
			if (s == null)
				return base.ConvertFrom(context, culture, value);

			// Every '%' is removed, not only a trailing one, so "50%", "50 %" and "% 50" all
			// become "50".
			s = s.Replace("%", string.Empty).Trim();
			// Unparsable text makes double.Parse throw a FormatException. Example in a German
			// culture: "12,5 %" becomes "12,5", then 12.5 / 100 = 0.125.
			double d = double.Parse(s, NumberStyles.Float, culture ?? CultureInfo.CurrentCulture) / 100.0;

			// With no context or property descriptor, t is null and the value comes back as float.
			Type t = context?.PropertyDescriptor?.PropertyType;
			if (t == typeof(double))
				return d;
			if (t == typeof(decimal))
				return (decimal)d;
			return (float)d;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null && !(value is string))
			{
				// 1.23456 * 100 = 123.456, rounded to 123.46, gives "123,46 %" in a German culture
				// and "123.46 %" in an English one; 2.0 gives "200 %".
				double d = Convert.ToDouble(value, CultureInfo.InvariantCulture) * 100.0;
				return Math.Round(d, 2).ToString("0.##", culture ?? CultureInfo.CurrentCulture) + " %";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
