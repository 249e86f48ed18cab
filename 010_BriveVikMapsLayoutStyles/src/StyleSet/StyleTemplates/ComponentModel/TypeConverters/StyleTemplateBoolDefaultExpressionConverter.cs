/*
 * Expression converter for boolean style properties whose literal values are shown and parsed by
 * BoolDefaultTypeConverter; one static instance serves every converter instance.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateBoolDefaultExpressionConverter
		: StyleTemplateExpressionConverter<bool>
	{
		static System.ComponentModel.TypeConverter InnerBoolConverter = new BoolDefaultTypeConverter();

		protected override System.ComponentModel.TypeConverter GetInnerConverter()
		{
			return InnerBoolConverter;
		}
	}
}
