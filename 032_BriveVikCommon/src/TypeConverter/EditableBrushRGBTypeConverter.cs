/*
 * Adapts the brush converter to EditableBrush values. DBNull goes straight to the base converter,
 * any other value that is not an EditableBrush converts to null, and brushes read from text are
 * cast to EditableBrush.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.Graphics;

namespace BriveVik.Common.TypeConverter
{
	public class EditableBrushRGBTypeConverter : BrushRGBTypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is System.DBNull)
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}
			EditableBrush b = value as EditableBrush;
			if (b == null)
			{
				return null;
			}
			return base.ConvertTo(context, culture, (BriveVik.Drawing.Brush)b, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return (EditableBrush)((BriveVik.Drawing.Brush)base.ConvertFrom(context, culture, value));
		}

		public string ConvertToString(object value, bool useSpecialColors)
		{
			// UseSpecialColors is state held by the converter, so it is switched only for this
			// call and restored in finally, even when the conversion throws.
			bool oldUseSpecialColors = UseSpecialColors;
			UseSpecialColors = useSpecialColors;
			try
			{
				return base.ConvertToString(value);
			}
			finally
			{
				UseSpecialColors = oldUseSpecialColors;
			}
		}

		public static EditableBrushRGBTypeConverter Instance = new EditableBrushRGBTypeConverter();
	}
}
