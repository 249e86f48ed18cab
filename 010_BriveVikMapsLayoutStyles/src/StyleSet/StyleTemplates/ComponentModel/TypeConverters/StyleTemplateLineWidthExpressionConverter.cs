/*
 * Expression converter for double-valued line widths, with literals shown and parsed through one
 * shared LineWidthConverter instance.
 */
using System;
using System.ComponentModel;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateLineWidthExpressionConverter
		: StyleTemplateExpressionConverter<double>
	{
		static TypeConverter InnerLineJoinConverter = new LineWidthConverter();

		private string _lastPropertyName;

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Records the property name from the most recent context that asked; it is null when
			// the context gives no descriptor.
			_lastPropertyName = context?.PropertyDescriptor?.Name;
			return base.CanConvertFrom(context, sourceType);
		}

		protected override TypeConverter GetInnerConverter()
		{
			return InnerLineJoinConverter;
		}
	}
}
