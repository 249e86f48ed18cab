/*
 * Shows RTF text as a short read-only summary. Conversion from any type is refused. An RTF string
 * converted to string becomes its first plain-text line, with "..." added when there are more
 * lines.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace BriveVik.Common.Winforms.TypeConverters
{
	public class RTFTextReadOnlyConverter : StringConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string);
		}

		public override object ConvertTo(
		   ITypeDescriptorContext context,
		   System.Globalization.CultureInfo culture,
		   object value,
		   Type destinationType)
		{
			// Values that are not strings, or targets other than string, go to the base
			// StringConverter.
			if ( value is string && destinationType==typeof(string))
			{
				string s = string.Empty;
				// If anything in this block throws, such as setting RTF text that cannot be
				// parsed, the empty catch returns whatever s holds, which is empty unless the
				// failure came after the first line was read.
				try
				{
					using (RichTextBox r = new RichTextBox())
					{
						r.Rtf = (string)value;

						if ( r.Lines.Length > 0 )
							s = r.Lines[0];

						// Example: text with the two lines "Alpha" and "Beta" gives "Alpha...".
						if ( r.Lines.Length > 1 )
							s += "...";
					}
				}
				catch
				{
				}

				return s;
			}
			return base.ConvertTo(context,culture,value,destinationType);
		}
	}
}
