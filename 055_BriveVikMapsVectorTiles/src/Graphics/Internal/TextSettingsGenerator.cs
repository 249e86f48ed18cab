/*
 * Evaluates a layer's text layout and paint properties for one feature and builds TextSettings.
 * Null is returned when there is no layout, no size, no text field, a zero size, null text, no
 * font or no text colour. Colours pass through the colour translation. The text may be uppercased,
 * and when the placement maps to no automatic location it is word-wrapped by LineBreaker at 1.5
 * times the max width.
 */
using System;
using BriveVik.Common.Graphics.Text;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle;
using static BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle.Converter;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;
using BriveVik.Maps.VectorTiles.Styles.Scripting;

namespace BriveVik.Maps.VectorTiles.Graphics.Internal;

internal class TextSettingsGenerator
{
    private readonly Layer _style;
    private readonly float _physicalZoom;
    private readonly ColorTranslation _colorTranslation;

    public TextSettingsGenerator(Layer style, float physicalZoom, ColorTranslation colorTranslation)
    {
        _style = style;
        _physicalZoom = physicalZoom;
        _colorTranslation = colorTranslation;
    }
    /// <summary>
    /// The fields are fixed per layer and zoom; each call evaluates them against one feature's
    /// properties.
    /// </summary>
    public TextSettings MakeTextSettings(VectorTileRenderScriptingContext context)
    {
        var parameters = new ParsingTileParameters(_physicalZoom, context.FeatureProperties);
        if (_style.Layout == null || _style.Layout.TextSize == null || _style.Layout.TextField == null)
        {
            return null;
        }

        ParseText text = _style.Layout.TextField;
        FontName fontName = _style.Layout.TextFont?.GetValue(parameters) ?? ParseFontArray.DefaultFontName;
        float size = _style.Layout.TextSize.GetValue(parameters); //pixels
        // The font's own scaling is applied, so 14 pixels with scaling 1.2 becomes 16.8.
        size *= fontName.Scaling;
        float padding = _style.Layout.TextPadding?.GetValue(parameters) ?? 0;
            
        // The zero test comes after scaling, so a zero scaling also suppresses the label.
        if (size == 0)
        {
            return null;
        }

        string txt = text.GetValue(parameters);
        if (txt == null)
        {
            return null;
        }

        float maxWith = _style.Layout.TextMaxWidth?.GetValue(parameters) ?? LayerLayout.DefaultTextMaxWidth;

        var fnt = Converter.ToFont(fontName, size);
        if (fnt == null)
        {
            return null;
        }

        if(_style.Paint?.TextColor == null)
        {
            return null;
        }
        var c3 = Converter.ToColor(_style.Paint.TextColor, 255, parameters);
        // The style's text colour is evaluated with a default alpha of 255 before the colour
        // translation.
        c3 = Converter.Apply(c3, _colorTranslation);

        var allowMultiplePrints = true;
        Anchors anchor = _style.Layout.TextAnchor?.GetValue(parameters) ?? Anchors.C;
        Anchors[] variableAnchors = _style.Layout.TextVariableAnchor?.GetValue(parameters) ?? [];
        float radialOffset = _style.Layout.TextRadialOffset?.GetValue(parameters) ?? 0;
        float[] textOffset = _style.Layout.TextOffset?.GetValue(parameters) ?? Array.Empty<float>();

        // Only elements 0 and 1 are read; an empty array gives the origin.
        var offset = textOffset.Length == 0 ? new PointF(0, 0) : new PointF(textOffset[0], textOffset[1]);
            
        if (IsUppercase(_style.Layout.TextTransform, parameters))
        {
            txt = txt.ToUpper();
        }

        var brush = new SolidBrush(c3);
        var u = Units.Millimeter;
        TextEffect e = TextEffect.None;
        float halowidth = 0;
        Brush halobrush = null;

        // A halo colour alone switches the effect on, even with a width of 0. DelayedText later
        // drops the halo when the width is 0.
        if (_style.Paint.TextHaloColor != null)
        {
            var c20 = Converter.ToColor(_style.Paint.TextHaloColor, 255, parameters);
            c20 = Converter.Apply(c20, _colorTranslation);
            var width = _style.Paint.TextHaloWidth?.GetValue(parameters) ?? 0;
            e = TextEffect.Halo;
            halowidth = Converter.ToPointSize(width);
            halobrush = new SolidBrush(c20);
        }

        var sp = _style.Layout.SymbolPlacement?.GetValue(parameters) ?? Placements.Point;
            
        var alps = new LinearPlacementOptions
        {
            Unit = u,
            AutoPlacementLocation = Converter.ToAutoPlacementLocation(sp),
            Repeat = Converter.ToPointSize(_style.Layout.SymbolSpacing?.GetValue(parameters) ?? LayerLayout.DefaultSymbolSpacing),
        };
        if (alps.AutoPlacementLocation == AutoPlacementLocations.None)
        {
            // Example: a max width of 7 becomes 10.5 and is rounded up to 11 characters per line.
            maxWith *= 1.5f;
            txt = LineBreaker.Wrap(txt, (int)Math.Ceiling(maxWith));
        }

        // This keeps the unconverted spacing with its own default of 250, apart from alps.Repeat
        // above.
        var repeat = _style.Layout.SymbolSpacing?.GetValue(parameters) ?? 250;
        var effects = new TextSettings(txt, fnt, brush,
            u, e, halowidth, halobrush,
            allowMultiplePrints,
            padding, anchor, variableAnchors, radialOffset,
            StringAlignment.Center,
            offset,
            alps, repeat, sp);
        return effects;
    }

    /// <summary>
    /// True only when the transform evaluates to exactly "uppercase"; any other value or a missing
    /// transform leaves case alone.
    /// </summary>
    private static bool IsUppercase(ParseText transform, ParsingTileParameters parameters)
    {
        if (transform == null)
        {
            return false;
        }

        var txt = transform.GetValue(parameters);
        return txt == "uppercase";
    }
}
