using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Maps.Analysis.Common.CustomTags.Settings
{
	/// <summary>
	/// Shows a value as text and refuses any conversion from text, so the property grid entry is
	/// display only.
	/// </summary>
	public class ReadOnlyStringConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return false;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
				return value == null ? string.Empty : value.ToString();
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
