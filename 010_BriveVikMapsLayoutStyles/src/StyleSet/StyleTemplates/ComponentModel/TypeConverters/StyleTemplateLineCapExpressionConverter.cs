/*
 * Enum expression converter for line caps, which shows and parses literal values through one
 * shared LineCapTypeConverter instance.
 */
using System.ComponentModel;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateLineCapExpressionConverter
		: StyleTemplateEnumExpressionConverter<LineCap>
	{
		static TypeConverter InnerLineCapConverter = new LineCapTypeConverter();

		protected override TypeConverter GetInnerConverter()
		{
			return InnerLineCapConverter;
		}
	}
}
