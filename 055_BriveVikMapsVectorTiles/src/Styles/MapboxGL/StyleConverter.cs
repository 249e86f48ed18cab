/*
 * Translates Mapbox GL layer filters, given as Json.NET arrays, into expression strings for the
 * scripting context. Along the way it records each field the filter reads and the .NET type of the
 * literal that field is compared with. GetFilterExpression tries four parsers in fixed order
 * (comparison, in/!in, all/any, has/!has) and takes the first whose CanHandle accepts the array.
 * The all/any parser recurses back into it for each sub-filter. Anything unrecognised, including a
 * filter that is not an array, becomes "0==1", which never matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Maps.Layout.Styles.StyleSet.Scripting;
using Newtonsoft.Json.Linq;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL
{
	public class StyleConverter
	{
		/// <summary>
		/// Records a field only when both tokens are plain JSON values. A string or primitive
		/// literal overwrites any earlier entry for that field, so the last comparison seen wins.
		/// For example, "class" against "road" stores string, and "rank" against 5 stores Int64,
		/// since Json.NET reads integers as long. A null literal has type object and trips the
		/// assertion without being recorded.
		/// </summary>
		private static void AppendRequiredFields(JToken tField, JToken tValue, Dictionary<string, Type> collectRequiredFields)
		{
			var v = tField as JValue;
			if (v != null)
			{
				var v2 = tValue as JValue;
				if (v2 != null)
				{
					var t = v2.Value?.GetType() ?? typeof(object);
					if (t == typeof(string) || t.IsPrimitive)
					{
						collectRequiredFields[v.ToString()] = t;
						return;
					}

					TraceHelper.Assert(false, "Typ kann nicht ermittelt werden.");
				}
			}
		}


		private abstract class FilterParserBase
		{
			public abstract bool CanHandle(JArray sArr);
			public abstract string Convert(JArray sArr, Dictionary<string, Type> collectRequiredFields);

			protected static bool EqualsString(JToken t, string s)
			{
				return t is JValue tv && Equals(tv.Value, s);
			}

			/// <summary>
			/// Strings map to String, double or float to Float, and other types the numeric check
			/// accepts to Int. Anything else, including a token that is not a value, is Error.
			/// </summary>
			protected static RenderScriptingContextExpressionHelper.FieldTypes GetLiteralType(JToken t)
			{
				if (!(t is JValue tv))
				{
					return RenderScriptingContextExpressionHelper.FieldTypes.Error;
				}

				if (tv.Value is string) return RenderScriptingContextExpressionHelper.FieldTypes.String;
				if (tv.Value is double || tv.Value is float) return RenderScriptingContextExpressionHelper.FieldTypes.Float;
				if (LTComponentHelper.IsNumericType(tv.Value?.GetType())) return RenderScriptingContextExpressionHelper.FieldTypes.Int;

				TraceHelper.Assert(false);
				return RenderScriptingContextExpressionHelper.FieldTypes.Error;
			}

			/// <summary>
			/// Strings are wrapped in double quotes as they stand. Other values use the invariant
			/// culture, so 1.5 prints as "1.5" whatever the thread culture.
			/// </summary>
			protected static string FormatLiteral(JToken t)
			{
				if (!(t is JValue tv))
				{
					throw new NotSupportedException();
				}

				if (tv.Value is string tvs)
				{
					return "\"" + tvs + "\"";
				}

				return string.Format(CultureInfo.InvariantCulture, "{0}", tv.Value);

			}

			/// <summary>
			/// The literal's type picks how the field is read: strings compare directly, Int wraps
			/// the access in CInt, and every other type, Error included, goes in CVal. For example,
			/// ["&lt;","rank",5] gives CInt(access)&lt;5.
			/// </summary>
			protected static string GetAOpLiteral(JToken a, JToken literal, string operand)
			{
				var litType = GetLiteralType(literal);

				if (litType == RenderScriptingContextExpressionHelper.FieldTypes.String)
				{
					return RenderScriptingContextExpressionHelper.FormatFieldAccess((string)a, litType) + operand + FormatLiteral(literal);
				}

				if (litType == RenderScriptingContextExpressionHelper.FieldTypes.Int)
				{
					return "CInt(" + RenderScriptingContextExpressionHelper.FormatFieldAccess((string)a, litType) + ")" + operand + FormatLiteral(literal);
				}

				return "CVal(" + RenderScriptingContextExpressionHelper.FormatFieldAccess((string)a, litType) + ")" + operand + FormatLiteral(literal);
			}
		}

		public static string GetFilterExpression(object filter, Dictionary<string, Type> collectRequiredFields)
		{
			if (filter == null) return null;	// disables this entry
			if (filter is JArray sArr)
			{
				if (EqualityFilterParser.Instance.CanHandle(sArr))
				{
					return EqualityFilterParser.Instance.Convert(sArr, collectRequiredFields);
				}

				if (InArrayFilterParser.Instance.CanHandle(sArr))
				{
					return InArrayFilterParser.Instance.Convert(sArr, collectRequiredFields);
				}

				if (QuantifierFilterParser.Instance.CanHandle(sArr))
				{
					return QuantifierFilterParser.Instance.Convert(sArr, collectRequiredFields);
				}

				if (AttributeFilterParser.Instance.CanHandle(sArr))
				{
					return AttributeFilterParser.Instance.Convert(sArr, collectRequiredFields);
				}
			}

			return "0==1";
		}

		private class EqualityFilterParser : FilterParserBase
		{
			public static EqualityFilterParser Instance { get; set; } = new EqualityFilterParser();

			private static string[] Operands = new[] { "==", "!=", "<=", ">=", ">", "<" };

			public override bool CanHandle(JArray sArr)
			{
				// The array must have exactly three elements: operator, field and literal. For
				// example, ["==","class","road"] becomes access=="road".
				if (sArr.Count != 3) return false;
				return Operands.Any(_op => EqualsString(sArr[0], _op));
			}

			public override string Convert(JArray sArr, Dictionary<string, Type> collectRequiredFields)
			{
				AppendRequiredFields(sArr[1], sArr[2], collectRequiredFields);
				var s = GetAOpLiteral(sArr[1], sArr[2], sArr[0]?.ToString());
				return s;
			}


		}

		private class InArrayFilterParser : FilterParserBase
		{
			public static InArrayFilterParser Instance { get; set; } = new InArrayFilterParser();

			public override bool CanHandle(JArray sArr)
			{
				if (sArr.Count < 3) return false;
				return EqualsString(sArr[0], "in") || EqualsString(sArr[0], "!in");
			}

			public override string Convert(JArray sArr, Dictionary<string, Type> collectRequiredFields)
			{
				TraceHelper.Assert(EqualsString(sArr[0], "in") || EqualsString(sArr[0], "!in"));

				var sb = new StringBuilder();
				var literalType = RenderScriptingContextExpressionHelper.FieldTypes.Error;
				// The type comes from the first literal, from index 2 on, whose type is not Error.
				// If none qualifies, the CVal branch is used.
				for (var i = 2; i < sArr.Count && literalType == RenderScriptingContextExpressionHelper.FieldTypes.Error; i++)
				{
					literalType = GetLiteralType(sArr[i]);
				}

				if (EqualsString(sArr[0], "!in"))
				{
					sb.Append("!");
				}

				sb.Append("In(");

				if (literalType == RenderScriptingContextExpressionHelper.FieldTypes.String)
				{
					sb.Append(RenderScriptingContextExpressionHelper.FormatFieldAccess((string)sArr[1], literalType));
				}
				else if (literalType == RenderScriptingContextExpressionHelper.FieldTypes.Int)
				{
					sb.Append("CInt(" + RenderScriptingContextExpressionHelper.FormatFieldAccess((string)sArr[1], literalType) + ")");
				}
				else
				{
					sb.Append("CVal(" + RenderScriptingContextExpressionHelper.FormatFieldAccess((string)sArr[1], literalType) + ")");
				}

				for (var i = 2; i < sArr.Count; i++)
				{
					// The builder already holds "In(" and the field access, so a comma is always
					// added. For example, ["in","class","a","b"] gives In(access,"a","b"), with
					// "!" in front for "!in", and the field's recorded type ends as the last
					// literal's type.
					if (sb.Length > 0) sb.Append(",");

					AppendRequiredFields(sArr[1], sArr[i], collectRequiredFields);
					sb.Append(FormatLiteral(sArr[i]));
				}

				sb.Append(")");
				var r = sb.ToString();
				return r;
			}
		}

		private class QuantifierFilterParser : FilterParserBase
		{
			public static QuantifierFilterParser Instance { get; set; } = new QuantifierFilterParser();

			public override bool CanHandle(JArray sArr)
			{
				// A bare ["all"] or ["any"] fails this check and so ends as "0==1" from the
				// dispatcher.
				if (sArr.Count < 2) return false;
				return EqualsString(sArr[0], "all") || EqualsString(sArr[0], "any");
			}

			public override string Convert(JArray sArr, Dictionary<string, Type> collectRequiredFields)
			{
				var join = EqualsString(sArr[0], "all") ? "and" : "or";
				var sb = new StringBuilder();
				sb.Append("(");
				var hasParts = false;

				for (var i = 1; i < sArr.Count; i++)
				{
					// Sub-filters go through the full dispatcher, so an unknown sub-filter adds
					// (0==1) to the join. For example, ["all",A,B] gives ((a) and (b)).
					var s = GetFilterExpression(sArr[i], collectRequiredFields);
					if (s != null)
					{
						if (hasParts)
						{
							sb.Append(" " + join + " ");
						}

						sb.Append("(" + s + ")");
						hasParts = true;
					}
				}

				sb.Append(")");

				// When no sub-result was joined, "(0==1)", which never matches, takes the place of
				// the empty "()".
				if (hasParts)
				{
					return sb.ToString();
				}

				return "(0==1)";
			}
		}

		private class AttributeFilterParser : FilterParserBase
		{
			public static AttributeFilterParser Instance { get; set; } = new AttributeFilterParser();

			public override bool CanHandle(JArray sArr)
			{
				if (sArr.Count != 2) return false;
				return EqualsString(sArr[0], "has") || EqualsString(sArr[0], "!has");
			}

			public override string Convert(JArray sArr, Dictionary<string, Type> collectRequiredFields)
			{
				// Field presence is tested through IstLeer with type Error, and "has" negates that
				// test: ["has","name"] gives !(IstLeer(access)), while "!has" leaves it bare. No
				// field is added to collectRequiredFields here.
				var s = "IstLeer(" + RenderScriptingContextExpressionHelper.FormatFieldAccess((string)sArr[1], RenderScriptingContextExpressionHelper.FieldTypes.Error) + ")";

				if (EqualsString(sArr[0], "has"))
				{
					s = "!(" + s + ")";
				}

				return s;
			}

		}
	}
}
