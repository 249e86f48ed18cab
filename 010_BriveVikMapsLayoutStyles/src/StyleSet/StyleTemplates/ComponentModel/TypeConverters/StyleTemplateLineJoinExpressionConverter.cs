/*
 * Enum expression converter for line joins, which shows and parses literal values through one
 * shared LineJoinTypeConverter instance.
 */
using System.ComponentModel;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateLineJoinExpressionConverter
		: StyleTemplateEnumExpressionConverter<LineJoin>
	{
		static TypeConverter InnerLineJoinConverter = new LineJoinTypeConverter();

		protected override TypeConverter GetInnerConverter()
		{
			return InnerLineJoinConverter;
		}
	}
}
