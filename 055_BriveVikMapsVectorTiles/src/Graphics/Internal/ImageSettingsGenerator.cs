/*
 * Evaluates a style layer's icon properties against one feature's zoom and properties and turns
 * them into ImageSettings. Null is returned when there is no layout, no sprites manager, no
 * icon-image expression, no sprite image, or a zero rendered size; callers must read null as "no
 * icon". The fields are set once in the constructor and shared by every call.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle;
using static BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle.Converter;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;
using BriveVik.Maps.VectorTiles.Styles.Scripting;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.VectorTiles.Graphics.Internal;

internal class ImageSettingsGenerator
{
    private readonly Layer _style;
    private readonly float _physicalZoom;
    private readonly ColorTranslation _colorTranslation;
    private readonly SpritesManager _spritesManager;
    private readonly IServiceProvider _serviceProvider;

    public ImageSettingsGenerator(Layer style, float physicalZoom, ColorTranslation colorTranslation, SpritesManager spritesManager, IServiceProvider serviceProvider)
    {
        _style = style;
        _physicalZoom = physicalZoom;
        _colorTranslation = colorTranslation;
        _spritesManager = spritesManager;
        _serviceProvider = serviceProvider;
    }

    public ImageSettings MakeImageSettings(VectorTileRenderScriptingContext context)
    {
        // Every GetValue below is evaluated against this mix of physical zoom and the feature's
        // properties.
        var parameters = new ParsingTileParameters(_physicalZoom, context.FeatureProperties);
        var layerLayout = _style?.Layout;
        if (layerLayout == null)
        {
            return null;
        }

        if (_spritesManager == null || layerLayout.IconImage == null)
        {
            return null;
        }

        var image = _spritesManager.GetImage(layerLayout.IconImage.GetValue(parameters), _serviceProvider);
        if (image == null)
        {
            return null;
        }

        // The alpha of translated white becomes the icon transparency. Without a translation the
        // icon stays opaque at 255.
        var transparency = _colorTranslation != null ? _colorTranslation(Color.White).A : (byte)255;
        var padding = layerLayout.IconPadding?.GetValue(parameters) ?? 0;
        // Icon size is a relative factor with a default of 1, later multiplied by the sprite
        // width.
        var size = layerLayout.IconSize?.GetValue(parameters) ?? 1; //relative
        var symbolSpace = layerLayout.SymbolSpacing?.GetValue(parameters) ??
                          LayerLayout.DefaultSymbolSpacing;
        var iconTextFit = layerLayout.IconTextFit?.GetValue(parameters) ?? IconTextFit.None;
        // The default is four zeros. The assert checks the length because DelayedSymbol indexes 0
        // to 3.
        var iconTextFitPadding = layerLayout.IconTextFitPadding?.GetValue(parameters) ?? new float[4];
        TraceHelper.Assert(iconTextFitPadding.Length == 4, false);

        // Example: a sprite 20 wide with size 1.5 passes 30 to ToPointSize.
        var renderedSize = Converter.ToPointSize(image.Width * size);
        // The spacing is converted once and used both as the symbol spacing and as the placement
        // repeat.
        var repeat = Converter.ToPointSize(symbolSpace);
        var u = Units.Millimeter;
        var alps = new LinearPlacementOptions
        {
            Unit = u,
            AutoPlacementLocation = Converter.ToAutoPlacementLocation(layerLayout.SymbolPlacement?.GetValue(parameters) ?? Placements.Point),
            Repeat = repeat,
        };
        // This test runs after the placement options are built, so a zero size discards them and
        // yields no icon.
        if (renderedSize == 0)
        {
            return null;
        }

        var imgStyle = new ImageSettings(image, renderedSize, padding, repeat, u, transparency, alps,
            iconTextFit, iconTextFitPadding);
        return imgStyle;
    }
}
