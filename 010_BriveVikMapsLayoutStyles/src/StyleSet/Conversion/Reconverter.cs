/*
 * Turns legacy styles measured in coordinates into metre-based style templates for areas, lines,
 * point symbols and text. ToSldStyles(IStyle, ...) reads the source style into a
 * StyleGeneratorDefaults, dividing sizes by the coordinates-per-metre factor. It then hands the
 * defaults to ToSldStyles(defaults, StyleTypes), which builds templates through their surrogates
 * and stamps name, legend entry and scale range on each. Settings that cannot be carried over are
 * recorded as warnings, exposed through HasErrors and GetErrors. That warning list grows across
 * every call on the same instance and is never cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using System.Text.RegularExpressions;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Layout.Styles.StyleSet.Scripting;
using System.Xml;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Graphics;
using LtWs = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.Surrogates;
using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.SpecialSupports;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.Styles.StyleSet.Conversion
{
   /// <summary/>
   internal class Reconverter : BriveVik.Common.ComponentModel.IErrorState
   {
      #region Fields

      /// <summary>
      /// Filled only by AddWarning, so every entry has warning severity.
      /// </summary>
      List<ErrorStateItem> _occuredErrors = new List<ErrorStateItem>();

      #endregion
      #region StaticMethods

      /// <summary>
      /// Wraps text as a string literal expression. It is used for dash style names, symbol names
      /// and HTML colours.
      /// </summary>
      static string ToStringExpression(string value)
      {
         var formattedString = RenderScriptingContextExpressionHelper.FormatLiteral(value, RenderScriptingContextExpressionHelper.FieldTypes.String);
         return formattedString;
      }

      /// <summary>
      /// XmlConvert writes culture-invariant text, so 0.5 becomes "0.5" even under a German UI
      /// culture.
      /// </summary>
      static string ToDoubleExpression(double value)
      {
         var stringValue = XmlConvert.ToString(value);
         return stringValue;
      }

      #endregion
      #region Methods - alle (im VS-CodeMap "Alle" am meisten rechts) Signaturen dieser Klasse

      /// <summary/>
      public IEnumerable<BaseStyleTemplate> ToSldStyles(StyleGeneratorDefaults defaults, StyleTypes styleTypes)
      {
         // Only the first matching branch of the chain runs, in the order areal, line, symbol,
         // text. A call therefore builds one kind of template, even if several types are asked
         // for.
         var result = new List<BaseStyleTemplate>();

         if (styleTypes.Contains(StyleTypes.Areal))
         {
            var areaStyle = new AreaStyleTemplate();
            var areaStyleSurrogate = new LtWs.AreaStyleTemplateSurrogate(areaStyle, null);
            areaStyleSurrogate.Fill = defaults.Fill;
            areaStyle.Unit = defaults.Units;
            // A border is added only when the stroke is visible, meaning alpha above 0 and width
            // above 0.
            if (defaults.Stroke.Color.A > 0 && defaults.Stroke.Width > 0)
            {
               areaStyleSurrogate.EnableBorderStyle = true;

               // Enabling the border is expected to create BorderStyle, and a missing one stops
               // the conversion with an exception.
               if (areaStyleSurrogate.BorderStyle == null)
               {
                  throw new Exception("38905683: AreaStyleTemplate.BorderStyle==null");
               }
               else
               {
                  areaStyleSurrogate.BorderStyle.StrokeColor = defaults.Stroke.Color;
                  areaStyleSurrogate.BorderStyle.StrokeWidthExpression = defaults.Stroke.Width.LiteralToExpression();
                  // The dash style goes in as its enum name wrapped as a string literal.
                  areaStyleSurrogate.BorderStyle.StrokeDashStyleExpression = ToStringExpression(defaults.Stroke.DashStyle.ToString());
               }
            }
            result.Add(areaStyle);
         }
         else if (styleTypes.Contains(StyleTypes.Line))
         {
            // Stroke and Strokes are combined, and each pen becomes its own line template. On the
            // BasicLinearStyle path Stroke is null and Strokes is sorted widest first.
            var colPens = Enumerable.Empty<Pen>();
            if (defaults.Stroke != null)
            {
               colPens = new[] { defaults.Stroke };
            }
            if (defaults.Strokes != null)
            {
               colPens = colPens.Concat(defaults.Strokes);
            }
            foreach (var ltPen in colPens)
            {
               var lineStyle = new LineStyleTemplate();
               var lineStyleSurrogate = new LtWs.LineStyleTemplateSurrogate(lineStyle, null);
               lineStyleSurrogate.StrokeColor = ltPen.Color;
               lineStyleSurrogate.StrokeWidthExpression = ToDoubleExpression(ltPen.Width);
               lineStyleSurrogate.StrokeDashStyleExpression = ToStringExpression(ltPen.DashStyle.ToString());
               lineStyle.Unit = defaults.Units;

               // Every line template gets this flag, not just the first.
               lineStyleSurrogate.InspectFurtherStylesAfterMatch = true; // hier nicht sicher wie Neu/Alt zu unterscheiden ist
               // Every template after the first is named "Mittellinie". With defaults.Name "Road"
               // and two pens, the final loop yields "Road" and "Road - Mittellinie".
               if (result.Count > 0)
               {
                  lineStyle.Name = "Mittellinie";
               }
               result.Add(lineStyle);
            }
         }

         else if (styleTypes.Contains(StyleTypes.Symbol))
         {
            var pointStyle = new PunctiformStyleTemplate();
            var pointStyleSurrogate = new LtWs.PunctiformStyleTemplateSurrogate(pointStyle, null);
            pointStyle.Unit = defaults.Units;
            // Symbols without a known name fall back to "circle".
            var wellKnownType = ToSldWellKnownType(defaults.Symbol, "circle");
            pointStyleSurrogate.ImageSourceExpression = ToStringExpression(wellKnownType.ToString());
            pointStyleSurrogate.SymbolSizeExpression = ToDoubleExpression(defaults.SymbolSize);
            // The fill colour is stored as HTML colour text in a string literal.
            pointStyleSurrogate.FillColorExpression = ToStringExpression(ColorTranslator.ToHtml(defaults.SymbolColor));
            pointStyleSurrogate.FillOpacityExpression = ToDoubleExpression(defaults.SymbolColor.A);
            // Unlike the areal branch, only alpha is checked here; the border width is copied
            // whatever its value.
            if (defaults.Stroke.Color.A > 0)
            {
               pointStyleSurrogate.EnableBorderStyle = true;

               if (pointStyleSurrogate.BorderStyle == null)
               {
                  throw new Exception("38905683: AreaStyleTemplate.BorderStyle==null");
               }
               else
               {
                  pointStyleSurrogate.BorderStyle.StrokeColor = defaults.Stroke.Color;
                  pointStyleSurrogate.BorderStyle.StrokeWidthExpression = defaults.Stroke.Width.LiteralToExpression();
               }

            }
            result.Add(pointStyle);
         }


         else if (styleTypes.Contains(StyleTypes.Text))
         {
            var textStyle = new TextStyleTemplate();
            var textStyleSurrogate = new LtWs.TextStyleTemplateSurrogate(textStyle, null);
            textStyle.Unit = defaults.Units;
            textStyleSurrogate.Font = defaults.Font;
            textStyleSurrogate.VerticalAlignmentExpression = defaults.LabelVAlign.ToString().LiteralToExpression();
            textStyleSurrogate.HorizontalAlignmentExpression = defaults.LabelHAlign.ToString().LiteralToExpression();
            // Only the first {word} macro of the label is used, and the text around it is dropped.
            // The label "{Strasse} {Nr}" becomes "{" plus the field access for Strasse plus "}".
            var propertyInBrackets = GetPropertyInBrackets(defaults.Label);
            // With no macro the content expression is left at the template's default.
            if (!string.IsNullOrEmpty(propertyInBrackets))
               textStyle.TaggedTextContentExpression = "{" + RenderScriptingContextExpressionHelper.FormatFieldAccess(propertyInBrackets, RenderScriptingContextExpressionHelper.FieldTypes.String) + "}";
            textStyleSurrogate.FontColor = defaults.FontColor;
            textStyleSurrogate.HaloColor = defaults.HaloColor;
            textStyleSurrogate.HaloWidthExpression = defaults.HaloSize.LiteralToExpression();
            // When Anschmiegen is set, line labels use the FollowLine placement.
            if (defaults.Anschmiegen)
            {

               textStyle.LinearLabelPlacementOptions.AutoPlacementLocation = LabelPlacement.AutoPlacementLocations.FollowLine;
            }
            textStyle.LinearLabelPlacementOptions.Repeat = defaults.RepeatLabel;
            if (defaults.UseTextBackgroundSymbol)
            {
               // A recursive call builds the point template from the same defaults. Its own final
               // loop therefore also stamps the name, legend entry and scale range on the
               // background symbol.
               var backgroundStyle = ToSldStyles(defaults, StyleTypes.Symbol).FirstOrDefault();
               if (backgroundStyle != null)
               {
                  if (backgroundStyle is PunctiformStyleTemplate bsPunctiform)
                  {
                     textStyle.BackgroundSymbol = bsPunctiform;
                     textStyle.BackgroundSymbolResizeOptions = defaults.TextBackgroundSymbolResizeOptions;
                  }
               }
            }
            textStyle.PointLabelAutoplacementOptions.DoConflictResolutionExpressionObject.Expression = defaults.DoPointLabelConflictResolution.LiteralToExpression();
            // The anchor is set through a surrogate over the template's own options object, so it
            // lands on textStyle.
            var phelper = new PointLabelAutoplacementOptionsTemplateSurrogate(textStyle.PointLabelAutoplacementOptions);
            phelper.AnchorPointCombined = defaults.PointLabelAnchorStyle;
            result.Add(textStyle);
         }

         // Template names get defaults.Name as a prefix, or become it when they have no name of
         // their own.
         foreach (var item in result)
         {
            item.Name = string.IsNullOrEmpty(item.Name) ? defaults.Name : defaults.Name + " - " + item.Name;
            item.LegendEntry = defaults.LegendEntry;
            TraceHelper.Assert(item.Unit == defaults.Units);
            // A value of 0 counts as unset for both bounds, and int.MaxValue also counts as unset
            // for the maximum. In those cases the template keeps its own value.
            if (defaults.ScaleDenominatorMin != 0)
            {
               item.ScaleDenominatorMin = defaults.ScaleDenominatorMin;
            }
            if (defaults.ScaleDenominatorMax != 0 && defaults.ScaleDenominatorMax != int.MaxValue)
            {
               item.ScaleDenominatorMax = defaults.ScaleDenominatorMax;
            }
         }
         return result;
      }







      /// <summary/>
      public IEnumerable<BaseStyleTemplate> ToSldStyles(IStyle style, double dblCoordinatesPerMeter, StyleGeneratorDefaults missingValueTemplate = null)
      {
         // Only styles in coordinate units are handled; any other unit throws.
         if (style.Unit != Units.Coordinates)
         {
            throw new NotImplementedException();
         }
         // Every size below is divided by this factor. With 10 coordinates per metre, a pen width
         // of 5 becomes 0.5 m.
         float fCoordinatesPerMeter = (float)dblCoordinatesPerMeter;
         // A passed missingValueTemplate is filled in place, so the caller's object is changed.
         var melraniaDefaults = missingValueTemplate ?? new StyleGeneratorDefaults();
         melraniaDefaults.Units = Units.Meter;

         melraniaDefaults.Name = style.Name;
         // A legend entry already present in the template is kept.
         if (string.IsNullOrEmpty(melraniaDefaults.LegendEntry))
         {
            melraniaDefaults.LegendEntry = style.Name;
         }
         if (style is IScaleDependentStyle)
         {
            var ScaleDependentStyle = (IScaleDependentStyle)style;
            melraniaDefaults.ScaleDenominatorMin = ScaleDependentStyle.ScaleDenominatorMin;
            melraniaDefaults.ScaleDenominatorMax = ScaleDependentStyle.ScaleDenominatorMax;
            TraceHelper.Assert(melraniaDefaults.ScaleDenominatorMin <= melraniaDefaults.ScaleDenominatorMax);
         }

         // Order matters because a style may implement several interfaces; the first match wins.
         // The concrete Basic types are tested before their general interfaces.
         if (style is IArealStyle)
         {
            melraniaDefaults.Fill = ((IArealStyle)style).Brush;
            return ToSldStyles(melraniaDefaults, StyleTypes.Areal);
         }
         else if (style is ILinearStyle)
         {
            // The pen is cloned so that dividing its width leaves the source style's pen
            // unchanged.
            melraniaDefaults.Stroke = ((ILinearStyle)style).Pen.CloneTyped();
            melraniaDefaults.Stroke.Width /= fCoordinatesPerMeter;
            var lbls = style as BasicLinearStyle;
            if (lbls != null)
            {
               // Stroke is cleared afterwards, so the line branch builds templates only from these
               // width-sorted pens.
               var strokes = BasicLinearStyle.GetAsPenArray(lbls).OrderByDescending(_p => _p.Width).ToArray();
               strokes.Foreach(pen => pen.Width /= fCoordinatesPerMeter);
               melraniaDefaults.Strokes = strokes.ToList();
               melraniaDefaults.Stroke = null;
            }

            var styles = ToSldStyles(melraniaDefaults, StyleTypes.Line);
            // When this flag is set, each width expression is rewritten with the scaling
            // extension. A non-zero literal width is first passed through MathEx.Glaetten with 2
            // and rewritten as invariant text. Any other width expression is scaled as it stands.
            if (melraniaDefaults.StrokeWidthMelraniaScaled)
               foreach (var style1 in styles)
               {
                  if (style1 is LineStyleTemplate lineStyle)
                  {
                     var surrogate = new LtWs.LineStyleTemplateSurrogate(lineStyle, null);
                     if (lineStyle.StrokeWidthExpressionObject.TryExpressionToLiteral(out double value) && value != 0)
                     {
                        var wert = MathEx.Glaetten(value, 2);
                        surrogate.StrokeWidthExpression = XmlConvert.ToString(wert).ApplyMelraniaScalingOnSizeExpression();
                     }
                     else
                     {
                        surrogate.StrokeWidthExpression = surrogate.StrokeWidthExpression.ApplyMelraniaScalingOnSizeExpression();
                     }
                     lineStyle.Unit = Units.Meter;
                  }
                  else
                  {
                     AddWarning(style, ConversionResources.ObsoleteSetting, ConversionResources.CannotMaintainMelraniaCompatibleScaling);
                  }
               }

            // The styles are returned as the same list the loop above changed.
            return styles;
         }
         else if (style is BasicPunctiformStyle)
         {
            var psWl = (BasicPunctiformStyle)style;
            var image = psWl.TransparentImage.GetAsHardcodedGraphicsOutput();
            // A missing image yields WellKnownSymbols.None. In that case only the image file name
            // can identify the symbol.
            melraniaDefaults.Symbol = image?.ToWellKnownSymbol() ?? WellKnownSymbols.None;
            if (melraniaDefaults.Symbol == WellKnownSymbols.None)
            {
               melraniaDefaults.SymbolImageFileName = psWl.TransparentImage?.FileName; // das Symbol (ohne WellKnownSymbol zuordbar) kriegt man aus dem Filenamen
            }
            melraniaDefaults.SymbolSize = psWl.Size / fCoordinatesPerMeter;
            // The brush is reduced to one representative colour for the symbol fill.
            melraniaDefaults.SymbolColor = psWl.Brush.GetRepresentativeColor();
            // Melrania symbols without a border are drawn with a black outline, but in truth have
            // none, so the border is removed here.
            if (image != null && !image.HasVisibleBorder())
            { // Melrania-Symbole die keinen Rand haben, werden mit schwarzer Umrandung dargestellt, haben aber in Wahrheit keinen Rand, somit wird hier der Rand entfernt.
               melraniaDefaults.Stroke.Color = Color.Transparent;
            }
            return ToSldStyles(melraniaDefaults, StyleTypes.Symbol);
         }
         else if (style is IPunctiformStyle)
         {
            // Only the size is taken here; every other symbol setting comes from the template or
            // the StyleGeneratorDefaults defaults.
            TraceHelper.Assert(false, "Kommt das vor ?");
            var psSrc = (IPunctiformStyle)style;
            melraniaDefaults.SymbolSize = psSrc.Size / fCoordinatesPerMeter;
            return ToSldStyles(melraniaDefaults, StyleTypes.Symbol);
         }
         else if (style is BasicTextualStyle)
         {
            var tlsL = (BasicTextualStyle)style;
            // Only the size is rescaled; the font unit is kept.
            melraniaDefaults.Font = tlsL.Font.GetWithNewSize(tlsL.Font.Size / fCoordinatesPerMeter, tlsL.Font.Unit);
            melraniaDefaults.FontColor = tlsL.Brush.GetRepresentativeColor();

            if (tlsL is BasicTextualStyle2 tlsL2)
            {
               // A shadow effect becomes a halo with the effect brush colour and the scaled effect
               // width.
               if (tlsL2.TextEffect == TextEffect.Shadow)
               {
                  melraniaDefaults.HaloColor = tlsL2.EffectBrush.GetRepresentativeColor();
                  melraniaDefaults.HaloSize = tlsL2.EffectWidth / fCoordinatesPerMeter;
               }

               // A visible box border becomes a square background symbol that adapts to the text.
               // Its size is the already scaled font size, and its border is a cloned, rescaled
               // copy of the box pen.
               if (tlsL2.BoxBorder != null)
               {
                  var pBorderColor = tlsL2.BoxBorder.Color;
                  if (pBorderColor.A > 0)
                  {
                     melraniaDefaults.UseTextBackgroundSymbol = true;
                     melraniaDefaults.Symbol = WellKnownSymbols.Square;
                     melraniaDefaults.TextBackgroundSymbolResizeOptions = BackgroundSymbolResizeOptions.AdaptToText;
                     melraniaDefaults.SymbolColor = tlsL2.BoxFill.GetRepresentativeColor();
                     melraniaDefaults.SymbolSize = melraniaDefaults.Font.Size;
                     melraniaDefaults.Stroke = tlsL2.BoxBorder.CloneTyped();
                     melraniaDefaults.Stroke.Width /= fCoordinatesPerMeter;
                  }
               }

               // A border effect is not converted; a visible one only adds a warning.
               if (tlsL2.TextEffect == TextEffect.Border)
               {
                  var pBorderColor = tlsL2.EffectBrush.GetRepresentativeColor();
                  if (pBorderColor.A != 0) //Achtung, der in MELRANIA zunächst als schwarz eingestellte Effect_Border wird von DrawText intern auf LtColor.Empty gesetzt, LtColor.Empty. wird als LtColor.Transparent interpretiert. Somit ist ein gesetzter Border immer 100% transparenz, da er aber nicht dargestellt wird, ist das kein Problem.
                  {
                     AddWarning(tlsL2, tlsL2.Name + ": " + ConversionResources.ObsoleteSetting, ConversionResources.ErrShadowMissing);
                  }
               }
            }
            return ToSldStyles(melraniaDefaults, StyleTypes.Text);
         }
         else if (style is ITextualStyle)
         {
            var tlsStyle = (ITextualStyle)style;
            TraceHelper.Assert(false, "Kommt das vor ?");
            melraniaDefaults.Font = tlsStyle.Font.GetWithNewSize(tlsStyle.Font.Size / fCoordinatesPerMeter, tlsStyle.Font.Unit);
            melraniaDefaults.FontColor = tlsStyle.Brush.GetRepresentativeColor();
            return ToSldStyles(melraniaDefaults, StyleTypes.Text);
         }
         else
         {
            // Unsupported style types yield null rather than an empty sequence.
            return null;
         }
      }
      /// <summary/>
      static string ToSldWellKnownType(WellKnownSymbols wellKnownSymbol, string defaultSymbol)
      {
         // Any symbol without a named case, including None, maps to defaultSymbol.
         switch (wellKnownSymbol)
         {
            case WellKnownSymbols.Circle:
               return "circle";
            case WellKnownSymbols.Square:
               return "square";
            case WellKnownSymbols.Triangle:
               return "triangle";
            case WellKnownSymbols.Star:
               return "star";
            default:
               return defaultSymbol;
         }
      }
      /// <summary>
      /// Captures word characters between braces. "{Name}" gives "Name", while "{Haus Nr}" is not
      /// matched because of the space.
      /// </summary>
      static Regex textMacroRegex = new Regex(@"\{(?<value>\w+)\}", RegexOptions.Compiled);

      /// <summary/>
      static string GetPropertyInBrackets(string text)
      {
         // Null text gives null, and text without a macro also gives null through FirstOrDefault.
         if (text == null)
            return null;
         var property = textMacroRegex.Matches(text).Cast<Match>().Select(_match => _match.Groups["value"].Value).FirstOrDefault();
         return property;
      }

      /// <summary/>
      void AddWarning(object source, string caption, string description)
      {
         _occuredErrors.Add(new ErrorStateItem(source, ErrorSeverity.Warning, caption, description));
      }

      /// <summary/>
      public bool HasErrors()
      {
         return _occuredErrors.Count > 0;
      }

      /// <summary/>
      public IEnumerable<ErrorStateItem> GetErrors()
      {
         // Returns the live list, so later warnings also show up in a sequence that was fetched
         // earlier.
         return _occuredErrors;
      }

      #endregion
   }
}
