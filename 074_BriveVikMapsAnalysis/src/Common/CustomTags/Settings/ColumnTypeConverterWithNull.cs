using System;
using System.ComponentModel;
using System.Globalization;

using BriveVik.Data.Common;

namespace BriveVik.Maps.Analysis.Common.CustomTags.Settings
{
	/// <summary>
	/// Shows a data column (the Column object itself is the value) by its caption; null stands for
	/// "no data column". The choice is made from a list, so no text is converted back.
	/// </summary>
	public class ColumnTypeConverterWithNull : TypeConverter
	{
		/// <summary>Text shown for null.</summary>
		public static string NullText = "(keine Datenspalte)";

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				if (value == null)
					return NullText;
				Column col = value as Column;
				if (col != null)
					return string.IsNullOrEmpty(col.Caption) ? col.Name : col.Caption;
				return value.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
