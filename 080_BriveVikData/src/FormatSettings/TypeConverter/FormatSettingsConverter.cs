/*
 * Shows format settings in a property grid as a fixed list of names taken from the provider's
 * current settings, and maps between a setting and its name.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Data.FormatSettings.TypeConverter
{
	/// <summary>
	/// 
	/// </summary>
	public class FormatSettingsConverter : StringConverter
	{
		/// <summary>
		/// 
		/// </summary>
		public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// 
		/// </summary>
		public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
		{
			// Exclusive standard values restrict the grid to the listed names instead of free
			// text.
			return true;
		}
		
		/// <summary>
		/// 
		/// </summary>
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
		{
			return new System.ComponentModel.TypeConverter.StandardValuesCollection(FormatSettingsProvider.Current.FormatSettings);
		}

		/// <summary>
		/// 
		/// </summary>
		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Returns the first provider setting whose Name matches ignoring case under the
				// current culture, as the provider's own instance rather than a copy. Unknown
				// names and non-string input throw NotSupportedException.
				foreach (IFormatSetting fs in FormatSettingsProvider.Current.FormatSettings)
				{
					if (string.Equals(fs.Name, (string)value, StringComparison.CurrentCultureIgnoreCase))
					{
						return fs;
					}
				}
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// 
		/// </summary>
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// Only a non-null setting converted to string is supported; any other combination
			// throws NotSupportedException.
			if (!(value is IFormatSetting))
			{
				throw new NotSupportedException();
			}
			if (destinationType != typeof(string))
			{
				throw new NotSupportedException();
			}

			return ((IFormatSetting)value).Name;
		}
	}
}
