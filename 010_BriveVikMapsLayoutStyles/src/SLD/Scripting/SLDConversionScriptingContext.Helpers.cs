/*
 * Wraps script expressions in calls to the SLD conversion functions that
 * SLDConversionScriptingContext exposes by the same names, so a style can be read or written in
 * SLD terms. Each Append method takes an expression string and returns a longer one. A null, empty
 * or whitespace input is mostly passed back untouched, so an absent SLD value gives no wrapper
 * call; the dash-style and font-style builders return a constant expression instead. Numeric
 * inputs that are plain integer literals are first turned into double literals.
 */
using System.Text.RegularExpressions;
using System.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles.SLD.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Layout.Styles.SLD.Scripting
{
	internal static class SLDConversionScriptingContextExtensions
	{
		/// <summary>
		/// The test every builder here uses: null, "" and whitespace-only strings all count as
		/// empty.
		/// </summary>
		public static bool IsEmptyExpression(string s)
		{
			if (string.IsNullOrWhiteSpace(s))
				return true;
			return false;
		}

		public static string AppendSldLineJoinConversion(this string expression)
		{
			if (IsEmptyExpression(expression))
				return expression;
			return "FromSldLineJoin(" + expression + ")";
		}

		public static string AppendSldLineCapConversion(this string expression)
		{
			if (IsEmptyExpression(expression))
				return expression;
			return "FromSldLineCap(" + expression + ")";
		}

		/// <summary>
		/// If either the pattern or the width is missing, no call is built and the constant Solid
		/// expression is returned. The flag goes in as "true" or "false" via XmlConvert.
		/// </summary>
		public static string AppendSldDashStyleConversion(this string dashPatternExpression, string lineWidthExpression, bool allowCustomDashStyle)
		{
			if (IsEmptyExpression(dashPatternExpression) || IsEmptyExpression(lineWidthExpression))
				return ScriptingEnumExpression<DashStyle>.ToConstantExpression(DashStyle.Solid);
			return "FromSldDashStyle(" + dashPatternExpression + "," + lineWidthExpression + "," + XmlConvert.ToString(allowCustomDashStyle) + ")";
		}

		/// <summary>
		/// This is the reverse of AppendSldUnitConversion. Values in MeterOnSurface units need no
		/// scaling in either direction, so they pass through.
		/// </summary>
		public static string AppendSldUnitReconversion(this string expression, SLDUnits sldUnit)
		{
			if (IsEmptyExpression(expression) || sldUnit == SLDUnits.MeterOnSurface)
				return expression;
			return "PointToSldPixel(" + expression + ")";
		}

		public static string AppendAlphaToSldOpacity(this string expression)
		{
			if (IsEmptyExpression(expression))
				return expression;
			return "AlphaToSldOpacity(" + expression + ")";
		}

		public static string AppendToSldFontStyle(this string expression)
		{
			if (IsEmptyExpression(expression))
				return expression;
			return "ToSldFontStyle(" + expression + ")";
		}

		public static string AppendToSldFontWeight(this string expression)
		{
			if (IsEmptyExpression(expression))
				return expression;
			return "ToSldFontWeight(" + expression + ")";
		}

		private static Regex _rxInteger = new Regex(@"^\d+$", RegexOptions.Compiled);

		/// <summary>
		/// The pattern only matches unsigned digit strings. For example, "4" becomes "4.0", while
		/// "4.5", "-4" and any non-literal expression are left as they are.
		/// </summary>
		private static string ForceDoubleLiteralExpression(string expression)
		{
			if (_rxInteger.IsMatch(expression))
				expression = expression + ".0";
			return expression;
		}

		/// <summary>
		/// For example, "4" with any unit other than MeterOnSurface becomes "SldPixelToPoint(4.0)".
		/// </summary>
		public static string AppendSldUnitConversion(this string expression, SLDUnits sldUnit)
		{
			if (IsEmptyExpression(expression) || sldUnit == SLDUnits.MeterOnSurface)
				return expression;
			// integer literals will be expanded to double, otherwise uses int math and results in round(--,0)
			expression = ForceDoubleLiteralExpression(expression);
			return "SldPixelToPoint(" + expression + ")";
		}

		/// <summary>
		/// This does the same scaling on a plain number right away instead of building an
		/// expression. For example, 4 becomes 3, and MeterOnSurface values come back unchanged.
		/// </summary>
		public static double ApplySldUnitConversion(this double value, SLDUnits sldUnit)
		{
			if (sldUnit != SLDUnits.MeterOnSurface)
				return SLDConversionScriptingContext.StaticSldPixelToPoint(value);
			return value;
		}

		public static string AppendResolveKnownSymbol(this string expression)
		{
			if (IsEmptyExpression(expression))
				return expression;
			return "ResolveKnownSymbol(" + expression + ")";
		}

		public static string AppendFromSldFontStyle(this string fontStyleExpression, string fontWeightExpression)
		{
			// A constant Regular is emitted only when both parts are empty. If just one part is
			// empty, the SLD default "normal" is passed on to FromSldFontStyle in its place.
			if (IsEmptyExpression(fontStyleExpression) && IsEmptyExpression(fontWeightExpression))
				return FontStyle.Regular.ToString().LiteralToExpression();
			if (IsEmptyExpression(fontStyleExpression))
				fontStyleExpression = "normal".LiteralToExpression();
			if (IsEmptyExpression(fontWeightExpression))
				fontWeightExpression = "normal".LiteralToExpression();
			return "FromSldFontStyle(" + fontStyleExpression + "," + fontWeightExpression + ")";
		}

		/// <summary>
		/// The result is nested as ApplyStrikeout(ApplyUnderline(FromSldFontStyle(...))), with each
		/// wrapper added only when its flag is set.
		/// </summary>
		public static string AppendFromSldFontStyle(this string fontStyleExpression, string fontWeightExpression, bool underline, bool strikethrough)
		{
			string result = AppendFromSldFontStyle(fontStyleExpression, fontWeightExpression);
			if (underline)
				result = "ApplyUnderline(" + result + ")";
			if (strikethrough)
				result = "ApplyStrikeout(" + result + ")";
			return result;
		}

		public static string AppendSldOpacityToAlpha(this string expression)
		{
			if (IsEmptyExpression(expression))
				return expression;
			// integer literals will be expanded to double, otherwise uses int math and results in round(--,0)
			expression = ForceDoubleLiteralExpression(expression);
			return "SldOpacityToAlpha(" + expression + ")";
		}

		public static string AppendSldAnchorToAlignment(this string expression)
		{
			if (IsEmptyExpression(expression))
				return expression;
			// integer literals will be expanded to double, otherwise uses int math and results in round(--,0)
			expression = ForceDoubleLiteralExpression(expression);
			return "SldAnchorToAlignment(" + expression + ")";
		}

		/// <summary>
		/// The vertical flag is written into the call as "true" or "false".
		/// </summary>
		public static string AppendSldAnchor(this string expression, bool vertical)
		{
			if (IsEmptyExpression(expression))
				return expression;
			// integer literals will be expanded to double, otherwise uses int math and results in round(--,0)
			expression = ForceDoubleLiteralExpression(expression);
			return "SldAnchorToAnchorStyle(" + expression + ", " + XmlConvert.ToString(vertical) + ")";
		}
	}
}
