/*
 * Shows a TransparentImage in a property grid as read-only text: it converts only to string and
 * never from any type, showing LocalizedDescription if set, else FileName.
 */
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.Properties;

namespace BriveVik.Common.Graphics.TransparentImage
{
	using System;

	/// <summary>
	/// TypeConverter für die Anzeige des PropertyGrids für ein Bild.
	/// </summary>
	[BriveVik.Common.TypeConverter.ConvertAllways]
	public class TransparentImageROConverter : StringConverter
	{
		public TransparentImageROConverter()
		{
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context,Type sourceType)
		{
			return false;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context,Type destinationType)
		{
			return destinationType == typeof(string);
		}
		public override object ConvertTo(ITypeDescriptorContext context,CultureInfo culture,Object value,Type destinationType)
		{
			if(destinationType != typeof(string))
				throw new NotSupportedException();

			// A null or non-TransparentImage value shows the resource text for the default symbol.
			TransparentImage ti = value as TransparentImage;
			if(ti == null)
				return Resources.Standardsymbol_Geklammert;

			if (!string.IsNullOrEmpty(ti.LocalizedDescription))
				return ti.LocalizedDescription;

			return ti.FileName;
		}
	}
}
