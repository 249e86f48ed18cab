/*
 * Enum expression converter for dash styles: literal dash-style values are shown and parsed
 * through DashStyleTypeConverter, one static instance shared by all converters.
 */
using System.ComponentModel;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateDashStyleExpressionConverter
		: StyleTemplateEnumExpressionConverter<DashStyle>
	{
		static TypeConverter InnerDashStyleConverter = new DashStyleTypeConverter();

		protected override TypeConverter GetInnerConverter()
		{
			return InnerDashStyleConverter;
		}
	}
}
