/*
 * Provides the functions that scripted SLD styles call when they are evaluated. Each one turns an
 * SLD value into a drawing value or back again: line joins and caps, dash patterns, pixel and
 * point sizes, symbol names, font styles, opacity and label anchors. Most results are enum names
 * returned as strings, and functions such as ApplyUnderline parse those strings back with
 * Enum.Parse, so calls can be chained. The expressions that call these functions are built by the
 * Append helpers in SLDConversionScriptingContextExtensions.
 */
using System;
using System.Linq;
using System.Xml;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles.SLD.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.Scripting;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.Styles.SLD.Scripting
{
	/// <summary>
	/// The class is abstract and inherits its scripting base from BaseRenderScriptingContext. The
	/// Syntax, Category and LTPropertyRes attributes attach a call template and resource keys to
	/// each function that carries them.
	/// </summary>
	[DefaultResourceClass(typeof(SldScriptingResources))]
	public abstract class SLDConversionScriptingContext : BaseRenderScriptingContext
	{
		[Syntax("FromSldLineJoin(«sldLineJoin»)")]
		[SyntaxEn("FromSldLineJoin(«sldLineJoin»)")]
		[SyntaxParam("FromSldLineJoin({0})")]
		[SyntaxParamEn("FromSldLineJoin({0})")]
		[CategoryRes("Cat_SLDStyles")]
		[LTPropertyRes("F_FromSldLineJoin", "F_FromSldLineJoin_Description")]
		public string FromSldLineJoin(string sldLineJoin)
		{
			// Matching is exact and case-sensitive. An empty string gives Round. Any other unknown
			// value, including null, reaches the default branch, where it is asserted through
			// TraceHelper and Round is returned.
			switch (sldLineJoin)
			{
				case "bevel":
					return LineJoin.Bevel.ToString();
				case "miter":
					return LineJoin.Miter.ToString();
				case "miter-clip":
					return LineJoin.MiterClipped.ToString();
				case "round":
					return LineJoin.Round.ToString();
				case "":
					return LineJoin.Round.ToString();

				default:
					TraceHelper.Assert(false, "Nicht unterstützter SLD Line-Join '" + sldLineJoin + "'", false);
					return LineJoin.Round.ToString();
			}
		}

		[Syntax("FromSldLineCap(«sldLineCap»)")]
		[SyntaxEn("FromSldLineCap(«sldLineCap»)")]
		[SyntaxParam("FromSldLineCap({0})")]
		[SyntaxParamEn("FromSldLineCap({0})")]
		[CategoryRes("Cat_SLDStyles")]
		[LTPropertyRes("F_FromSldLineCap", "F_FromSldLineCap_Description")]
		public string FromSldLineCap(string sldLineCap)
		{
			// An empty string gives Round. Unknown values and null go through the same
			// assert-and-fallback path as in FromSldLineJoin.
			switch (sldLineCap)
			{
				case "round":
					return LineCap.Round.ToString();
				case "butt":
					return LineCap.Flat.ToString();
				case "square":
					return LineCap.Square.ToString();
				case "":
					return LineCap.Round.ToString();

				default:
					TraceHelper.Assert(false, "Nicht unterstützter SLD Line-Cap '" + sldLineCap + "'", false);
					return LineJoin.Round.ToString();
			}
		}

		/// <summary>
		/// This classifies an SLD dash array by length and element size relative to the line width.
		/// It can only pick a predefined DashStyle, or Custom when allowCustom permits it.
		/// </summary>
		public DashStyle IntenralFromSldDashStyle(string sldDashStyle, double lineWidth, bool allowCustom)
		{
			if (SLDConversionScriptingContextExtensions.IsEmptyExpression(sldDashStyle))
				return DashStyle.Solid;

			// The values are split on spaces and parsed with XmlConvert, so a non-numeric entry
			// throws. They are then sorted ascending, which means only the set of lengths matters,
			// not the order of dashes and gaps.
			float[] sortedDashLengths =
				(
					(from _s in sldDashStyle.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
						select XmlConvert.ToSingle(_s) into _x
						orderby _x
						select _x).ToArray());

			if (sortedDashLengths.Length <= 1)
				return DashStyle.Solid;

			// 20% Toleranz für Strichgröße
			Predicate<float> _isShort = _f => _f > lineWidth * 0.8 && _f < lineWidth * 1.2f;
			// Short means strictly between 0.8 and 1.2 times the width. Space means at least 1.2
			// and below 3 times the width. For width 2, short is the range 1.6 to 2.4 and space is
			// 2.4 up to 6.
			Predicate<float> _isSpace = _f => _f >= lineWidth * 1.2 && _f < lineWidth * 3;

			// With width 2: "2 2" gives Dot, "5 2" sorts to 2,5 and gives DashDot, and "4 4" gives
			// Dash. "4 8" matches none of these, so it gives Custom, or Dash when allowCustom is
			// false.
			if (sortedDashLengths.Length == 2)
			{
				if (_isShort(sortedDashLengths[0]) && _isShort(sortedDashLengths[1]))
					return DashStyle.Dot;
				if (_isShort(sortedDashLengths[0]) && _isSpace(sortedDashLengths[1]))
					return DashStyle.DashDot;
				if (_isSpace(sortedDashLengths[0]) && _isSpace(sortedDashLengths[1]))
					return DashStyle.Dash;

				if (!allowCustom)
					return DashStyle.Dash;
				return DashStyle.Custom;
			}
			// This needs one short entry and two spaces after sorting. With width 2, "2 4 4" gives
			// DashDotDot. Any other three-entry pattern gives Custom, or DashDotDot when
			// allowCustom is false.
			if (sortedDashLengths.Length == 3)
			{
				if (_isShort(sortedDashLengths[0]) && _isSpace(sortedDashLengths[1]) && _isSpace(sortedDashLengths[2]))
					return DashStyle.DashDotDot;

				if (!allowCustom)
					return DashStyle.DashDotDot;
				return DashStyle.Custom;
			}

			// Patterns with four or more entries are not classified. They give Custom, or Solid
			// when allowCustom is false.
			if (!allowCustom)
				return DashStyle.Solid;
			return DashStyle.Custom;
		}

		[Syntax("FromSldLineJoin(«sldLineJoin»)")]
		[SyntaxEn("FromSldLineJoin(«sldLineJoin»)")]
		[SyntaxParam("FromSldLineJoin({0})")]
		[SyntaxParamEn("FromSldLineJoin({0})")]
		[CategoryRes("Cat_SLDStyles")]
		[LTPropertyRes("F_FromSldLineJoin", "F_FromSldLineJoin_Description")]
		public string FromSldDashStyle(string sldDashStyle, double lineWidth, bool allowCustom)
		{
			string result = ScriptingEnumExpression<DashStyle>.ToString(IntenralFromSldDashStyle(sldDashStyle, lineWidth, allowCustom));
			return result;
		}

		/// <summary>
		/// The result is the value times 0.75, rounded to two decimals. For example, 10 becomes 7.5
		/// and 7 becomes 5.25.
		/// </summary>
		public static double StaticSldPixelToPoint(double value)
		{
			return Math.Round((value) * 72.0 / 96.0, 2);
		}
		[Syntax("SldPixelToPoint(«value»)")]
		[SyntaxEn("SldPixelToPoint(«value»)")]
		[SyntaxParam("SldPixelToPoint({0})")]
		[SyntaxParamEn("SldPixelToPoint({0})")]
		[CategoryRes("Cat_SLDStyles")]
		[LTPropertyRes("F_SldPixelToPoint", "F_SldPixelToPoint_Description")]
		public double SldPixelToPoint(double value)
		{
			return StaticSldPixelToPoint(value);
		}
		/// <summary>
		/// This multiplies by 96/72 without rounding. For example, 7.5 becomes 10.
		/// </summary>
		public double PointToSldPixel(double value)
		{
			return (value) * 96.0 / 72.0;
		}

		[Syntax("ResolveKnownSymbol(«wellKnownSymbol»)")]
		[SyntaxEn("ResolveKnownSymbol(«wellKnownSymbol»)")]
		[SyntaxParam("ResolveKnownSymbol({0})")]
		[SyntaxParamEn("ResolveKnownSymbol({0})")]
		[CategoryRes("Cat_SLDStyles")]
		[LTPropertyRes("F_ResolveKnownSymbol", "F_ResolveKnownSymbol_Description")]
		public string ResolveKnownSymbol(string wellKnownSymbol)
		{
			// Matching is exact. Any other name, including null, is returned unchanged rather than
			// rejected.
			switch (wellKnownSymbol)
			{
				case "circle":
					return WellKnownSymbols.Circle.ToString();
				case "square":
					return WellKnownSymbols.Square.ToString();
				case "triangle":
					return WellKnownSymbols.Triangle.ToString();
				case "star":
					return WellKnownSymbols.Star.ToString();
				case "cross":
					return WellKnownSymbols.Star.ToString();
				case "x":
					return WellKnownSymbols.Star.ToString();

				default:
					return wellKnownSymbol;
			}
		}

		[Syntax("FromSldFontStyle(«fontStyleExpression»,«fontWeightExpression»)")]
		[SyntaxEn("FromSldFontStyle(«fontStyleExpression»,«fontWeightExpression»)")]
		[SyntaxParam("FromSldFontStyle({0},\"bold\")")]
		[SyntaxParamEn("FromSldFontStyle({0},\"bold\")")]
		[CategoryRes("Cat_SLDStyles")]
		[LTPropertyRes("F_FromSldFontStyle", "F_FromSldFontStyle_Description")]
		public string FromSldFontStyle(string sldFontStyle, string sldFontWeight)
		{
			// Only the exact strings "italic" and "bold" set flags. Any other value, such as
			// "oblique", "normal" or a different case, leaves the style Regular.
			FontStyle fontStyle = FontStyle.Regular;
			if (sldFontStyle == "italic")
				fontStyle |= FontStyle.Italic;
			if (sldFontWeight == "bold")
				fontStyle |= FontStyle.Bold;
			return fontStyle.ToString();
		}

		[Syntax("ApplyUnderline(«fontStyleExpression»)")]
		[SyntaxEn("ApplyUnderline(«fontStyleExpression»)")]
		[SyntaxParam("ApplyUnderline({0})")]
		[SyntaxParamEn("ApplyUnderline({0})")]
		[CategoryRes("Cat_FontSettings")]
		[LTPropertyRes("F_ApplyUnderline", "F_ApplyUnderline_Description")]
		public string ApplyUnderline(string fontStyle)
		{
			// The input must be an enum name string, such as one produced by FromSldFontStyle.
			// Enum.Parse throws on anything it cannot parse.
			FontStyle fontStyle2 = (FontStyle)Enum.Parse(typeof(FontStyle), fontStyle);
			fontStyle2 |= FontStyle.Underline;
			return fontStyle2.ToString();
		}

		[Syntax("ApplyStrikeout(«fontStyleExpression»)")]
		[SyntaxEn("ApplyStrikeout(«fontStyleExpression»)")]
		[SyntaxParam("ApplyStrikeout({0})")]
		[SyntaxParamEn("ApplyStrikeout({0})")]
		[CategoryRes("Cat_FontSettings")]
		[LTPropertyRes("F_ApplyStrikeout", "F_ApplyStrikeout_Description")]
		public string ApplyStrikeout(string fontStyle)
		{
			FontStyle fontStyle2 = (FontStyle)Enum.Parse(typeof(FontStyle), fontStyle);
			fontStyle2 |= FontStyle.Strikeout;
			return fontStyle2.ToString();
		}

		/// <summary>
		/// This takes an enum name string, as ApplyUnderline does, and reports only the Italic
		/// flag. ToSldFontWeight does the same for Bold.
		/// </summary>
		public string ToSldFontStyle(string combinedFontStyle)
		{
			FontStyle fontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), combinedFontStyle);
			if ((fontStyle & FontStyle.Italic) != FontStyle.Italic)
				return "normal";
			return "italic";
		}

		public string ToSldFontWeight(string combinedFontStyle)
		{
			FontStyle fontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), combinedFontStyle);
			if ((fontStyle & FontStyle.Bold) != FontStyle.Bold)
				return "normal";
			return "bold";
		}

		[Syntax("SldOpacityToAlpha(«sld_opacity»)")]
		[SyntaxEn("SldOpacityToAlpha(«sld_opacity»)")]
		[SyntaxParam("SldOpacityToAlpha({0})")]
		[SyntaxParamEn("SldOpacityToAlpha({0})")]
		[CategoryRes("Cat_SLDStyles")]
		[LTPropertyRes("F_SldOpacityToAlpha", "F_SldOpacityToAlpha_Description")]
		public double SldOpacityToAlpha(double value)
		{
			// This maps SLD opacity 0 to 1 onto alpha 0 to 255 with no rounding or clamping. For
			// example, 0.5 becomes 127.5. AlphaToSldOpacity divides back.
			return (value * 255.0);
		}
		public double AlphaToSldOpacity(double value)
		{
			return (value / 255.0);
		}

		[Syntax("SldAnchorToAlignment(«anchorValue»)")]
		[SyntaxEn("SldAnchorToAlignment(«anchorValue»)")]
		[SyntaxParam("SldAnchorToAlignment({0})")]
		[SyntaxParamEn("SldAnchorToAlignment({0})")]
		[CategoryRes("Cat_SLDStyles")]
		[LTPropertyRes("F_SldAnchorToAlignment", "F_SldAnchorToAlignment_Description")]
		public string SldAnchorToAlignment(double anchorValue)
		{
			// Below 0.25 gives Near, above 0.75 gives Far, and everything from 0.25 to 0.75
			// inclusive gives Center. For example, 0.1 gives Near.
			if (anchorValue < 1.0 / 4)
				return StringAlignment.Near.ToString();
			if (anchorValue > 3.0 / 4)
				return StringAlignment.Far.ToString();
			return StringAlignment.Center.ToString();
		}

		[Syntax("SldAnchorToAnchorStyle(«anchorValue»,«vertical»)")]
		[SyntaxEn("SldAnchorToAnchorStyle(«anchorValue»,«vertical»)")]
		[SyntaxParam("SldAnchorToAnchorStyle({0},false)")]
		[SyntaxParamEn("SldAnchorToAnchorStyle({0},false)")]
		[CategoryRes("Cat_SLDStyles")]
		[LTPropertyRes("F_SldAnchorToAnchorStyle", "F_SldAnchorToAnchorStyle_Description")]
		public string SldAnchorToAnchorStyle(double anchorValue, bool vertical)
		{
			// The same 0.25 and 0.75 thresholds apply. Low values give Right, or Top when
			// vertical; high values give Left, or Bottom when vertical; middle values give None.
			// For example, 0.0 horizontal gives Right.
			if (anchorValue < 1.0 / 4)
			{
				if (!vertical)
					return AnchorStyles.Right.ToString();
				return AnchorStyles.Top.ToString();
			}
			if (anchorValue > 3.0 / 4)
			{
				if (!vertical)
					return AnchorStyles.Left.ToString();
				return AnchorStyles.Bottom.ToString();
			}
			return AnchorStyles.None.ToString();
		}
	}
}
