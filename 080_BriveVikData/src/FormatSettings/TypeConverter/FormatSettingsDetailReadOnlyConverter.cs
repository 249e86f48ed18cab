/*
 * Shows a format setting in a property grid as read-only text made of its name and a detail, e.g.
 * a FliesskommazahllFormatSetting with Dezimalstellen 2 appears as its name, a colon, 2 and the
 * Dezimalstellen text.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Data.FormatSettings.TypeConverter
{
	/// <summary>
	/// 
	/// </summary>
	public class FormatSettingsDetailReadOnlyConverter : StringConverter
	{
		/// <summary>
		/// Last setting passed to ConvertTo; ConvertFrom returns it for any string, so the
		/// displayed text maps back to that setting. It starts as null.
		/// </summary>
		IFormatSetting _formatSetting;

		/// <summary>
		/// 
		/// </summary>
		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
		{
			// Returning false makes the grid offer no text editing for the property.
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				return _formatSetting;
			}
			return base.ConvertFrom (context, culture, value);
		}

		/// <summary>
		/// 
		/// </summary>
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType != typeof(string))
			{
				throw new NotSupportedException();
			}
			
			// A value that is not a setting, including null, leaves the remembered setting in
			// place, so the text of the previous one is returned.
			if (value is IFormatSetting)
			{
				_formatSetting = (IFormatSetting)value;
			}

			if (_formatSetting == null)
			{
				return null;
			}
			
			string sDetail = FormatSettings_Resources.Standardeinstellung;
			// Checks the remembered setting, so the detail text always matches the shown name.
			FliesskommazahllFormatSetting fskfs = _formatSetting as FliesskommazahllFormatSetting;
			if(fskfs != null)
			{
				sDetail = string.Format("{0} {1}", fskfs.Dezimalstellen, FormatSettings_Resources.Dezimalstellen);
			}

			return string.Format("{0}: {1}", _formatSetting.Name, sDetail);
		}
	}
}
