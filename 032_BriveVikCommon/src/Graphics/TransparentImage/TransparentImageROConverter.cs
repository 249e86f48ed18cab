/*
 * Shows a TransparentImage as read-only text. Conversion from any type is refused and only string
 * is offered as a target. A missing image shows a resource text, otherwise the localized
 * description, and the file name when that is empty.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common;
using BriveVik.Common.CompatibilitySwitches;
using BriveVik.Common.TypeConverter;
using ResId = BriveVik.Common.Graphics.Properties.Resources;

namespace BriveVik.Common.Graphics.TransparentImage
{
	[ConvertAlways]
	public class TransparentImageROConverter : StringConverter
	{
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
			TransparentImage ti = value as TransparentImage;
			// A non-string target throws even when the value is valid.
			if (destinationType != typeof(string)) throw new NotSupportedException();
			
			// Any value that is not a TransparentImage, null included, also ends up here.
			if (ti == null) return Graphics.Properties.Resources.Standardsymbol_Geklammert;
			
			if (!string.IsNullOrEmpty(ti.LocalizedDescription)) return ti.LocalizedDescription;

			return ti.FileName;
		}
	}
}
