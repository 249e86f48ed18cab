/*
 * Multiline text converter for scripted text that translates expressions between internal and
 * external form: after the base produces text on the way out, and before the base parses on the
 * way in.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateScriptedTextConverter
		: MultilineTextConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			object result = base.ConvertTo(context, culture, value, destinationType);
			if (result is string expressionString)
				result = expressionString.InternalToExternal();
			return result;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Non-string input reaches the base unchanged.
			if (value is string externalExpression)
				value = externalExpression.ExternalToInternal(context);
			return base.ConvertFrom(context, culture, value);
		}

	}
}
