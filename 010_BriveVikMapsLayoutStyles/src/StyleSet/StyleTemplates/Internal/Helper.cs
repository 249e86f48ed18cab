/*
 * Static helpers for style templates. They split a color into a color expression and an opacity
 * expression and join the two back, scale numeric expressions by a pair of factors, and write
 * XML-serializable values without a type attribute.
 */
using System;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;



namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal
{
	internal static class Helper
	{
		public static Color GetColor(string fontColorExpression, string fontOpacityExpression)
		{
			string colhtml;
			// If either expression is null or not a literal, the result is Color.Empty rather than
			// a partial color.
			if (fontColorExpression == null ||
				!ComponentModel.TypeConverters.StyleTemplateExpressionConverter<string>.TryExpressionToLiteral(fontColorExpression, out colhtml))
				return Color.Empty;

			double opac = 255d;
			if (fontOpacityExpression == null ||
				!ComponentModel.TypeConverters.StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(fontOpacityExpression, out opac))
				return Color.Empty;

			var thecol = ColorTranslator.FromHtml(colhtml);
			// The opacity literal becomes the alpha channel by truncation, so an opacity of 127.9
			// gives alpha 127.
			return Color.FromArgb((int)opac, thecol);
		}

		public static void SetColor(Color value, Action<string> setFontColorExpression, Action<string> setFontOpacityExpression)
		{
			// The color expression is written with alpha forced to 255 because the alpha goes into
			// the separate opacity expression; GetColor joins the two again.
			var opaqueColor = Color.FromArgb(0xFF, value);

			if (setFontColorExpression != null)
			{
				setFontColorExpression(obj: ScriptingExpressionExtensions.LiteralToExpression<string>(ColorTranslator.ToHtml(opaqueColor)));
			}

			if (setFontOpacityExpression != null)
			{
				setFontOpacityExpression(obj: ScriptingExpressionExtensions.LiteralToExpression<double>((double)value.A));
			}
		}

		public static string GetScaledExpression(string expression, float fakX, float fakY)
		{
			if (string.IsNullOrWhiteSpace(expression))
			{
				return expression;
			}

			if (fakX == 1f && fakY == 1f)
			{
				return expression;
			}

			// Both axes share one factor. With fakX 2 and fakY 1 the factor is 1.5, so the literal
			// 4 becomes 6 and a non-literal expression e becomes 1.5*(e). XmlConvert formats the
			// factor with a point as decimal separator regardless of the current culture.
			var fak = (fakX + fakY) / 2f; // average of x and y

			double d;
			if (ComponentModel.TypeConverters.StyleTemplateExpressionConverter<double>.TryExpressionToLiteral(expression, out d))
			{
				d *= fak;
				var s = ScriptingExpressionExtensions.LiteralToExpression<double>(d);
				return s;
			}

			// not a literal, so the whole expression is scaled
			return System.Xml.XmlConvert.ToString(fak) + "*(" + expression + ")";
		}

		public static void WriteWithoutType(Common.Xml.LTXmlWriterHelper wtr, string name, System.Xml.Serialization.IXmlSerializable xmlSerializable)
		{
			if (xmlSerializable == null) return;

			wtr.Write(name, xmlSerializable, _opsNoType);
		}

		public static void WriteExpression(Common.Xml.LTXmlWriterHelper wtr, string name, System.Xml.Serialization.IXmlSerializable xmlSerializable)
		{
			WriteWithoutType(wtr, name, xmlSerializable);
		}

		private static Common.Xml.LTXmlWriterHelper.WriteOptions _opsNoType= new Common.Xml.LTXmlWriterHelper.WriteOptions()
		{
			OmitTypeAttribute = true
		};
	}
}
