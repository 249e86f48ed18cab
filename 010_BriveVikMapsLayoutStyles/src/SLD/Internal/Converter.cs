/*
 * Converts SLD rules into style templates for areas, lines, point symbols and text. The public
 * rule method walks each symbolizer of a rule, works out its unit, scale interval and filter
 * expression, and passes it to a builder for its kind. Each builder fills a template through its
 * surrogate, using scripting expression strings built from CSS parameters and OGC expressions.
 * Each expression is then evaluated against a shared static test context whose data properties
 * throw, so only expressions that do not read feature data fold into literals. Instance state is
 * limited to two conversion flags, the auto-label counter and the error list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Layout.Styles.SLD.Common;
using BriveVik.Maps.Layout.Styles.SLD.Model110.Ogc;
using BriveVik.Maps.Layout.Styles.SLD.Scripting;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Layout.Styles.StyleSet.Scripting;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates;

namespace BriveVik.Maps.Layout.Styles.SLD.Internal
{
  /// <summary>
  /// Stellt Methoden zum Konvertieren von SLD-Regeln in RuleStyles bereit
  /// </summary>
  internal class Converter : IErrorState
  {
    /// <summary>
    /// Testweises Scriptingkontext zur Auswertung von konstanten Scripting-Ausdrücken
    /// </summary>
    private static TestScriptingContext _testScriptingCtx = new TestScriptingContext();

    #region --- Private ---

    /// <summary>
    /// Evaluation context used only to fold expressions into constants. Its layer, scale, zoom and
    /// feature-property getters all throw NotImplementedException, so any expression that reads
    /// them fails to evaluate and TryConvertToConstant keeps the original text.
    /// </summary>
    private class TestScriptingContext : SLDConversionScriptingContext
    {
      public override string Layer
      {
        get { throw new NotImplementedException(); }
      }

      public override double Scale
      {
        get { throw new NotImplementedException(); }
      }

      public override float ZoomLevel
      {
        get { throw new NotImplementedException(); }
      }

      public override IReadOnlyDictionary<string, object> FeatureProperties
      {
        get { throw new NotImplementedException(); }
      }

      /// <summary>
      /// Casts the compiled delegate to a function over this context type and invokes it with this
      /// instance. A delegate with any other signature throws InvalidCastException, which the
      /// folding code also catches.
      /// </summary>
      protected override T OnExecuteExpression<T>(Delegate lambdaExpressionDelegate)
      {
        return ((Func<TestScriptingContext, T>)lambdaExpressionDelegate)(this);
      }
    }
    #endregion

    #region --- Public ---
    /// <summary>
    /// When false, a stroke whose width folds to the text of 0 gets the opacity text 0. Polygon and
    /// mark builders compare against that text and drop the border.
    /// </summary>
    public bool TreatZeroWidthAsHairline { get; set; } = true;

    /// <summary>
    /// Passed unchanged into the dash-array conversion of every stroke built by this instance.
    /// </summary>
    public bool AllowCustomDashStyles { get; set; }
    #endregion

    #region -- Expressions   ---
    /// <summary>
    /// Looks up the key in the CSS parameters. When the key is absent, the default expression is
    /// returned as given, without any formatting. When it is present, the value goes to the
    /// overload that handles an expression or text value.
    /// </summary>
    public static string ToExpression(IEnumerable<ICssParameter> cssParams, string key, string defaultExpression, RenderScriptingContextExpressionHelper.FieldTypes expectedResultType)
    {
      var value = cssParams.GetValue(key);
      if (value == null)
        return defaultExpression;

      return ToExpression(value, defaultExpression, expectedResultType);
    }

    /// <summary>
    /// Returns the same static instance that TryConvertToConstant evaluates against, so callers see
    /// the same folding behaviour.
    /// </summary>
    internal static IScriptingContext GetSldTestScriptingContext()
    {
      return _testScriptingCtx;
    }

    /// <summary>
    /// Evaluates the expression as type T and turns the result back into literal expression text.
    /// For example, an opacity expression built only from constants collapses to a single literal.
    /// Any exception, such as a read of feature data or a parse failure, returns the input
    /// unchanged. Later checks compare folded text against the text of 0, so they only match after
    /// this step.
    /// </summary>
    private static string TryConvertToConstant<T>(string expression)
    {
      var ex = new ScriptingExpression<T>
      {
        Expression = expression
      };

      try
      {
        var literal = ex.Eval(_testScriptingCtx);
        var literalExpression = literal.LiteralToExpression();
        return literalExpression;
      }
      catch
      {
        return expression;
      }
    }

    /// <summary>
    /// Priority order: the first OGC expression element, if present, wins over any text. Otherwise
    /// the first text entry is formatted as a literal of the expected type. The text "undefined",
    /// no text at all, or a null value all give the default expression. Later expression elements
    /// and text entries are ignored.
    /// </summary>
    public static string ToExpression(IUnionValueOrExpression value, string defaultExpression, RenderScriptingContextExpressionHelper.FieldTypes expectedResultType)
    {
      if (value == null)
        return defaultExpression;

      var expressionObject = value.Expression?.FirstOrDefault();
      if (expressionObject != null)
      {
        var result = OgcExpressionParser.ToExpressionString(expressionObject, expectedResultType);
        return result;
      }

      // The property pattern matches only a non-null text array with at least one entry.
      if (value.Text is { Length: > 0 })
      {
        if (value.Text[0] == "undefined")
          return defaultExpression;

        var result = RenderScriptingContextExpressionHelper.FormatLiteral(value.Text[0], expectedResultType);
        return result;
      }

      return defaultExpression;
    }

    /// <summary>
    /// The default is formatted as a string literal before the lookup, so the fallback is already
    /// valid expression text.
    /// </summary>
    private static string ToStringExpression(IEnumerable<ICssParameter> cssParams, string key, string defaultValue)
    {
      var defaultExpression = RenderScriptingContextExpressionHelper.FormatLiteral(defaultValue, RenderScriptingContextExpressionHelper.FieldTypes.String);

      var result = ToExpression(cssParams, key, defaultExpression, RenderScriptingContextExpressionHelper.FieldTypes.String);
      return result;
    }

    private static string ToStringExpression(IUnionValueOrExpression value, string defaultValue)
    {
      var defaultExpression = RenderScriptingContextExpressionHelper.FormatLiteral(defaultValue, RenderScriptingContextExpressionHelper.FieldTypes.String);

      var result = ToExpression(value, defaultExpression, RenderScriptingContextExpressionHelper.FieldTypes.String);
      return result;
    }

    /// <summary>
    /// XmlConvert renders the default with a period as the decimal separator whatever the current
    /// culture is. For example, 1.0 becomes "1" and 0.5 becomes "0.5", and that text is then
    /// formatted as a double literal.
    /// </summary>
    private static string ToDoubleExpression(IEnumerable<ICssParameter> cssParams, string key, double defaultValue)
    {
      var defaultExpression = RenderScriptingContextExpressionHelper.FormatLiteral(XmlConvert.ToString(defaultValue), RenderScriptingContextExpressionHelper.FieldTypes.Double);

      var result = ToExpression(cssParams, key, defaultExpression, RenderScriptingContextExpressionHelper.FieldTypes.Double);
      return result;
    }

    private static string ToDoubleExpression(IUnionValueOrExpression value, double defaultValue)
    {
      var defaultExpression = RenderScriptingContextExpressionHelper.FormatLiteral(XmlConvert.ToString(defaultValue), RenderScriptingContextExpressionHelper.FieldTypes.Double);

      var result = ToExpression(value, defaultExpression, RenderScriptingContextExpressionHelper.FieldTypes.Double);
      return result;
    }

    /// <summary>
    /// Builds a product with each side in parentheses, so operators inside either side cannot bind
    /// across the multiplication. For example, "0.5" and "a+b" give "(0.5)*(a+b)". If either side
    /// is null or empty, the other side is returned unchanged.
    /// </summary>
    private static string MultiplyExpressions(string expr1, string expr2)
    {
      if (string.IsNullOrEmpty(expr1))
        return expr2;
      if (string.IsNullOrEmpty(expr2))
        return expr1;
      var result = "(" + expr1 + ")*(" + expr2 + ")";
      return result;
    }
    #endregion

    #region -- Styles        ---
    /// <summary>
    ///     Gibt einen PolygonStyle zu einem SLD-PolygonSymbolizer zurück
    /// </summary>
    /// <param name="polygonSymbolizer"></param>
    /// <param name="sldUnit"></param>
    private AreaStyleTemplate ToStyleTemplate(IPolygonSymbolizer polygonSymbolizer, SLDUnits sldUnit)
    {
      // The fill defaults to a white, fully opaque colour. The opacity is passed through the SLD
      // alpha conversion and then folded.
      var result = new AreaStyleTemplate();
      result.Unit = GetStyleUnit(sldUnit);
      var surr = new AreaStyleTemplateSurrogate(result, null);

      var cssParams = polygonSymbolizer?.Fill?.CssParameters;
      surr.FillColorExpression = ToStringExpression(cssParams, "fill", "#FFFFFF");
      surr.FillOpacityExpression = ToDoubleExpression(cssParams, "fill-opacity", 1.0).AppendSldOpacityToAlpha();
      surr.FillOpacityExpression = TryConvertToConstant<double>(surr.FillOpacityExpression);
      // The border is built from the stroke with the same SLD unit, but without any shared opacity
      // factor.
      result.BorderStyle = ToStyleTemplate(polygonSymbolizer.Stroke, sldUnit);
      // The border is removed only when its opacity expression is exactly the text of 0. One
      // example is a zero-width stroke when TreatZeroWidthAsHairline is false. An opacity that
      // depends on feature data never matches.
      if (result.BorderStyle?.StrokeOpacityExpressionObject?.Expression == 0.ToString())
        result.BorderStyle = null;

      return result;
    }

    /// <summary>
    ///     Gibt einen LineStyle zu einem SLD-Stroke zurück
    /// </summary>
    /// <param name="stroke"></param>
    private LineStyleTemplate ToStyleTemplate(IStroke stroke, SLDUnits sldUnit)
    {
      // Passes null as the shared opacity, so MultiplyExpressions returns the stroke opacity
      // alone.
      return ToStyleTemplate(stroke, sldUnit, null);
    }

    /// <summary>
    ///     Gibt einen LineStyle zu einem SLD-Stroke zurück
    /// </summary>
    /// <param name="stroke"></param>
    private LineStyleTemplate ToStyleTemplate(IStroke stroke, SLDUnits sldUnit, string commonOpacitExpression)
    {
      // Step order matters here. The width is folded before the zero test, because that test is a
      // plain string comparison. The folded width is also passed into the dash-style conversion.
      var result = new LineStyleTemplate();
      var surr = new LineStyleTemplateSurrogate(result, null);
      var cssParams = stroke?.CssParameters;
      result.Unit = GetStyleUnit(sldUnit);
      surr.StrokeColorExpression = ToStringExpression(cssParams, "stroke", "#000000");
      // For marks, the shared factor is the graphic opacity. For example, a graphic opacity of
      // "0.5" and a converted stroke opacity X give "(0.5)*(X)", which is then folded if it is
      // constant.
      surr.StrokeOpacityExpression = MultiplyExpressions(commonOpacitExpression, ToDoubleExpression(cssParams, "stroke-opacity", 1.0).AppendSldOpacityToAlpha());
      surr.StrokeOpacityExpression = TryConvertToConstant<double>(surr.StrokeOpacityExpression);

      surr.StrokeWidthExpression = ToDoubleExpression(cssParams, "stroke-width", 1.0).AppendSldUnitConversion(sldUnit);
      surr.StrokeWidthExpression = TryConvertToConstant<double>(surr.StrokeWidthExpression);

      // This is a purely textual test: only a width that folded to exactly the text of 0 matches.
      // The opacity set here is not folded again, so it stays as that text.
      if (!TreatZeroWidthAsHairline)
        if (surr.StrokeWidthExpression == 0.ToString())
          surr.StrokeOpacityExpression = 0.ToString();

      // Dash array, line join and line cap default to an empty string literal, and that literal is
      // what their conversions receive when the parameter is missing.
      surr.StrokeDashStyleExpression = ToStringExpression(cssParams, "stroke-dasharray", string.Empty).AppendSldDashStyleConversion(surr.StrokeWidthExpression, AllowCustomDashStyles);
      surr.StrokeDashStyleExpression = TryConvertToConstant<string>(surr.StrokeDashStyleExpression);
      surr.StrokeLineJoinExpression = ToStringExpression(cssParams, "stroke-linejoin", string.Empty).AppendSldLineJoinConversion();
      surr.StrokeLineJoinExpression = TryConvertToConstant<string>(surr.StrokeLineJoinExpression);
      surr.StrokeLineCapExpression = ToStringExpression(cssParams, "stroke-linecap", string.Empty).AppendSldLineCapConversion();
      surr.StrokeLineCapExpression = TryConvertToConstant<string>(surr.StrokeLineCapExpression);
      return result;
    }

    /// <summary>
    ///     Gibt einen LineStyle zu einem SLD-LineSymbilizer zurück
    /// </summary>
    /// <param name="lineSymbolizer"></param>
    private LineStyleTemplate ToStyleTemplate(ILineSymbolizer lineSymbolizer, SLDUnits sldUnit)
    {
      // A null line symbolizer still produces a template, built from a null stroke with all
      // default values.
      return ToStyleTemplate(lineSymbolizer?.Stroke, sldUnit);
    }

    /// <summary>
    ///     Gibt einen SymbolStyle zu einem SLD-PointSymbolizer.Graphic zurück
    /// </summary>
    /// <param name="symbol"></param>
    private IEnumerable<PunctiformStyleTemplate> ToStyleTemplates(IGraphicSymbol symbol, SLDUnits sldUnit)
    {
      // The size expression is computed and folded once, then shared by every template this
      // iterator yields. If any external images exist, all marks are ignored and one template is
      // yielded per image with a non-null Url. Otherwise one template is yielded per mark with a
      // non-empty well-known name. The method is lazy, so each enumeration builds new template
      // objects.
      if (symbol == null)
        yield break;

      var sizeExpression = ToDoubleExpression(symbol.Size, 1.0).AppendSldUnitConversion(sldUnit);
      sizeExpression = TryConvertToConstant<double>(sizeExpression);
      if (symbol.ExternalImageSources?.Any() == true)
      {
        foreach (var imageSource in symbol.ExternalImageSources)
        {
          if (imageSource.Url != null)
          {
            var result = new PunctiformStyleTemplate();
            var surr = new PunctiformStyleTemplateSurrogate(result, null);
            result.Unit = GetStyleUnit(sldUnit);
            surr.SymbolSizeExpression = sizeExpression;
            // The image URL is used as a string literal. It is not resolved as a known symbol name
            // the way mark names are.
            surr.ImageSourceExpression = RenderScriptingContextExpressionHelper.FormatLiteral(imageSource.Url, RenderScriptingContextExpressionHelper.FieldTypes.String);
            yield return result;
          }
        }
      }
      else
      {
        // The graphic opacity is taken without the alpha conversion. It is then multiplied into
        // both the fill opacity and the border opacity of each mark.
        string commonOpacityExpression = ToDoubleExpression(symbol.Opacity, 1.0);
        foreach (var mark in symbol.Marks)
        {
          if (!string.IsNullOrEmpty(mark.WellKnownName))
          {
            var result = new PunctiformStyleTemplate();
            var surr = new PunctiformStyleTemplateSurrogate(result, null);
            result.Unit = GetStyleUnit(sldUnit);
            surr.SymbolSizeExpression = sizeExpression;
            var symbolName = RenderScriptingContextExpressionHelper.FormatLiteral(mark.WellKnownName, RenderScriptingContextExpressionHelper.FieldTypes.String);
            // The mark name literal is wrapped in a known-symbol lookup, and the result is folded
            // where possible.
            surr.ImageSourceExpression = symbolName.AppendResolveKnownSymbol();
            surr.ImageSourceExpression = TryConvertToConstant<string>(surr.ImageSourceExpression);
            // Mark fills default to black, whereas polygon fills default to white.
            surr.FillColorExpression = ToStringExpression(mark?.Fill?.CssParameters, "fill", "#000000");
            surr.FillOpacityExpression = MultiplyExpressions(commonOpacityExpression, ToDoubleExpression(mark?.Fill?.CssParameters, "fill-opacity", 1.0).AppendSldOpacityToAlpha());
            surr.FillOpacityExpression = TryConvertToConstant<double>(surr.FillOpacityExpression);
            result.BorderStyle = ToStyleTemplate(mark?.Stroke, sldUnit, commonOpacityExpression);
            // Uses the same border-removal rule as polygons: the border is dropped when its
            // opacity is exactly the text of 0.
            if (result.BorderStyle?.StrokeOpacityExpressionObject?.Expression == 0.ToString())
              result.BorderStyle = null;
            yield return result;
          }
        }
      }
    }

    /// <summary>
    ///     Gibt einen SymbolStyle zu einem SLD-PointSymbolizer zurück
    /// </summary>
    /// <param name="pointSymbolizer"></param>
    private IEnumerable<PunctiformStyleTemplate> ToStyleTemplates(IPointSymbolizer pointSymbolizer, SLDUnits sldUnit)
    {
      // Each yielded template gets its own element-selection options object, because
      // GetPointVisibilityOptions runs once per item. That object carries the spaceAround vendor
      // option.
      if (pointSymbolizer.Graphics == null)
        yield break;

      foreach (var result in ToStyleTemplates(pointSymbolizer.Graphics, sldUnit))
      {
        result.ElementSelectionOptions = GetPointVisibilityOptions(pointSymbolizer, sldUnit);
        yield return result;
      }
    }

    /// <summary>
    /// The check works only on a folded literal. For example, a font size that folds to 250
    /// switches the unit to meters on ground, while 200 or a size that depends on feature data
    /// keeps the given unit.
    /// </summary>
    private static Units FixUnit(Units unit, string fontSizeExpression)
    {
      // Sonderfall: wird die Schriftgröße im CSS-Zeichenart angeben, aber ein LineString
      // genutzt, so erhält er keine Breite. Folglich fügt der LinePainter 
      // eine Verdickung ein. Es wirkt sich deshalb drastisch auf die Darstellung aus, da bei Texten 
      // über den CSS-Zeichensatz meist immer in Punkten bzw. Pt gerechnet wird.
      // Bei einer z.B. 10 pt-Schrift können dann schlussendlich 33,33333 m verwendet werden.
      // Deshalb wird hier ein Workaround implementiert, der diesen Fehler behebt
      // bzw. erkennt, dass man wohl nicht 1:5000 Zeichnen möchte, wenn Schriftgrößenwerte
      // von mehr als 200 eingetragen wurden. 
      if (fontSizeExpression.TryExpressionToLiteral<double>(out var d) && d > 200.0)
        return Units.MetersOnGround;

      return unit;
    }

    /// <summary>
    /// Builds a text template: label, font, fill, halo, alignment, optional background graphic and
    /// the placement option objects. The unit may be changed by FixUnit before the child options
    /// are given their units.
    /// </summary>
    private TextStyleTemplate ToStyleTemplate(ITextSymbolizer textSymbolizer, SLDUnits sldUnit)
    {
      var result = new TextStyleTemplate();
      var surr = new TextStyleTemplateSurrogate(result, null);
      result.Unit = GetStyleUnit(sldUnit);

      // The label expression, with an empty string as default, is wrapped in braces to form the
      // tagged text content.
      result.TaggedTextContentExpression = "{" + ToStringExpression(textSymbolizer.Label, "") + "}";
      surr.FontNameExpression = ToStringExpression(textSymbolizer.FontCssParameters, "font-family", "Arial");
      surr.FontSizeExpression = ToDoubleExpression(textSymbolizer.FontCssParameters, "font-size", 12.0).AppendSldUnitConversion(sldUnit);
      surr.FontSizeExpression = TryConvertToConstant<double>(surr.FontSizeExpression);

      // IMPORTANT: do this AFTER surr.FontSizeExpression has been set
      result.Unit = FixUnit(result.Unit, surr.FontSizeExpression);

      // Uses the first vendor option with the given name. XmlConvert.ToBoolean accepts true,
      // false, 1 and 0, and throws FormatException for any other text, which ends the conversion.
      bool drawUnderline = textSymbolizer.VendorOptions?.Where(_v => _v.Name == "underlineText").FirstOrDefault() is { } vOptionUnderline && XmlConvert.ToBoolean(vOptionUnderline.Value);
      bool drawStrikethrough = textSymbolizer.VendorOptions?.Where(_v => _v.Name == "strikethroughText").FirstOrDefault() is { } vOptionStrikethrough && XmlConvert.ToBoolean(vOptionStrikethrough.Value);

      // These two options are only read here. They are applied after the background symbol has
      // been chosen.
      var vOptionResizeGraphic = textSymbolizer.VendorOptions?.Where(_v => _v.Name == "graphic-resize").FirstOrDefault();
      var vOptionGraphicMargin = textSymbolizer.VendorOptions?.Where(_v => _v.Name == "graphic-margin").FirstOrDefault();

      string fontStyle = ToStringExpression(textSymbolizer.FontCssParameters, "font-style", "normal");
      string fontWeight = ToStringExpression(textSymbolizer.FontCssParameters, "font-weight", "normal");

      // Font style, font weight and the underline and strikethrough flags are combined into one
      // style expression.
      surr.FontStyleExpression = fontStyle.AppendFromSldFontStyle(fontWeight, drawUnderline, drawStrikethrough);
      surr.FontStyleExpression = TryConvertToConstant<string>(surr.FontStyleExpression);

      surr.FontColorExpression = ToStringExpression(textSymbolizer.Fill?.CssParameters, "fill", "#000000");
      surr.FontOpacityExpression = ToDoubleExpression(textSymbolizer.Fill?.CssParameters, "fill-opacity", 1.0).AppendSldOpacityToAlpha();
      surr.FontOpacityExpression = TryConvertToConstant<double>(surr.FontOpacityExpression);

      // The halo defaults to white and opaque. The radius defaults to 0, so a text without a halo
      // gets a halo width of 0.
      surr.HaloColorExpression = ToStringExpression(textSymbolizer?.Halo?.Fill?.CssParameters, "fill", "#FFFFFF");
      surr.HaloOpacityExpression = ToDoubleExpression(textSymbolizer?.Halo?.Fill?.CssParameters, "fill-opacity", 1.0).AppendSldOpacityToAlpha();
      surr.HaloOpacityExpression = TryConvertToConstant<double>(surr.HaloOpacityExpression);
      surr.HaloWidthExpression = ToDoubleExpression(textSymbolizer?.Halo?.Radius, 0.0).AppendSldUnitConversion(sldUnit);
      surr.HaloWidthExpression = TryConvertToConstant<double>(surr.HaloWidthExpression);

      // The X anchor defaults to 0.5 and is turned into a horizontal alignment.
      surr.HorizontalAlignmentExpression = ToDoubleExpression(textSymbolizer?.PointPlacementOptions?.AnchorPointX, 0.5).AppendSldAnchorToAlignment();
      surr.HorizontalAlignmentExpression = TryConvertToConstant<string>(surr.HorizontalAlignmentExpression);

      // The Y anchor is inverted as 1.0 minus y before conversion. So an SLD anchor of 0 becomes 1
      // and the default 0.5 stays 0.5.
      surr.VerticalAlignmentExpression = ("1.0-(" + ToDoubleExpression(textSymbolizer?.PointPlacementOptions?.AnchorPointY, 0.5) + ")").AppendSldAnchorToAlignment();
      surr.VerticalAlignmentExpression = TryConvertToConstant<string>(surr.VerticalAlignmentExpression);
      // With line placement, the vertical alignment is replaced entirely by the perpendicular
      // offset, which defaults to 0.5, using the same anchor conversion.
      if (textSymbolizer?.LinePlacementOptions != null)
      {
        surr.VerticalAlignmentExpression = ToDoubleExpression(textSymbolizer.LinePlacementOptions.PerpendicularOffset, 0.5).AppendSldAnchorToAlignment();
        surr.VerticalAlignmentExpression = TryConvertToConstant<string>(surr.VerticalAlignmentExpression);
      }

      // True only for external images. A graphic made only of marks leaves this false.
      bool hasGraphic = textSymbolizer?.Symbol?.ExternalImageSources?.Any() == true;


      // Of all templates built from the graphic, the one with the shortest image-source expression
      // text is chosen, and a missing expression counts as length 0. OrderBy is stable, so ties
      // keep their original order. A null symbol gives an empty sequence and therefore no
      // background.
      result.BackgroundSymbol = ToStyleTemplates(textSymbolizer?.Symbol, sldUnit).OrderBy(_src => _src.ImageSourceExpressionObject?.Expression?.Length ?? 0).FirstOrDefault();

      // "stretch" maps to adapting to the text and "none" keeps the specified size. Any other
      // value, including a missing option, maps to proportional adaptation.
      var resizeMethod = vOptionResizeGraphic?.Value ?? "proportional";
      switch (resizeMethod)
      {
        case "stretch":
          result.BackgroundSymbolResizeOptions = BackgroundSymbolResizeOptions.AdaptToText;
          break;
        case "none":
          result.BackgroundSymbolResizeOptions = BackgroundSymbolResizeOptions.SpecifiedSize;
          break;
        default:
          result.BackgroundSymbolResizeOptions = BackgroundSymbolResizeOptions.AdaptToTextProportional;
          break;
      }

      // When there is no external image and no graphic-resize option, the result is forced to
      // adapt to the text. This covers graphics made only of marks and texts with no graphic.
      if (!hasGraphic && vOptionResizeGraphic is null)
        result.BackgroundSymbolResizeOptions = BackgroundSymbolResizeOptions.AdaptToText;

      // The margin is set only when the value parses with the invariant culture. For example, "4"
      // gives 4, while a value such as "4 4" fails and leaves the margin untouched.
      if (float.TryParse(vOptionGraphicMargin?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float d))
        result.BackgroundSymbolMargin = d;


      // Each placement builder reads the raw symbolizer on its own, so none of them depends on
      // another's output.
      result.LinearLabelPlacementOptions = GetLinearAutoplacementOptions(textSymbolizer, sldUnit);
      result.PointLabelAutoplacementOptions = GetPointLabelAutoplacementOptions(textSymbolizer, sldUnit);
      result.ArealLabelPlacementOptions = GetArealAutoplacementOptions(textSymbolizer, sldUnit);
      result.ElementSelectionOptions = GetPointVisibilityOptions(textSymbolizer, sldUnit);

      // Called last, after the unit is final and every child options object has been assigned.
      result.ApplyUnitsForChildObjects();

      return result;
    }

    /// <summary>
    /// Converts an SLD-Symbolizer to an UnitySymbolizer
    /// </summary>
    /// <param name="symbolizer"></param>
    /// <param name="sldUnit"></param>
    /// <param name="type"></param>
    private IEnumerable<BaseStyleTemplate> ToStyleTemplates(ISymbolizer symbolizer, SLDUnits sldUnit, StyleTypes type)
    {
      // The symbolizer interfaces are tested independently rather than as alternatives. An object
      // matching several of them yields several templates, each only if the requested style types
      // include that kind.
      if ((symbolizer is IPolygonSymbolizer sym) && type.Contains(StyleTypes.Areal))
      {
        yield return ToStyleTemplate(sym, sldUnit);
      }

      if ((symbolizer is ILineSymbolizer symbolizer1) && type.Contains(StyleTypes.Line))
      {
        yield return ToStyleTemplate(symbolizer1, sldUnit);
      }

      if ((symbolizer is IPointSymbolizer symbolizer2) && type.Contains(StyleTypes.Symbol))
      {
        foreach (var template in ToStyleTemplates(symbolizer2, sldUnit))
        {
          yield return template;
        }
      }

      if ((symbolizer is ITextSymbolizer symbolizer3) && type.Contains(StyleTypes.Text))
      {
        yield return ToStyleTemplate(symbolizer3, sldUnit);
      }
    }

    /// <summary>
    /// Converts an SLD Rule to an UnityStyle
    /// </summary>
    /// <param name="rule"></param>
    /// <param name="type"></param>
    public IEnumerable<IStyleTemplate> ToStyleTemplate(IRule rule, string caption, string layerName, StyleTypes type)
    {
      // Public entry point. It produces templates for every symbolizer of the rule, labels them,
      // and then links same-type templates through HandleMultiStyleRules.
      var result = new List<IStyleTemplate>();
      foreach (var symbolizer in rule.Symbolizers)
      {
        var sldUnit = UomToSLDUnits(symbolizer.Uom);

        // An unspecified minimum becomes 0 and an unspecified maximum becomes int.MaxValue.
        // Specified denominators are truncated by the int cast, so 2500.9 becomes 2500.
        int minScale = 0, maxScale = int.MaxValue;
        if (rule.MinScaleDenominatorSpecified)
          minScale = (int)rule.MinScaleDenominator;
        if (rule.MaxScaleDenominatorSpecified)
          maxScale = (int)rule.MaxScaleDenominator;

        // Comparison operators take precedence over logic operators. With no filter, or a filter
        // with neither, the expression stays null.
        string expression = null;
        if (rule.Filter is { } filter)
        {
          if (filter.ComparisonOps != null)
          {
            expression = OgcExpressionParser.ToExpressionString(filter.ComparisonOps);
          }
          else if (filter.LogicOps != null)
          {
            expression = OgcExpressionParser.ToExpressionString(filter.LogicOps);
          }
        }

        foreach (var styleTemplate in ToStyleTemplates(symbolizer, sldUnit, type))
        {
          styleTemplate.LayerName = layerName;
          styleTemplate.Name = caption;
          styleTemplate.FilterExpressionObject.Expression = expression;
          styleTemplate.SetScaleInterval(minScale, maxScale);

          TraceHelper.Assert(styleTemplate.ScaleDenominatorMin <= styleTemplate.ScaleDenominatorMax);

          // A symbolizer title is appended to the caption, for example "Roads - Casing".
          if (!string.IsNullOrEmpty(symbolizer?.Title))
            styleTemplate.Name = caption + " - " + symbolizer.Title;

          // The counter is shared across all calls on this instance, so unnamed templates are
          // numbered 1, 2, 3 and so on in creation order.
          if (string.IsNullOrEmpty(styleTemplate.Name))
            styleTemplate.Name = $"Darstellungsregel {NextAutoRuleLabel++}";

          // The legend entry uses the caption even when the name has a title suffix. A null
          // caption falls back to the name.
          styleTemplate.LegendEntry = caption ?? styleTemplate.Name;
          result.Add(styleTemplate);
        }
      }

      // Runs once per rule after all symbolizers, so linking only spans templates of the same
      // rule.
      HandleMultiStyleRules(result);
      return result;
    }

    /// <summary>
    /// Groups templates by exact runtime type, so a subclass does not join its base type's group.
    /// In each group of two or more, every template except the last is set to Continue, and the
    /// last keeps its existing behaviour. For example, with three line templates the first two
    /// continue and the third is left unchanged.
    /// </summary>
    private static void HandleMultiStyleRules(List<IStyleTemplate> styles)
    {
      var styleTypes = new[]
      {
        typeof(AreaStyleTemplate),
        typeof(LineStyleTemplate),
        typeof(PunctiformStyleTemplate),
        typeof(TextStyleTemplate)
      };

      foreach (var styleType in styleTypes)
      {
        var stypeStyles = styles.Where(_s => _s.GetType() == styleType).ToList();
        if (stypeStyles.Count > 1)
        {
          for (int i = 0; i < stypeStyles.Count; i++)
          {
            var style = (BaseStyleTemplate)stypeStyles[i];
            if (i < stypeStyles.Count - 1)
              style.MultiMatchBehaviour = MultiMatchBehaviour.Continue;
          }
        }
      }
    }
    #endregion

    #region -- Static        ---
    /// <summary>
    /// Only the exact, case-sensitive caption "Invisible Polygon" is replaced with the localized
    /// resource text. Any other value, including null, is returned unchanged.
    /// </summary>
    public static string GetLocalizedCaption(string caption)
    {
      if (caption == "Invisible Polygon")
        return SLD_Internal_Resources.InvisiblePolygon;

      return caption;
    }

    /// <summary>
    /// Only the SE metre unit identifier, compared case-insensitively, maps to meters on the
    /// surface. Any other value, including null, maps to pixels.
    /// </summary>
    internal static SLDUnits UomToSLDUnits(string uom)
    {
      if (string.Equals(uom, "http://www.opengeospatial.org/se/units/metre", StringComparison.InvariantCultureIgnoreCase))
        return SLDUnits.MeterOnSurface;

      return SLDUnits.Pixel;
    }

    /// <summary>
    /// Pixel maps to null, meaning no unit of measure. So Pixel to null and back gives Pixel again.
    /// </summary>
    internal static string SLDUnitsToUom(SLDUnits unit)
    {
      if (unit == SLDUnits.MeterOnSurface)
        return "http://www.opengeospatial.org/se/units/metre";

      return null;
    }

    /// <summary>
    /// A two-way mapping: meters on the surface become meters on the ground, and every other SLD
    /// unit becomes screen pixels.
    /// </summary>
    internal static Units GetStyleUnit(SLDUnits sldUnit)
    {
      if (sldUnit == SLDUnits.MeterOnSurface)
        return Units.MetersOnGround;

      return Units.ScreenPixels;
    }

    internal static SLDUnits GetSldStyleUnit(Units sldUnit)
    {
      if (sldUnit == Units.MetersOnGround)
        return SLDUnits.MeterOnSurface;

      return SLDUnits.Pixel;
    }
    #endregion

    #region -- Options       ---

    /// <summary>
    /// Starts with every offset, anchor and gap set to 0. Point placement overrides displacement
    /// and anchors; its anchors default to 0.5 and are not unit-converted or folded. Line placement
    /// converts and folds its offset and gaps, and forces angle-to-line placement whatever
    /// followLine says.
    /// </summary>
    private static LinearLabelPlacementOptionsTemplate GetLinearAutoplacementOptions(ITextSymbolizer textSymbolizer, SLDUnits sldUnit)
    {
      var result = new LinearLabelPlacementOptionsTemplate();
      var surr = new LinearLabelPlacementOptionsTemplateSurrogate(result);

      bool angleToLine = textSymbolizer.VendorOptions?.Where(_v => _v.Name == "followLine").FirstOrDefault() is { } vOption1 && XmlConvert.ToBoolean(vOption1.Value);

      var vOption2 = textSymbolizer.VendorOptions?.Where(_v => _v.Name == "repeat").FirstOrDefault();
      double repeat = vOption2 != null ? XmlConvert.ToDouble(vOption2.Value).ApplySldUnitConversion(sldUnit) : 0.0;
      result.Repeat = (float)repeat;

      var vOption3 = textSymbolizer.VendorOptions?.Where(_v => _v.Name == "minFeatureSize").FirstOrDefault();
      double minFeatureSize = vOption3 != null ? XmlConvert.ToDouble(vOption3.Value).ApplySldUnitConversion(sldUnit) : 0.0;
      result.MinimumFeatureLength = (float)minFeatureSize;

      surr.DisplacementXExpression = XmlConvert.ToString(0.0);
      surr.DisplacementYExpression = XmlConvert.ToString(0.0);
      surr.AnchorPointXExpression = XmlConvert.ToString(0.0);
      surr.AnchorPointYExpression = XmlConvert.ToString(0.0);

      surr.PerpendicularOffsetExpression = XmlConvert.ToString(0.0);
      surr.InitialGapExpression = XmlConvert.ToString(0.0);
      surr.GapExpression = XmlConvert.ToString(0.0);

      if (textSymbolizer.PointPlacementOptions != null)
      {
        surr.DisplacementXExpression = ToDoubleExpression(textSymbolizer.PointPlacementOptions.DisplacementX, 0.0);
        surr.DisplacementYExpression = ToDoubleExpression(textSymbolizer.PointPlacementOptions.DisplacementY, 0.0);
        surr.AnchorPointXExpression = ToDoubleExpression(textSymbolizer.PointPlacementOptions.AnchorPointX, 0.5);
        surr.AnchorPointYExpression = ToDoubleExpression(textSymbolizer.PointPlacementOptions.AnchorPointY, 0.5);
      }

      if (textSymbolizer.LinePlacementOptions != null)
      {
        surr.PerpendicularOffsetExpression = ToDoubleExpression(textSymbolizer.LinePlacementOptions.PerpendicularOffset, 0.0).AppendSldUnitConversion(sldUnit);
        surr.PerpendicularOffsetExpression = TryConvertToConstant<double>(surr.PerpendicularOffsetExpression);

        surr.GapExpression = ToDoubleExpression(textSymbolizer.LinePlacementOptions.Gap, 0.0).AppendSldUnitConversion(sldUnit);
        surr.GapExpression = TryConvertToConstant<double>(surr.GapExpression);

        surr.InitialGapExpression = ToDoubleExpression(textSymbolizer.LinePlacementOptions.InitialGap, 0.0).AppendSldUnitConversion(sldUnit);
        surr.InitialGapExpression = TryConvertToConstant<double>(surr.InitialGapExpression);

        angleToLine = true;
      }

      result.AutoPlacementLocation = angleToLine ? LabelPlacement.AutoPlacementLocations.AngleToLine : LabelPlacement.AutoPlacementLocations.None;

      return result;
    }

    /// <summary>
    /// Rotation is horizontal by default. Either autoRotate set to true, or a polygonAlign option
    /// with any value other than "manual" (case-insensitive), switches it to the polygon main axis.
    /// "manual" does not undo autoRotate.
    /// </summary>
    private static ArealLabelPlacementOptionsTemplate GetArealAutoplacementOptions(ITextSymbolizer textSymbolizer, SLDUnits sldUnit)
    {
      var result = new ArealLabelPlacementOptionsTemplate();

      bool showPartial = textSymbolizer.VendorOptions?.Where(_v => _v.Name == "labelAllGroup").FirstOrDefault() is { } vOption1 && XmlConvert.ToBoolean(vOption1.Value);
      var vOption2 = textSymbolizer.VendorOptions?.Where(_v => _v.Name == "polygonAlign").FirstOrDefault();
      var vOption3 = textSymbolizer.VendorOptions?.Where(_v => _v.Name == "autoRotate").FirstOrDefault();

      result.LabelPartialPolygons = showPartial;

      result.ArealLabelRotationMode = LabelPlacement.ArealLabelRotationModes.Horizontal;
      if (vOption3 is { } && XmlConvert.ToBoolean(vOption3.Value))
        result.ArealLabelRotationMode = LabelPlacement.ArealLabelRotationModes.PolygonMainAxis;

      if (vOption2 != null && !string.Equals(vOption2.Value, "manual", StringComparison.InvariantCultureIgnoreCase))
      {
        result.ArealLabelRotationMode = LabelPlacement.ArealLabelRotationModes.PolygonMainAxis;
      }

      return result;
    }

    private static PointLabelAutoplacementOptionsTemplate GetPointLabelAutoplacementOptions(ITextSymbolizer textSymbolizer, SLDUnits sldUnit)
    {
      var result = new PointLabelAutoplacementOptionsTemplate();
      var surr = new PointLabelAutoplacementOptionsTemplateSurrogate(result);

      // The boolean argument selects the Y axis for the anchor conversion. Both anchors default to
      // 0.5 and are folded where possible.
      surr.AnchorPointXExpression = ToDoubleExpression(textSymbolizer?.PointPlacementOptions?.AnchorPointX, 0.5).AppendSldAnchor(false);
      surr.AnchorPointXExpression = TryConvertToConstant<string>(surr.AnchorPointXExpression);
      surr.AnchorPointYExpression = ToDoubleExpression(textSymbolizer?.PointPlacementOptions?.AnchorPointY, 0.5).AppendSldAnchor(true);
      surr.AnchorPointYExpression = TryConvertToConstant<string>(surr.AnchorPointYExpression);
      // Centering and conflict resolution are always enabled as literal true expressions.
      surr.AllowCenterExpression = true.LiteralToExpression();
      surr.DoConflictResolutionExpression = true.LiteralToExpression();

      return result;
    }

    /// <summary>
    /// A missing or unparsable spaceAround value gives 0 without unit conversion. A parsed value is
    /// converted from the SLD unit; for example, in pixels the number passes through the conversion
    /// unchanged in kind. The options object carries the same unit as its template.
    /// </summary>
    private static ElementSelectionOptionsTemplate GetPointVisibilityOptions(ISymbolizer pointSymbolizer, SLDUnits sldUnit)
    {
      var result = new ElementSelectionOptionsTemplate();
      var surr = new ElementSelectionOptionsTemplateSurrogate(result);

      var vOption2 = pointSymbolizer.VendorOptions?.Where(_v => _v.Name == "spaceAround").FirstOrDefault();
      if (!float.TryParse(vOption2?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float minDistance))
        minDistance = 0f;
      else
        minDistance = (float)((double)minDistance).ApplySldUnitConversion(sldUnit);

      surr.MinDistanceExpression = minDistance.LiteralToExpression();

      result.Unit = GetStyleUnit(sldUnit);

      return result;
    }

    #endregion

    #region -- Errors        ---

    /// <summary>
    /// Records a warning item. HasErrors becomes true as soon as any item has been added, whatever
    /// its severity.
    /// </summary>
    private void AddWarning(object source, string caption, string description)
    {
      _occuredErrors.Add(new ErrorStateItem(source, ErrorSeverity.Warning, caption, description));
    }

    public bool HasErrors()
    {
      return _occuredErrors.Count > 0;
    }

    /// <summary>
    /// Returns the live list field itself, so later additions show up through a reference obtained
    /// earlier.
    /// </summary>
    public IEnumerable<ErrorStateItem> GetErrors()
    {
      return _occuredErrors;
    }
    #endregion

    private List<ErrorStateItem> _occuredErrors = new();
    /// <summary>
    /// A public, mutable counter that starts at 1 and is used only for automatic template names.
    /// </summary>
    public int NextAutoRuleLabel = 1;
  }
}
