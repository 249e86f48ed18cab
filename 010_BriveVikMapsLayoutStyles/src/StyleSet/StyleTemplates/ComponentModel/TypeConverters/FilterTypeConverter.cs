/*
 * Shows a filter's boolean scripting expression in a more readable form: the base expression
 * converter produces the text, then the operators are rewritten for display. It offers no list of
 * standard values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class FilterTypeConverter
		: StyleTemplateExpressionConverter<bool>
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return false;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Other destination types skip the readable rewrite.
			if (destinationType != typeof(string))
				return base.ConvertTo(context, culture, value, destinationType);

			var buildFilterExpressionResult = (string)base.ConvertTo(context, culture, value, destinationType);
			buildFilterExpressionResult = FormatFilterExpression(buildFilterExpressionResult);
			return buildFilterExpressionResult;
		}

		/// <summary>
		/// Example: "=a == 1 &amp;&amp; b &gt;= 2" loses its leading "=" and then becomes "a=1
		/// &lt;LogicalAnd text&gt; b≥2". Each pattern absorbs at most one whitespace character on
		/// either side of the operator.
		/// </summary>
		public static string FormatFilterExpression(string expression)
		{
			// Scripting-Expression zu besser lesbarem Format konvertieren
			if (String.IsNullOrEmpty(expression))
				return "(Kein Filter)";
			if (expression.StartsWith("="))
				expression = expression.Substring(1);
			var replaceCheckList = new Dictionary<string, string>() {
				{ "\\s?&&\\s?", " " + StyleTemplatesResource.LogicalAnd + " " },
				{ "\\s?\\|\\|\\s?", " " + StyleTemplatesResource.LogicalOr + " " },
				{ "\\s?==\\s?", "=" },
				{ "\\s?>=\\s?", "≥" },
				{ "\\s?<=\\s?", "≤" },
			};
			foreach (var item in replaceCheckList)
				expression = Regex.Replace(expression, item.Key, item.Value);
			return expression;
		}
	}
}
