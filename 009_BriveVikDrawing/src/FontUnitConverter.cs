/*
 * Converts GraphicsUnit values for property editing; the standard value list comes unchanged from
 * EnumConverter.
 */
using System.ComponentModel;

namespace BriveVik.Drawing
{
	public class FontUnitConverter : EnumConverter
	{
		public FontUnitConverter() : base(typeof(GraphicsUnit))
		{
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return base.GetStandardValues(context);
		}
	}
}
