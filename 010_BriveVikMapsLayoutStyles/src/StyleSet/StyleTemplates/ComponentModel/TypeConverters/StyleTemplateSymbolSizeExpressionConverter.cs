/*
 * Expression converter for double-valued symbol sizes; it reuses one static LineWidthConverter
 * instance for literal display and parsing.
 */
using System.ComponentModel;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateSymbolSizeExpressionConverter
		: StyleTemplateExpressionConverter<double>
	{
		static TypeConverter InnerConverter = new LineWidthConverter();

		protected override TypeConverter GetInnerConverter()
		{
			return InnerConverter;
		}
	}
}
