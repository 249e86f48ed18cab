/*
 * Shows hatch styles as read-only text, with no standard value list and no conversion from text.
 * Four line styles get a six-character picture, e.g. Vertical becomes "||||||", and every other
 * style falls back to the base conversion.
 */
using System;


using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.TypeConverter
{
	public class ReadOnlyHatchStyleConverter : System.ComponentModel.StringConverter
	{

		public ReadOnlyHatchStyleConverter()
		{
		}

        /// <inheritdoc/>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return false;
		}

        /// <inheritdoc/>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(System.String);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The value is unboxed to HatchStyle before the destination type is looked at, so it
            // must be a HatchStyle value.
            switch((HatchStyle)value)
            {
				case HatchStyle.BackwardDiagonal:
					return @"\\\\\\";
				case HatchStyle.Vertical:
					return "||||||";
				case HatchStyle.ForwardDiagonal:
					return @"//////";
				case HatchStyle.Horizontal:
					return "======";
				default:
                    return base.ConvertTo(context, culture, value, destinationType);
            }
        }

	}
}
