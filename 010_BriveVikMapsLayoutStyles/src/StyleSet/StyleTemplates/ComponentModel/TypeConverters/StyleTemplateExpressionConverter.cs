/*
 * Converts style property values stored as scripting expression strings to and from property-grid
 * text. In friendly mode, literal expressions of T are shown through an inner converter; other
 * expressions are shown in external form behind a leading "=". Typed text starting with "=" is an
 * expression, and other text is parsed as a literal.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BriveVik.Common;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateExpressionConverter<T>
		: TypeConverter
	{
		/// <summary>
		/// Static per closed generic type, so each T gets the TypeDescriptor converter for T once.
		/// </summary>
		static TypeConverter DefaultInnerConverter = TypeDescriptor.GetConverter(typeof(T));
		public static string ExpressionIndicator = "=";
		public static string EmptyExpression { get { return "(" + StyleTemplatesResource.EmptyExpressionPlaceholder + ")"; } }

		/// <summary>
		/// Example: "=a+1" becomes "a+1"; text without the indicator is returned unchanged. s must
		/// not be null.
		/// </summary>
		public static string RemoveExpressionIndicator(string s)
		{
			if (s.StartsWith(ExpressionIndicator))
				return s.Substring(ExpressionIndicator.Length);
			return s;
		}

		protected virtual TypeConverter GetInnerConverter()
		{
			return DefaultInnerConverter;
		}

		/// <summary>
		/// Dropdown entries are the inner converter's standard values, turned into T and then into
		/// literal expressions, so they match the stored form.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var innerValuesExpressions = GetInnerConverter()
				.GetStandardValues(context)
				.Cast<object>()
				.Select(_x => ConvertFromInnerConverter(_x).LiteralToExpression())
				.ToArray();
			return new StandardValuesCollection(innerValuesExpressions);
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Outside friendly mode the list is never exclusive, so free text such as an "="
			// expression can still be typed.
			return Helper.IsInFriendlyMode(context) && GetInnerConverter().GetStandardValuesExclusive(context);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return GetInnerConverter().GetStandardValuesSupported(context);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) && GetInnerConverter().CanConvertTo(context, destinationType);
		}

		protected virtual object ConvertToInnerConverter(T obj)
		{
			return obj;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Checked before the value type and the destination, so null shows the placeholder for
			// any destination.
			if (value == null)
				return EmptyExpression;

			if (value is not string expression)
				throw new ArgumentOutOfRangeException(nameof(value), "Der angegebene Wert ist ungültig.");

			if (destinationType != typeof(string))
				throw new NotSupportedException();

			if (String.IsNullOrWhiteSpace(expression))
				return EmptyExpression;

			// A literal in friendly mode is shown the way the inner converter shows it, for
			// example as a plain number rather than an expression.
			if (Helper.IsInFriendlyMode(context) && TryExpressionToLiteral(expression, out var literal))
			{
				var _converted = ConvertToInnerConverter(literal);
				var _expression = GetInnerConverter().ConvertTo(context, culture, _converted, destinationType);
				return _expression;
			}

			var expressionConverted = ExpressionIndicator + expression.InternalToExternal();
			return expressionConverted;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) && GetInnerConverter().CanConvertFrom(context, sourceType);
		}

		public static bool TryExpressionToLiteral(string expression, out T value)
		{
			// A null expression counts as a literal with T's default value.
			value = default;
			if (expression == null)
				return true;
			return expression.TryExpressionToLiteral<T>(out value);
		}

		protected virtual T ConvertFromInnerConverter(object obj)
		{
			// Convert.ChangeType throws when the inner result cannot become T.
			return (T)Convert.ChangeType(obj, typeof(T));
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == null || Equals(value, EmptyExpression))
				return null;

			if (value is not string _value)
				throw new NotSupportedException();

			if (String.IsNullOrWhiteSpace(_value))
				return null;

			string result = null;
			if (_value.StartsWith(ExpressionIndicator))
			{
				_value = RemoveExpressionIndicator(_value);
				result = _value.ExternalToInternal(context);

				// Re-encodes literal expressions so that typed literals end in the same form as
				// values parsed without "=".
				if (TryExpressionToLiteral(result, out var _literal))
					result = _literal.LiteralToExpression();
			}
			else
			{
				// Text without "=" must parse through the inner converter; its failures pass to
				// the caller.
				var converted = GetInnerConverter().ConvertFrom(context, culture, value);
				var convertedT = ConvertFromInnerConverter(converted);
				var _expression = convertedT.LiteralToExpression();
				result = _expression;
			}
			return result;
		}
	}
}
