/*
 * Expression converter for float-valued minimum distances, which shows and parses literals through
 * one shared DistanceConverter instance.
 */
using System.ComponentModel;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateMinimumDistanceExpressionConverter
		: StyleTemplateExpressionConverter<float>
	{
		static TypeConverter InnerDistanceConverter = new DistanceConverter();

		protected override TypeConverter GetInnerConverter()
		{
			return InnerDistanceConverter;
		}
	}
}
