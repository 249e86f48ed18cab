/*
 * A resolved text style. Eval turns a TextStyleTemplate's scripted expressions into fixed colors,
 * font settings, alignment and label text for one scripting context. The constructor builds the
 * background symbol and the label-placement options from the same template. Brush, Font and
 * TextEffectBrush are created lazily and memoized per instance, with brush and font shared through
 * the template's caches when those report constant. BackgroundSymbol resizes the symbol around the
 * measured text, and DrawString copies the settings onto a reused BasicTextualStyle2 that does the
 * drawing.
 */
using System;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Placement;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances.Internal;
using Color = BriveVik.Drawing.Color;
using Font = BriveVik.Drawing.Font;
using static System.Math;
using FontStyle = BriveVik.Drawing.FontStyle;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Helper = BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances.Internal.Helper;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances
{
  internal class TextStyle : BaseStyle, ITextualStyle, ITextualStyle2, ITextContentProvider,
    ILinearPlacementOptionsProvider, IPointLabelPlacementOptionsProvider, IArealPlacementOptionsProvider,
    IElementSelectionOptionsProvider, ITextualStyleDrawSupport, IHasBackgroundSymbol
  {
    private Brush _textEffectBrush;
    private GraphicsObjectCache<Brush> _brushCashe;
    private Brush _brush;

    private GraphicsObjectCache<Font> _fontCashe;
    private Font _font;

    private IPunctiformStyle _backgroundSymbol;
    private LinearPlacementOptions _linearPlacementOptions = null;
    private ArealLabelPlacementOptions _arealPlacementOptions = null;
    private PointLabelPlacementOptions _pointLabelAutoPlacementOptions = null;
    private ElementSelectionOptions _pointVisibilityOptions;

    public TextStyle(TextStyleTemplate template, IStyleGeneratorScriptingContext scriptingContext)
      : base(template, scriptingContext)
    {
      // Hintergrundsymbol erzeugen
      if (template.BackgroundSymbol != null)
      {
        // The created style is kept only if it is an IPunctiformStyle; otherwise the field stays
        // null and BackgroundSymbol returns null.
        _backgroundSymbol =
          template.BackgroundSymbol.CreateStyle(scriptingContext) as IPunctiformStyle;
      }

      // Labelplatzierungsoptionen erzeugen
      _linearPlacementOptions = template.LinearLabelPlacementOptions?.CreatePlacementOptions(scriptingContext, this.Unit);

      _arealPlacementOptions = template.ArealLabelPlacementOptions?.CreatePlacementOptions(scriptingContext);

      _pointLabelAutoPlacementOptions =
        template.PointLabelAutoplacementOptions?.CreatePlacementOptions(
          scriptingContext);

      // The linear, areal and point options stay null when the template lacks them. Element
      // selection instead falls back to a default ElementSelectionOptions, so its provider method
      // never returns null.
      _pointVisibilityOptions = template.ElementSelectionOptions?.CreateElementSelectionOptions(scriptingContext)
                                ?? new ElementSelectionOptions();
    }

    protected override void Eval(BaseStyleTemplate template, IStyleGeneratorScriptingContext scriptingContext)
    {
      base.Eval(template, scriptingContext);
      var tsTemplate = (TextStyleTemplate) template;

      HaloWidth = (float) tsTemplate.HaloWidthExpressionObject
        .EvalOrDefault(scriptingContext);
      HaloColor = Helper.ToColor(scriptingContext, tsTemplate.HaloColorExpressionObject,
        tsTemplate.HaloOpacityExpressionObject);
      FontColor = Helper.ToColor(scriptingContext, tsTemplate.FontColorExpressionObject,
        tsTemplate.FontOpacityExpressionObject);

      FontName = tsTemplate.FontNameExpressionObject.EvalOrDefault(scriptingContext, "Arial");

      FontSize = (float) tsTemplate.FontSizeExpressionObject.EvalOrDefault(scriptingContext, 12d);

      FontStyle = tsTemplate.FontStyleExpressionObject.Eval(scriptingContext);

      // The template's ScriptingManager is shared, so its Expression must be set to the tagged
      // text expression right before Eval; otherwise it would evaluate whatever was assigned last.
      tsTemplate.ScriptingManager.Expression = tsTemplate.TaggedTextContentExpression;
      Text = tsTemplate.ScriptingManager.Eval(scriptingContext);

      HorizontalAlignment = tsTemplate.HorizontalAlignmentExpressionObject.Eval(scriptingContext);
      VerticalAlignment = tsTemplate.VerticalAlignmentExpressionObject.Eval(scriptingContext);

      BackgroundSymbolResizeOptions = tsTemplate.BackgroundSymbolResizeOptions;
      BackgroundSymbolMargin = tsTemplate.BackgroundSymbolMargin;

      // The caches come from the template, so styles built from one template see the same cache
      // objects. Brush and Font dereference these fields, so Eval must run before either getter.
      _brushCashe = tsTemplate.BrushCache;
      _fontCashe = tsTemplate.FontCache;
    }

    public Color FontColor { get; private set; }

    public float HaloWidth { get; private set; }

    public Color HaloColor { get; private set; }

    public string FontName { get; private set; }

    public FontStyle FontStyle { get; private set; }

    public float FontSize { get; private set; }

    public Brush TextEffectBrush
    {
      get
      {
        if (_textEffectBrush != null)
          return _textEffectBrush;

        _textEffectBrush = new SolidBrush(HaloColor);
        return _textEffectBrush;
      }
    }

    /// <summary>
    /// Always null here; only DrawString's debug flag puts box brushes on the draw style.
    /// </summary>
    public Pen BoxBorder => null;

    public Brush BoxFill => null;

    public Brush Brush
    {
      get
      {
        if (_brush != null)
          return _brush;

        // With a constant cache, the brush is fetched from or stored in the shared cache, so
        // instances of one template reuse a single brush. Otherwise each instance builds its own
        // from FontColor, and either result is memoized in _brush.
        var useCache = _brushCashe.IsConstant();

        if (useCache)
        {
          _brush = _brushCashe.GetGraphicsObject();

          if (_brush != null) return _brush;
        }

        _brush = new SolidBrush(FontColor);

        if (useCache) _brushCashe.StoreGraphicsObject(_brush);
        return _brush;
      }
    }

    public Font Font
    {
      get
      {
        if (_font != null)
          return _font;

        var useCache = _fontCashe.IsConstant();

        if (useCache)
        {
          _font = _fontCashe.GetGraphicsObject();

          if (_font != null) return _font;
        }

        // Same scheme as Brush: the font is built from FontName, FontSize and FontStyle in World
        // units only when neither the memo nor a constant cache supplies one.
        _font = new Font(FontName, FontSize, FontStyle,
          GraphicsUnit.World);

        if (useCache) _fontCashe.StoreGraphicsObject(_font);
        return _font;
      }
    }

    public string Text { get; set; }


    public StringAlignment HorizontalAlignment { get; private set; }

    public StringAlignment VerticalAlignment { get; private set; }

    public IPunctiformStyle BackgroundSymbol
    {
      get
      {
        if (_backgroundSymbol == null)
        {
          return null;
        }

        var punctiformBgS = _backgroundSymbol as PunctiformStyle;

        // Größenüberschreibung zurücksetzen
        if (punctiformBgS != null)
        {
          // Every read clears any override left by an earlier read before the size is possibly
          // recomputed for the current text.
          punctiformBgS.OverrideSize = null;
        }
        else
        {
          TraceHelper.Assert(false, "Hintergrundsymbol ist kein PunctiformStyle.");
        }

        // Schriftgröße als Grundlage für Symbolgröße benutzen
        if (BackgroundSymbolResizeOptions == BackgroundSymbolResizeOptions.AdaptToText ||
            BackgroundSymbolResizeOptions == BackgroundSymbolResizeOptions.AdaptToTextProportional)
        {
          // Fallback when no measuring graphics is available: a square of the font size, used
          // without the symbol-size and image-ratio adjustments below, with only the margin added.
          var textSize = new SizeF(Font.Size, Font.Size);
          var svc = (IMeasurementGraphicsSource) GetService(typeof (IMeasurementGraphicsSource));
          TraceHelper.Assert(svc != null);
          var parentGraphics = svc?.CreateGraphics();
          if (parentGraphics != null)
          {
            // Schriftgröße für Messung hochrechnen
            using (var requestedFont = this.Font.GetWithNewSize(36, GraphicsUnit.Pixel))
            {
              // The text is measured at a fixed 36 pixels, scaled back by Font.Size / 36 and
              // widened by 5 percent. For example, font size 12 and a measured 180 × 40 give 60 ×
              // 13.3, then 63 × 14.
              textSize = parentGraphics.MeasureString(Text, requestedFont);
              textSize = textSize.Scale(this.Font.Size / requestedFont.Size);
              textSize.Width *= 1.05f;
              textSize.Height *= 1.05f;

              // The size is never smaller than the symbol's own size; with symbol size 20 the
              // example becomes 63 × 20.
              textSize.Width = Max(textSize.Width, _backgroundSymbol.Size);
              textSize.Height = Max(textSize.Height, _backgroundSymbol.Size);

              // With an image whose width-to-height ratio is 2, the width becomes max(20 × 2, 63)
              // = 63.
              if (punctiformBgS?.Image != null)
                textSize.Width = Max(textSize.Height * punctiformBgS.Image.GetRationWidthPerHeight(), textSize.Width);

              // In proportional mode, 20 × 2 = 40 is not above 63, so the height is raised to 63 /
              // 2 = 31.5 to keep the image's ratio.
              if (BackgroundSymbolResizeOptions == BackgroundSymbolResizeOptions.AdaptToTextProportional &&
                  punctiformBgS?.Image != null)
              {
                // Höhe erzwingen (mehr als angemssen)
                if (textSize.Height * punctiformBgS.Image.GetRationWidthPerHeight() > textSize.Width)
                  textSize.Width = textSize.Height * punctiformBgS.Image.GetRationWidthPerHeight();
                else
                  // Breite erzwingen (falls nicht ohnehin breiter)
                  textSize.Height = textSize.Width / punctiformBgS.Image.GetRationWidthPerHeight();
              }
            }

            svc?.ReleaseGraphics(parentGraphics);
          }
          else
          {
            TraceHelper.Assert(false);
          }

          // The margin is added on both sides, so the proportional example with margin 2 gives an
          // override of 67 × 35.5.
          if (punctiformBgS != null)
            punctiformBgS.OverrideSize =
              new SizeF(textSize.Width + 2f * BackgroundSymbolMargin, textSize.Height + 2f * BackgroundSymbolMargin);
        }
        return _backgroundSymbol;
      }
    }

    public BackgroundSymbolResizeOptions BackgroundSymbolResizeOptions { get; set; }

    public float BackgroundSymbolMargin { get; set; }

    LinearPlacementOptions ILinearPlacementOptionsProvider.GetLabelPlacementOptions()
    {
      return _linearPlacementOptions;
    }

    ArealLabelPlacementOptions IArealPlacementOptionsProvider.GetLabelPlacementOptions()
    {
      return _arealPlacementOptions;
    }

    /// <summary>
    /// Returns null when the template has no point auto-placement options; the explicit interface
    /// method returns the same object.
    /// </summary>
    public PointLabelPlacementOptions GetPointLabelAutoplacementOptions()
    {
      return _pointLabelAutoPlacementOptions;
    }

    PointLabelPlacementOptions IPointLabelPlacementOptionsProvider.GetLabelPlacementOptions()
    {
      return GetPointLabelAutoplacementOptions();
    }

    ElementSelectionOptions IElementSelectionOptionsProvider.GetElementSelectionOptions()
    {
      return _pointVisibilityOptions;
    }

    /// <summary>
    /// Debug switch shared by all instances; when set, DrawString gives the draw style a
    /// half-transparent blue fill and a red border.
    /// </summary>
    public static bool _DbgShowBackgroundRects;

    private BasicTextualStyle2 _drawStyle;

    /// <summary>
    /// One BasicTextualStyle2 is created on first draw and reused, and this style's current
    /// settings are copied onto it before each call.
    /// </summary>
    void ITextualStyleDrawSupport.DrawString(TextualStyleDrawArgs e)
    {
      if (_drawStyle == null)
        _drawStyle = new BasicTextualStyle2();

      _drawStyle.Unit = Unit;
      _drawStyle.Font = Font;
      _drawStyle.Brush = Brush;
      _drawStyle.ScaleDenominatorMin = ScaleDenominatorMin;
      _drawStyle.ScaleDenominatorMax = ScaleDenominatorMax;
      _drawStyle.HorizontalAlignment = HorizontalAlignment;
      _drawStyle.VerticalAlignment = VerticalAlignment;

      // The halo is applied only for a positive width, matching the TextEffect reported through
      // ITextualStyle2.
      if (HaloWidth > 0)
      {
        _drawStyle.TextEffect = TextEffect.Halo;
        _drawStyle.EffectBrush = TextEffectBrush;
        _drawStyle.EffectWidth = HaloWidth;
      }

      if (_DbgShowBackgroundRects)
      {
        _drawStyle.BoxFill = new SolidBrush(Color.FromArgb(128, Color.Blue));
        _drawStyle.BoxBorder = new Pen(Color.Red);
      }

      _drawStyle.Name = this.Name;

      ((ITextualStyleDrawSupport) _drawStyle).DrawString(e);
    }

    TextEffect ITextualStyle2.TextEffect => HaloWidth > 0 ? TextEffect.Halo : TextEffect.None;
  }
}
