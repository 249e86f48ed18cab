/*
 * Shows DeviceIndependentPageSettings in a property grid as read-only text "width × height", with
 * each outer bound formatted by SizeFloatConverterCm. A null value or a value of another type
 * gives an empty string, a target type other than string throws NotSupportedException, and
 * CanConvertFrom returning false rules out parsing the text back.
 */
using System.ComponentModel;
using System;
using System.Globalization;

using BriveVik.Common.Printing;

using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.App.Printing.TypeConverter
{
	public class PageSettingsConverter : StringConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context,System.Globalization.CultureInfo culture, object value, System.Type destinationType)
		{
			if(destinationType != typeof(string))
				throw new NotSupportedException();

            DeviceIndependentPageSettings pageSettings = value as DeviceIndependentPageSettings;
            if(pageSettings == null)
                return string.Empty;

			SizeFloatConverterCm cm = new BriveVik.Common.TypeConverter.SizeFloatConverterCm();

			return cm.ConvertToString(pageSettings.OuterBounds.Width) + " × " + cm.ConvertToString(pageSettings.OuterBounds.Height);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
		{
			return false;
		}


	}
}
