/*
 * Enum expression converter for horizontal text alignment, which shows and parses literal values
 * through one shared HorizontalStringAlignmentTypeConverter instance.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateHorizontalExpressionConverter
		: StyleTemplateEnumExpressionConverter<StringAlignment>
	{
		static System.ComponentModel.TypeConverter InnerAlignmentConverter = new HorizontalStringAlignmentTypeConverter();

		protected override System.ComponentModel.TypeConverter GetInnerConverter()
		{
			return InnerAlignmentConverter;
		}
	}
}
