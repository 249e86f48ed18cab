/*
 * Enum expression converter for vertical text alignment, which shows and parses literal values
 * through one shared VerticalStringAlignmentTypeConverter instance.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateVerticalExpressionConverter
		: StyleTemplateEnumExpressionConverter<StringAlignment>
	{
		static System.ComponentModel.TypeConverter InnerAlignmentConverter = new VerticalStringAlignmentTypeConverter();

		protected override System.ComponentModel.TypeConverter GetInnerConverter()
		{
			return InnerAlignmentConverter;
		}
	}
}
