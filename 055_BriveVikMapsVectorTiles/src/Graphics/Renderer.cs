/*
 * Draws one vector tile onto a graphics surface from a MapboxGL-style list of layer styles, and
 * hit-tests features of the same tile. RenderAllLayers goes through the styles in order and keeps
 * only those that HandleStyle, the zoom check and the layer filter accept. It maps each feature
 * from tile coordinates onto the destination quad with a bilinear warp, then draws backgrounds,
 * fills and lines at once and collects texts and symbols. The collected entries are split into
 * symbols, texts and symbol-with-text pairs, turned into delayed drawing items and handed to the
 * caller for later label placement. GetFeaturesAt walks styles and layers in reverse, maps the
 * click back into tile coordinates and tests it against per-feature sensitive areas. Exceptions
 * thrown while a style renders are recorded in a list exposed through IErrorState.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Geometry;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.CommonSupport;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Drawing;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using BriveVik.Maps.VectorTiles.Graphics.Internal;
using BriveVik.Maps.VectorTiles.Properties;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle;
using static BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle.Converter;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;
using BriveVik.Maps.VectorTiles.Styles.Scripting;
using BriveVik.WindowlessComponents;

using Point = BriveVik.Drawing.Point;
using GraphicsState = BriveVik.Drawing.Drawing2D.GraphicsState;
using Resources = BriveVik.Maps.VectorTiles.Properties.Resources;
using Rectangle = BriveVik.Drawing.Rectangle;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using StyleSet = BriveVik.Maps.Layout.Styles.StyleSet;
using static BriveVik.Maps.Layout.Styles.StyleSet.StyleTypesExtensions;

namespace BriveVik.Maps.VectorTiles.Graphics
{
    /// <summary>
    /// Holds the style filter and the style generator that both rendering and picking read, plus
    /// the error list that rendering fills; StyleGenerator must be set before either public entry
    /// point is called.
    /// </summary>
    public class Renderer : IErrorState
    {
        #region Fields
        private static readonly DebugWriterSwitch Debug = new();
        /// <summary>
        /// RenderAllLayers compares each style ID against this list just before line and area
        /// drawing; texts and symbols of a listed style are queued before that check and so are
        /// still produced.
        /// </summary>
        private static List<string> IDsToSkip = new();

        public static string NameFontCache = "NameFontCache";

        /// <summary>
        /// AddError appends here and HasErrors/GetErrors read it; nothing in this class removes
        /// entries, so errors accumulate over every render call on the same instance.
        /// </summary>
        private readonly List<ErrorStateItem> _occuredErrors = new();

        /// <summary>
        /// GetFilterPassed filters sequentially below this feature count and with Parallel.ForEach
        /// at or above it, when parallelism is enabled.
        /// </summary>
        internal const int minCountForParallelism = 500;

        /// <summary>
        /// These switches are read in HandleStyle and before label creation; as static readonly
        /// fields they hold for every Renderer in the process.
        /// </summary>
        public static readonly bool SkipPolygon = false;
        public static readonly bool SkipLine = false;
        public static readonly bool SkipSymbols = false;
        public static readonly bool SkipText = false;

        #endregion Fields

        #region Public Properties

        /// <summary>
        /// Das Clipping verhindert, dass die Linien sehr unsauber werden, wenn sie stark im in die Kurve hineinragen.
        /// Da aber die Linien für die Außenlinien doppelt so breit gezeichnet werden, sehen sie auf diese weise fehlerhafter als ohne Clipping aus.
        /// </summary>
        public bool UseClippingForLines { get; set; } = true;

        /// <summary>
        /// Flags combination read by HandleStyle to accept style types and by RenderAllLayers to
        /// decide whether one global clip can replace per-layer clipping.
        /// </summary>
        public StyleSet.StyleTypes StyleTypeFilter { get; set; }

        /// <summary>
        /// Supplies the ordered layer styles, the zoom test, the per-layer filter predicate and the
        /// sprites manager; RenderAllLayers and GetFeaturesAt both dereference it without a null
        /// check.
        /// </summary>
        public IMapBoxStyleGenerator StyleGenerator { get; set; }

        /// <summary>
        /// Gates DrawTileInfos and is forwarded into every delayed text and symbol item this
        /// renderer creates.
        /// </summary>
        public bool OutputTileInfos { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Decides whether a style takes part in drawing or picking. Styles with layout visibility
        /// "none" are rejected unless passInvisible is set. Text styles are accepted by the Labels
        /// flag before the type switch, so a symbol layer carrying text passes even when the Point
        /// flag is off. Background ignores the Skip switches, and any type not listed in the switch
        /// returns false.
        /// </summary>
        public bool HandleStyle(Layer style, bool passInvisible = false)
        {
            if (!passInvisible)
            {
                if (style.Layout?.Visibility == "none")
                {
                    return false;
                }
            }

            if (style.IsText && StyleTypeFilter.Contains(StyleSet.StyleTypes.Labels) && !SkipText)
            {
                return true;
            }

            switch (style.Type)
            {
                case MapBoxStyleTypes.Symbol:
                case MapBoxStyleTypes.Circle:
                    return StyleTypeFilter.Contains(StyleSet.StyleTypes.Point) && !SkipSymbols;

                case MapBoxStyleTypes.Line:
                    return StyleTypeFilter.Contains(StyleSet.StyleTypes.Line) && !SkipLine;

                case MapBoxStyleTypes.Fill:
                case MapBoxStyleTypes.FillExtrusion:
                    return StyleTypeFilter.Contains(StyleSet.StyleTypes.Polygon) && !SkipPolygon;

                case MapBoxStyleTypes.Background:
                    return StyleTypeFilter.Contains(StyleSet.StyleTypes.Background);
            }

            return false;
        }

        /// <summary>
        /// Renders every accepted style layer of ra.VectorTile into ra.Graphics. Geometry is drawn
        /// immediately in style order, so later styles paint over earlier ones. Texts and symbols
        /// are only collected during the loop and converted to delayed items at the end, so labels
        /// never become part of the immediate geometry drawing.
        /// </summary>
        public void RenderAllLayers(RenderArgs ra, PaintArgs pa)
        {
            // Receives every label and symbol item of this tile and is appended to
            // ra.DelayedDrawItems only after the graphics state has been restored.
            DelayedItemsContainer delayedDrawingItems = new();

            // Read once per call so that every layer of this tile uses the same sequential or
            // parallel filtering mode.
            bool useParallelComputing = BriveVik.Geometry.Config.UseParallelComputing;
            // Without a colour transformation the translation stays null, which leaves colours unchanged.
            ColorTranslation translateColor = ra.RenderContext.ColorTransformation == null ? null : new(ra.RenderContext.ColorTransformation);

            IGraphics graphics = ra.Graphics;
            Zoom zoomLevel = ra.RenderContext.ZoomLevel;

            // The outer save brackets the global clip set below; the finally block restores it
            // even when something outside the per-layer try throws.
            GraphicsState graphicsState = graphics.Save();
            try
            {
                // The current clip bounds in world coordinates; GetSourceBounds maps them back
                // into tile units for every tile layer.
                RectangleF visibleAreaF = graphics.ClipBounds;
                BriveVik.Drawing.Rectangle visibleArea = visibleAreaF.Ceiling();

                IEnumerable<Layer> stylesOriginal = StyleGenerator.GetAllLayerStyles();
                VectorTileRenderScriptingContext context = new(zoomLevel, ra.RenderContext.Maßstab);

                // True when the filter holds no flag besides Polygon and Line, for example
                // Polygon|Line or Polygon alone; any Labels, Point or Background flag makes it
                // false. Only then is the destination clip applied once for the whole tile instead
                // of per geometry layer.
                bool isAllStylesSelected = (StyleTypeFilter & ~(StyleSet.StyleTypes.Polygon | StyleSet.StyleTypes.Line)) == 0;
                if (!UseClippingForLines && StyleTypeFilter.Contains(StyleSet.StyleTypes.Line))
                {
                    isAllStylesSelected = false;
                }

                #region Vorbereitung der Formen-Clips

                // Half a device pixel expressed in world units. The quad is scaled about its
                // midpoint by 1 plus this value divided by the quad width, e.g. width 256 and
                // scale 1 give a factor of 1 + 0.5/256, so clip and background reach slightly past
                // the tile edge and neighbouring tiles overlap by that margin.
                float pixelToWorld = 0.5f / graphics.Transform.GetScaleAvg();
                ImageCorners destinationQuad = ImageCorners.ScaleOnMidpoint(ra.DestinationQuad, 1f + pixelToWorld / ra.DestinationQuad.Bounds.Width);

                // The clip region is built once and reused by every layer that needs it.
                var destinationPath = graphics.DrawingFactory.CreateGraphicsPath();
                destinationPath.AddPolygon(destinationQuad.Points);
                var destinationClipping = graphics.DrawingFactory.CreateRegion(destinationPath);

                if (isAllStylesSelected)
                {
                    graphics.IntersectClip(destinationClipping);
                }

                #endregion Vorbereitung der Formen-Clips

                // Collected over all style layers so that label and symbol processing happens only
                // after all geometry of the tile has been drawn.
                List<(IVectorTileFeature feature, TextSettings textual, ImageSettings pointStyle, RenderFeatureArgs layerConversion)> textsOrSymbols = new();

                uint tileExtents = 0;

                int layerCounter = 0;
                int layerMatchesCounter = 0;
                int processedFeaturesCounter = 0;
                int featuresProcessedCounter = 0;
                int renderedFeaturesCounter = 0;

                // Style order is drawing order; each style is matched against every tile layer
                // whose name fits its SourceLayer.
                foreach (Layer layerStyle in stylesOriginal)
                {
                    layerCounter++;
                    if (!HandleStyle(layerStyle, passInvisible: false))
                    {
                        continue;
                    }

                    if (!StyleGenerator.PassesZoom(layerStyle, zoomLevel.Display))
                    {
                        continue;
                    }

                    // Generators are created once per style and stay null when the style type does
                    // not need them; their null-ness later decides whether a feature is stroked,
                    // filled or only queued as a label.
                    PenGenerator lineInfo = layerStyle.IsLine ? new(layerStyle, zoomLevel.Display, translateColor, graphics.Transform) : null;
                    BrushGenerator areaInfo = (layerStyle.IsPolygon || layerStyle.IsBackground) ? new(layerStyle, zoomLevel.Display, translateColor) : null;

                    Predicate<FilterData> filterForLayer = StyleGenerator.GetFilterForLayer(layerStyle);

                    // Backgrounds fill the enlarged destination quad once and need no features, so
                    // they skip the per-layer save and clipping below.
                    if (layerStyle.IsBackground)
                    {
                        RenderBackground(graphics, destinationQuad, areaInfo.MakeBackground(context));
                        continue;
                    }

                    // Each style gets its own saved state so that a per-layer clip is undone in
                    // the finally block, also when the style throws.
                    GraphicsState innerGraphicsState = graphics.Save();
                    try
                    {
                        if (!isAllStylesSelected)
                        {
                            // Without the global clip only line and fill styles are clipped to the
                            // destination.
                            if ((lineInfo != null) || (areaInfo != null))
                            {
                                graphics.IntersectClip(destinationClipping);
                            }
                        }

                        layerMatchesCounter++;

                        foreach (IVectorTileLayer layer in ra.VectorTile.Layers)
                        {
                            // An empty SourceLayer matches every tile layer; otherwise the names
                            // must be equal.
                            if (!string.IsNullOrEmpty(layerStyle.SourceLayer) && layerStyle.SourceLayer != layer.Name)
                            {
                                continue;
                            }

                            context.SetLayer(layer.Name);

                            // Tile layers can differ in extent, so the source rectangle, the warp
                            // and the visible area are rebuilt for each layer.
                            tileExtents = layer.Extent;
                            Rectangle srcTileExtend = new(0, 0, (int)tileExtents, (int)tileExtents);
                            VectorTileFeatureConversion.CoordinateTransformation warpTransformation = GetWarpTransformation(ra.DestinationQuad, srcTileExtend);

                            // Replaces the previous value with the clip bounds mapped into this
                            // layer's tile units before the inflation below.
                            visibleArea = GetSourceBounds(visibleAreaF, ra.DestinationQuad, srcTileExtend);

                            Rectangle acceptedGeometryBounds = srcTileExtend;
                            #region Vorzeitiges klippen, um unnötige Berechnungen zu verhindern
                            // Features just outside the tile can still reach into it, so the
                            // accepted source area grows: text by half the extent and symbols by a
                            // fifth on each side, e.g. extent 4096 grows by 2048 or 819 units,
                            // lines by their stroke width.
                            if (layerStyle.IsText)
                            {
                                acceptedGeometryBounds.Inflate((int)tileExtents / 2, (int)tileExtents / 2);
                            }
                            else if (layerStyle.IsSymbol)
                            {
                                acceptedGeometryBounds.Inflate((int)tileExtents / 5, (int)tileExtents / 5);
                            }
                            else if (layerStyle.IsLine && lineInfo != null)
                            {
                                float width = lineInfo.GetWidth(graphics.Transform, new ParsingTileParameters(lineInfo.DisplayZoom, context.FeatureProperties));
                                acceptedGeometryBounds.Inflate((int)width, (int)width);
                            }
                            // Visible area becomes the overlap of the mapped clip bounds and the
                            // accepted geometry bounds.
                            visibleArea.Intersect(acceptedGeometryBounds);

                            // When the overlap has the full tile size, the per-feature bounds test
                            // in GetFilterPassed is skipped by passing null; only width and height
                            // are compared.
                            bool optimizeFilterNotIntersected = visibleArea.Width == srcTileExtend.Width && visibleArea.Height == srcTileExtend.Height;
                            #endregion Vorzeitiges klippen, um unnötige Berechnungen zu verhindern

                            if (visibleArea.IsEmpty)
                            {
                                continue;
                            }

                            // Counts every feature of a layer that survived the early clip, before
                            // the style filter is applied.
                            processedFeaturesCounter += layer.VectorTileFeatures.Count;

                            Rectangle? _visibleArea = optimizeFilterNotIntersected
                                ? null
                                : new Rectangle?(visibleArea);

                            // The features come back in a concurrent bag, so their order within a
                            // layer is not the tile's feature order.
                            IEnumerable<IVectorTileFeature> features = GetFilterPassed(filterForLayer, layer.VectorTileFeatures, _visibleArea, useParallelComputing);

                            foreach (IVectorTileFeature feature in features)
                            {
                                // Setting the feature first lets the generators evaluate
                                // data-driven style expressions against this feature's properties.
                                context.SetFeature(feature);

                                featuresProcessedCounter++;

                                // Text settings are generated per feature because size, text and
                                // colours can depend on feature properties.
                                TextSettings textual = layerStyle.IsText ? new TextSettingsGenerator(layerStyle, zoomLevel.Display, translateColor).MakeTextSettings(context) : null;
                                // Halo width is expected to stay below the font size; the
                                // assertion only reports, rendering continues.
                                if (textual != null && textual.TextEffect != TextEffect.None)
                                {
                                    // Achtung: der Widerspruch der hier bezogen wird, ist kein wirklicher.
                                    // Bei Templates byproduct: ein CountryLabel-Template wird gesucht, aber nicht gefunden und infolgedessen wird ein riesiger Font verwendet!
                                    TraceHelper.Assert(textual.EffectWidth < textual.Font.Size, "Verwendung eines riesigen Halos");
                                }

                                // Image settings resolve the sprite through the style generator's
                                // sprites manager for this feature.
                                ImageSettings istyle = layerStyle.IsSymbol ? new ImageSettingsGenerator(layerStyle, zoomLevel.Display, translateColor, StyleGenerator.SpritesManager, context).MakeImageSettings(context) : null;

                                // The warped path serves both immediate drawing and, through
                                // conversion, the later label and symbol placement.
                                VectorTileFeatureConversion.GraphicsPathResult graphicsPathResult = VectorTileFeatureConversion.ToGraphicsPath(feature, warpTransformation, graphics.DrawingFactory);
                                RenderFeatureArgs conversion = new(
                                feature.Layer.Name,
                                graphics,
                                warpTransformation,
                                context.FeatureProperties,
                                graphicsPathResult.GraphicsPath,
                                graphicsPathResult.IsClosed,
                                ra.RenderContext,
                                feature);

                                // A feature with text settings, image settings or both is queued
                                // once; SeparateTextAndSymbols later sorts it by what it actually
                                // carries.
                                if (textual != null || istyle != null)
                                {
                                    if ((textual != null) && (istyle != null))
                                    {
                                        // When both exist, their repeat distances are expected to
                                        // match, since a symbol-with-text pair is placed as one
                                        // item.
                                        TraceHelper.Assert((textual.LinearPlacementOptions?.Repeat ?? 0) == (istyle.LinearPlacementOptions?.Repeat ?? 0));
                                    }
                                    textsOrSymbols.Add((feature, textual, istyle, conversion));
                                    renderedFeaturesCounter++;
                                }

                                // Text-only and symbol-only styles need no immediate drawing.
                                if ((lineInfo == null) && (areaInfo == null))
                                {
                                    continue;
                                }

                                // Features whose conversion yields no path, or a path without
                                // points, are not drawn.
                                if (conversion.Path == null)
                                {
                                    continue;
                                }

                                if (conversion.Path.PointCount == 0)
                                {
                                    continue;
                                }
                                renderedFeaturesCounter++;

                                // Any() is checked first so that the common empty list costs no
                                // search.
                                if (IDsToSkip.Any() && IDsToSkip.Contains(layerStyle.ID))
                                {
                                    continue;
                                }

                                if (lineInfo != null)
                                {
                                    // The pen is created per feature because width and colour can
                                    // be data-driven.
                                    Pen lineOuter = lineInfo.MakePen(context, graphics);
                                    // Das Clipping verhindert, dass die LINIEN sehr unsauber werden, wenn sie stark im in die Kurve hineinragen. Da aber die Linien für die Aussenlinien doppelt so breit gezeichnet werden, sehen sie auf diese weise fehlerhafter als ohne Clipping aus.
                                    RenderLine(conversion, lineOuter);
                                }

                                // Fill is painted before the outline so the outline stays visible
                                // on top; RenderArea and RenderLine ignore a null brush or pen.
                                if (areaInfo != null)
                                {
                                    (Brush brush, Pen outline) = areaInfo.MakeBrushAndOutlinePen(context);

                                    RenderArea(conversion, brush);
                                    RenderLine(conversion, outline);
                                }

                                // Releases the converted path once the feature has been drawn.
                                graphicsPathResult.Dispose();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.Assert(false);
                        AddError(ex, layerStyle);
                    }
                    finally
                    {
                        graphics.Restore(innerGraphicsState);
                    }
                }

                (List<(ImageSettings imageSettings, RenderFeatureArgs renderFeatureArgs)> symbolsOnly, List<(TextSettings textualStyle, ImageSettings imageSettings, RenderFeatureArgs renderFeatureArgs)> symbolsWithText, List<(TextSettings textualStyle, RenderFeatureArgs renderFeatureArgs)> textsOnly) tuple = SeparateTextAndSymbols(textsOrSymbols);


                // Labels flag only gates plain texts; symbols and symbol-with-text pairs are
                // produced whenever SkipSymbols is false.
                bool isLabelsSelected = StyleTypeFilter.Contains(StyleSet.StyleTypes.Labels);

                // Symbole einsortieren:
                if (!SkipSymbols)
                {
                    // Each delayed item receives the graphics clip that is current here, which is
                    // the outer tile clip rather than a per-layer one.
                    RenderSymbols(tuple.symbolsOnly, delayedDrawingItems, OutputTileInfos);
                    RenderSymbolsWithText(tuple.symbolsWithText, delayedDrawingItems, OutputTileInfos);
                }

                // Texte einsortieren:
                if (!SkipText && isLabelsSelected)
                {
                    RenderTexts(tuple.textsOnly, delayedDrawingItems, OutputTileInfos);
                }
            }
            finally
            {
                graphics.Restore(graphicsState);
            }

            // Filter is static, so assigning it here affects every DelayedItemsContainer, not only
            // this tile's container.
            DelayedItemsContainer.Filter = DelayDrawingHelpers.FilterValidDelayedItems;
            ra.DelayedDrawItems.Add(delayedDrawingItems);
        }

        /// <summary>
        /// Sorts the collected entries into three lists. Text counts only when it is not null or
        /// whitespace, so an entry with blank text and an image becomes a plain symbol, and one
        /// with blank text and no image is dropped. Text with image goes to the pair list, text
        /// alone to texts, image alone to symbols.
        /// </summary>
        private (List<(ImageSettings imageSettings, RenderFeatureArgs renderFeatureArgs)> symbolsOnly,
            List<(TextSettings textualStyle, ImageSettings imageSettings, RenderFeatureArgs renderFeatureArgs)>
            symbolsWithText,
            List<(TextSettings textualStyle, RenderFeatureArgs renderFeatureArgs)> textsOnly)
            SeparateTextAndSymbols(
                List<(IVectorTileFeature feature, TextSettings textual, ImageSettings pointStyle, RenderFeatureArgs layerConversion)> textsOrSymbols)
        {
            List<(ImageSettings imageSettings, RenderFeatureArgs renderFeatureArgs)> symbols = new();
            List<(TextSettings textualStyle, ImageSettings imageSettings, RenderFeatureArgs renderFeatureArgs)> symbolsWithText = new();
            List<(TextSettings textualStyle, RenderFeatureArgs renderFeatureArgs)> texts = new();

            Dictionary<(IVectorTileLayer layer, ulong featureId), (TextSettings textualStyle, RenderFeatureArgs renderFeatureArgs)> labeled = new();
            foreach ((IVectorTileFeature feature, TextSettings textual, ImageSettings pointStyle, RenderFeatureArgs layerConversion) in textsOrSymbols)
            {
                bool hasText = (textual != null) && !string.IsNullOrWhiteSpace(textual.Text);
                bool hasSymbole = (pointStyle != null);
                if (hasText && hasSymbole)
                {
                    symbolsWithText.Add((textual, pointStyle, layerConversion));

                    continue;
                }

                if (hasText)
                {
                    texts.Add((textual, layerConversion));

                    labeled[(feature.Layer, feature.Id)] = (textual, layerConversion);
                    continue;
                }

                if (hasSymbole)
                {
                    symbols.Add((pointStyle, layerConversion));
                }
            }

            return (symbols, symbolsWithText, texts);
        }

        /// <summary>
        /// Zeichnet die Kachel-Informationen (Umriss, Zoomstufe und Url) zur Fehlersuche.
        /// </summary>
        public void DrawTileInfos(IGraphics g, ImageCorners destinationQuad, Zoom zoomlevel, string filename)
        {
            if (!OutputTileInfos)
            {
                return;
            }

            PointF[] points = destinationQuad.Points;

            var destinationPath = g.DrawingFactory.CreateGraphicsPath();

            destinationPath.AddPolygon(points);
            destinationPath.Transform(g.Transform);

            PointF center = destinationQuad.Center.TransformPoint(g.Transform);

            GraphicsState state = g.Save();
            try
            {
                g.ResetTransform();
                g.ResetClip();
                using Pen p = new(Color.Black, 2);
                g.DrawPath(p, destinationPath);
                using Font font = new(FontFamily.GenericSegoeUI, 13);
                StringFormat format = StringFormat.GenericDefault.CloneTyped();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;

                g.DrawString($"Zoom = {zoomlevel.Tile}" + "\n"
                    + $"Url= {filename?.Right(25, "…")}", font, Brushes.Black, center.X, center.Y, format);
            }
            finally
            {
                g.Restore(state);
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Maps tile coordinates onto the destination quad by turning them into fractions of the
        /// extent and interpolating bilinearly between the four corners. For extent 4096, (2048, 0)
        /// gives ratios (0.5, 0); values outside 0..extent give ratios outside 0..1 and extrapolate
        /// beyond the quad.
        /// </summary>
        private static VectorTileFeatureConversion.CoordinateTransformation GetWarpTransformation(ImageCorners destination, Rectangle srcTileExtend)
        {
            VectorTileFeatureConversion.CoordinateTransformation transformation = (double srcX, double srcY) =>
            {
                float horizRatio = (float)srcX / srcTileExtend.Width;
                float vertRatio = (float)srcY / srcTileExtend.Height;
                PointF destinationPoint = BilinearInterpolationF.InterpolateBilinear(horizRatio, vertRatio, destination.NorthWest, destination.NorthEast, destination.SouthEast, destination.SouthWest);
                return destinationPoint;
            };

            return transformation;
        }

        /// <summary>
        /// Inverse of the warp: finds the bilinear ratios of a destination point and scales them by
        /// the extent, rounding to the nearest whole tile unit.
        /// </summary>
        private static Func<PointF, (int x, int y)> GetInverseWarpTransformation(ImageCorners destination, Rectangle srcTileExtend)
        {
            Func<PointF, (int x, int y)> transformation = (PointF pt) =>
            {
                (double horizRatio, double vertRatio) = BilinearInterpolationF.InverseInterpolate(pt, destination.NorthWest, destination.NorthEast, destination.SouthEast, destination.SouthWest);
                int x = (int)Math.Round(horizRatio * srcTileExtend.Width);
                int y = (int)Math.Round(vertRatio * srcTileExtend.Height);
                return (x, y);
            };

            return transformation;
        }

        /// <summary>
        /// Maps all four corners of the destination rectangle back into tile units and grows
        /// Rectangle.EmptyGstv around them with Insert, giving the axis-aligned source bounds even
        /// when the quad is rotated or skewed.
        /// </summary>
        private static Rectangle GetSourceBounds(RectangleF destinationBounds, ImageCorners destination, Rectangle srcTileExtend)
        {
            Func<PointF, (int x, int y)> inverseTransformation = GetInverseWarpTransformation(destination, srcTileExtend);

            Rectangle sourceBounds = Rectangle.EmptyGstv;

            (int x, int y) corner = inverseTransformation(destinationBounds.Location);
            sourceBounds.Insert(new Point(corner.x, corner.y));

            corner = inverseTransformation(destinationBounds.TopRight());
            sourceBounds.Insert(new Point(corner.x, corner.y));

            corner = inverseTransformation(destinationBounds.BottomRight);
            sourceBounds.Insert(new Point(corner.x, corner.y));

            corner = inverseTransformation(destinationBounds.BottomLeft());
            sourceBounds.Insert(new Point(corner.x, corner.y));

            return sourceBounds;
        }

        /// <summary>
        /// Only the first text placement is computed, since RenderText is lazy and FirstOrDefault
        /// stops after one item. If either the text or the symbol is missing, nothing of the pair
        /// is queued; otherwise both go in as one AdvancedLabeling item.
        /// </summary>
        private void RenderSymbolsWithText(List<(TextSettings textualStyle, ImageSettings imageSettings, RenderFeatureArgs renderFeatureArgs)> textsAndSymbols, DelayedItemsContainer delayedDrawingItems, bool outputTileInfos)
        {
            foreach ((TextSettings textualStyle, ImageSettings imageSettings, RenderFeatureArgs renderFeatureArgs) in textsAndSymbols)
            {
                DelayedText concept = RenderText(textualStyle, renderFeatureArgs, outputTileInfos).FirstOrDefault();
                DelayedSymbol symbolConcept = RenderSymbol(imageSettings, renderFeatureArgs, outputTileInfos);

                if (concept == null || symbolConcept == null)
                {
                    continue;
                }

                DelayedSymbolWithText symbolWithTextConcept = new(symbolConcept, concept);
                delayedDrawingItems.Add(symbolWithTextConcept, DelayedDrawingTypes.AdvancedLabeling);
            }
        }

        /// <summary>
        /// Each text yields one candidate per placement position. Non-line placements keep only the
        /// middle candidate, e.g. index 1 of 3 or index 2 of 4; line placements keep the spaced
        /// subset from FilterTextItems.
        /// </summary>
        private static void RenderTexts(IEnumerable<(TextSettings textualStyle, RenderFeatureArgs renderFeatureArgs)> texts, DelayedItemsContainer delayedDrawingItems, bool outputTileInfos)
        {
            foreach ((TextSettings textualStyle, RenderFeatureArgs renderFeatureArgs) in texts)
            {
                List<DelayedText> concepts = RenderText(textualStyle, renderFeatureArgs, outputTileInfos).ToList();
                if (!concepts.Any())
                {
                    continue;
                }

                Placements placement = textualStyle.SymbolPlacement;
                if (placement != Placements.Line)
                {
                    // Dann: alle verwerfen außer dem in der Mitte.
                    DelayedText  concept = concepts[concepts.Count / 2];
                    delayedDrawingItems.Add(concept, DelayedDrawingTypes.Labeling);
                } else
                {
                    // filtern
                    IEnumerable<DelayedText> queue = FilterTextItems(concepts);

                    delayedDrawingItems.AddRange(queue, DelayedDrawingTypes.Labeling);
                }
            }
        }

        /// <summary>
        /// Thins repeated labels along a line by straight-line distance, using spacing and size of
        /// the first item for all. If the gap left beside the text is under a quarter of the
        /// spacing, the spacing becomes width plus a quarter: spacing 100, width 90 gives 115. The
        /// first kept item must be at least half the spacing from the first candidate, each later
        /// one a full spacing from the last kept one.
        /// </summary>
        private static IEnumerable<DelayedText> FilterTextItems(List<DelayedText> delayedTexts)
        {
            List<DelayedText> chosenTexts = new();

            if (delayedTexts.Count == 0)
            {
                return chosenTexts;
            }

            float symbolSpaceWorld = delayedTexts[0].SymbolSpacing;
            SizeF extent = delayedTexts[0].Extension;
            // Example of the selection: positions 0, 40, 80, 120, 160 with spacing 100 keep only
            // 80, because 0 and 40 lie within 50 of the start and 120 and 160 within 100 of 80.
            if (symbolSpaceWorld - extent.Width < symbolSpaceWorld / 4)
            {
                symbolSpaceWorld = extent.Width + (symbolSpaceWorld / 4);
            }

            const float parityRatio = 0.5f;
            float parity = symbolSpaceWorld * parityRatio;
            float minDistance = parity;

            PointF firstTextItem = delayedTexts.First().Position;
            for (int i = 0; i < delayedTexts.Count; i++)
            {
                PointF posThis = delayedTexts[i].Position;

                float distance = posThis.DistanceTo(firstTextItem);
                if (distance < minDistance)
                {
                    continue;
                }

                minDistance = symbolSpaceWorld;
                firstTextItem = delayedTexts[i].Position;
                chosenTexts.Add(delayedTexts[i]);
            }

            bool anyTextFound = delayedTexts.Any();
            bool anySelected = chosenTexts.Any();
            // If spacing rejected every candidate, the middle one is kept so a line label never
            // vanishes entirely.
            if (anyTextFound && !anySelected)
            {
                chosenTexts.Add(delayedTexts[delayedTexts.Count / 2]);
            }

            return chosenTexts;
        }

        /// <summary>
        /// Symbols without an image turn into null and are dropped before being added as Images
        /// items.
        /// </summary>
        private static void RenderSymbols(IEnumerable<(ImageSettings imageSettings, RenderFeatureArgs renderFeatureArgs)> symbols, DelayedItemsContainer delayedDrawingItems, bool outputTileInfos)
        {
            delayedDrawingItems.AddRange(symbols.Select(symbol => RenderSymbol(symbol.imageSettings, symbol.renderFeatureArgs, outputTileInfos)).Where(s => s != null), DelayedDrawingTypes.Images);
        }

        /// <summary>
        /// Bounding-box overlap test with inclusive edges: a feature whose left edge equals the
        /// area's right edge still counts as visible.
        /// </summary>
        private static bool IsFeatureVisible(IVectorTileFeature f, int visibeAreaLeft, int visibeAreaTop, int visibeAreaRight, int visibeAreaBottom)
        {
            Rectangle bounds = f.Bounds;

            if (bounds.Left > visibeAreaRight)
            {
                return false;
            }

            if (bounds.Top > visibeAreaBottom)
            {
                return false;
            }

            if (bounds.Right < visibeAreaLeft)
            {
                return false;
            }

            if (bounds.Bottom < visibeAreaTop)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the features that lie in visibleArea, when given, and satisfy the layer filter.
        /// The cheap bounds test runs first so that filter expressions are evaluated only for
        /// candidates. Both paths add to one ConcurrentBag, which tolerates concurrent adds and
        /// keeps no order. A null filter throws.
        /// </summary>
        private IEnumerable<IVectorTileFeature> GetFilterPassed(Predicate<FilterData> filterForLayer, IList<IVectorTileFeature> input, Rectangle? visibleArea, bool allowParallelism)
        {
            if (filterForLayer == null)
            {
                throw new ArgumentNullException(nameof(filterForLayer));
            }
            // Um das Sichtbarkeitsfilter mit Parallelisierung effektiv zu machen, müssen 26ns++-CPU-Leistung zur Verfügung stehen, die dazu Zeit benötigt und Threadswitches hat.
            // Die Parallelisierung ist erst mit 500 Features deutlich schneller, macht also nur bei Umkreissuche Sinn.

            // klären, ob mit parallel Verarbeitung oder ohne
            int rtleft = 0;
            int rtRight = 0;
            int rtTop = 0;
            int rtBottom = 0;

            // Unpacking the rectangle into locals once keeps the per-feature bounds test free of
            // nullable access.
            bool doCheckVisible = visibleArea.HasValue;
            if (doCheckVisible)
            {
                Rectangle rt = visibleArea.Value;
                rtleft = rt.Left;
                rtRight = rt.Right;
                rtTop = rt.Top;
                rtBottom = rt.Bottom;
            }

            ConcurrentBag<IVectorTileFeature> results = new ConcurrentBag<IVectorTileFeature>();

            // Parameters and geometry type are written into the FilterData before the predicate
            // runs, so the filter reads the current feature's attributes.
            Func<IVectorTileFeature, ParallelLoopState, FilterData, FilterData> body = (IVectorTileFeature currentFeature, ParallelLoopState loop, FilterData filterData) =>
            {
                if (doCheckVisible)
                {
                    if (!IsFeatureVisible(currentFeature, rtleft, rtTop, rtRight, rtBottom))
                    {
                        return filterData;
                    }
                }

                // Wenn styleProps nur lokal vorhanden wäre, wäre die Filterauswertung mit Parallelisierung kaum aufzuwiegen, da auch sehr viele FeatureProperties verwaltet werden
                filterData.Parameters = currentFeature.Attributes;
                filterData.GeometryType = VectorTileRenderScriptingContextExtensions.FastToString(currentFeature.GeometryType);

                if (filterForLayer(filterData))
                {
                    results.Add(currentFeature);
                }

                return filterData;
            };

            if (!allowParallelism || input.Count < minCountForParallelism)
            {
                FilterData filterDataInitLash = default;
                foreach (IVectorTileFeature f in input)
                {
                    body(f, null, filterDataInitLash);
                }
            }
            else
            {
                // localInit gives each worker its own FilterData, so parallel workers never share
                // one; the empty localFinally discards it.
                Parallel.ForEach(input, () => default(FilterData), body, (finalResult) => { });
            }

            return results;
        }

        /// <summary>
        /// Width is the symbol size in world units and height follows the image aspect ratio, e.g.
        /// a 32×16 image gives half the width. Centre is the first placement position, warped into
        /// world coordinates. A missing image returns an empty box and point.
        /// </summary>
        internal static (RectangleF boundingBox, PointF center) GetRenderSymbolBoundingBox(VectorTileFeatureConversion.CoordinateTransformation warpTransformation, ImageSettings pointStyle, RenderFeatureArgs args)
        {
            if (pointStyle?.Image == null)
            {
                return (RectangleF.Empty , PointF.Empty);
            }

            float w = CSSPixelToWorldSize(pointStyle.Size, pointStyle.Unit, args.Graphics);

            SizeF extends = new(w, w * pointStyle.Image.Height / pointStyle.Image.Width);

            LabelPosition centerLabelPosition = GetPlacementPoints(args, pointStyle.LinearPlacementOptions).First();
            PointF center = warpTransformation(centerLabelPosition.Position.X, centerLabelPosition.Position.Y);

            RectangleF position = new(center.X - extends.Width / 2, center.Y - extends.Height / 2, extends.Width, extends.Height);

            return (position, center);
        }

        /// <summary>
        /// Returns null when the style has no image, which callers use to drop the symbol; padding
        /// is converted with the same unit rule as the size.
        /// </summary>
        private static DelayedSymbol RenderSymbol(ImageSettings pointStyle, RenderFeatureArgs args, bool outputTileInfos)
        {
            if (pointStyle?.Image == null)
            {
                return null;
            }

            (RectangleF boundingBox, PointF center) = GetRenderSymbolBoundingBox(args.WarpTransformation, pointStyle, args);

            float padding = CSSPixelToWorldSize(pointStyle.Padding, pointStyle.Unit, args.Graphics);

            DelayedSymbol concept = new(pointStyle, boundingBox, center, args, args.WarpTransformation, outputTileInfos, padding);

            return concept;
        }

        /// <summary>
        /// Pixel-unit values are scaled by the Point-to-World factor derived from DpiY and the
        /// current transform. Any other unit only triggers the assertion and is returned unchanged.
        /// </summary>
        public static float CSSPixelToWorldSize(float w, Units unit, IGraphics graphics)
        {
            if (unit == Units.Pixel)
            {
                float pixelInUnits = GraphicsUnitSupport.GetDestPerSrcUnits(GraphicsUnit.Point, GraphicsUnit.World, graphics.DpiY, graphics.Transform);
                w *= pixelInUnits;
            }
            else
            {
                // Basis 72 Punkte Pro Zoll = 96 px pro Zoll, entsprechend (w * 1/96): also mit 72 statt 96 wird weniger als 1mm Unterschied gemessen im Vergleich zu 25,4/96 = 2,6458333333333333333333333333333
                TraceHelper.Assert(false, "Der Rest muss noch implementiert werden!");
            }

            return w;
        }

        /// <summary>
        /// Font size is converted once and the placement points are materialised, but the Select
        /// stays lazy: every enumeration measures again, and callers that take only the first item
        /// measure only one.
        /// </summary>
        private static IEnumerable<DelayedText> RenderText(TextSettings textualStyle, RenderFeatureArgs args, bool outputTileInfos)
        {
            IGraphics g = args.Graphics;
            float fontSizeWorld = CSSPixelToWorldSize(textualStyle.Font.Size, textualStyle.Unit, g);
            float symbolSpaceWorld = textualStyle.SymbolSpace;

            LabelPosition[] resultsPre = GetPlacementPoints(args, textualStyle.LinearPlacementOptions).ToArray();

            IEnumerable<DelayedText> results = resultsPre.Select(label => RenderTextInner(textualStyle, args, outputTileInfos, label, g, fontSizeWorld, symbolSpaceWorld)).Where(d => d != null);

            return results;
        }

        /// <summary>
        /// Builds one delayed text for one placement position. The anchor position is warped into
        /// world coordinates, shifted by anchor and offset, and the text is measured with a
        /// world-unit font; labels wider than their feature return null.
        /// </summary>
        private static DelayedText RenderTextInner(TextSettings textualStyle, RenderFeatureArgs args, bool outputTileInfos, LabelPosition ptLabel, IGraphics g, float fontSize, float symbolSpacing)
        {
            StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();

            PointF pos = args.WarpTransformation(ptLabel.Position.X, ptLabel.Position.Y);

            format.LineAlignment = StringAlignment.Center;
            format.Alignment = textualStyle.HorizontalAlignment;

            // Tags Anchor UND Anchor sind NIE null

            var to = textualStyle.TextOffset;
            // TextOffset is in em units and is scaled by the font size: (0, 1.2) at size 10
            // becomes (0, 12).
            to = new PointF(to.X * fontSize, to.Y * fontSize);

            // Rotierung um den Winkel bis wertgerecht für diesen Teil des Pfades vom LabelPlacer errechnet:
            float labelAngle = -ptLabel.Angle;
            // The placement angle is negated before rotation.
            Rotation rotation = new(labelAngle);

            Font renderFont = textualStyle.Font.GetWithNewSize(fontSize, GraphicsUnit.World);

            SizeF textSize = g.MeasureString(textualStyle.Text, renderFont, pos, format);

            if (SkipLabelIfTooLargeForFeature(args, textualStyle.LinearPlacementOptions, textSize.Width))
            {
                return null;
            }

            float effectWidthWorld = CSSPixelToWorldSize(textualStyle.EffectWidth, textualStyle.Unit, g);
            float paddingWorld = CSSPixelToWorldSize(textualStyle.Padding, textualStyle.Unit, g);

            TraceHelper.Assert(effectWidthWorld < 150000);

            #region Tags.VariableAnchor, Tags.Anchor, Tags.RadialOffset
            // Only the first variable anchor is used.
            Anchors anchor = textualStyle.VariableAnchor.FirstOrDefault();

            // With a radial offset the text moves half its size plus offset times font size away
            // from the anchor side, e.g. a left anchor, width 40, size 10 and offset 0.5 shifts x
            // by 20 + 5. TextOffset is ignored in this branch.
            if (anchor != Anchors.None && textualStyle.RadialOffset > 0)
            {
                float offsetForAnchor = fontSize * textualStyle.RadialOffset;

                if (anchor.IsLeft())
                {
                    pos.X += textSize.Width / 2;
                    pos.X += offsetForAnchor;
                }
                else if (anchor.IsRight())
                {
                    pos.X -= textSize.Width / 2;
                    pos.X -= offsetForAnchor;
                }
                if (anchor.IsTop())
                {
                    pos.Y += textSize.Height / 2;
                    pos.Y += offsetForAnchor;
                }
                else if (anchor.IsBottom())
                {
                    pos.Y -= textSize.Height / 2;
                    pos.Y -= offsetForAnchor;
                }
            }
            else
            {
                // The fixed anchor shifts by half the text size plus TextOffset, but only on an
                // axis the anchor names; a centre anchor leaves the offset unapplied.
                anchor = textualStyle.Anchor;

                if (anchor.IsLeft())
                {
                    pos.X += (textSize.Width / 2) + to.X;
                }
                else if (anchor.IsRight())
                {
                    pos.X += -(textSize.Width / 2) + to.X;
                }
                if (anchor.IsTop())
                {
                    pos.Y += (textSize.Height / 2) + to.Y;
                }
                else if (anchor.IsBottom())
                {
                    pos.Y += -(textSize.Height / 2) + to.Y;
                }
            }

            #endregion Tags.VariableAnchor, Tags.Anchor, Tags.RadialOffset

            // The clip captured here is the graphics clip current when labels are built, not the
            // clip used for geometry.
            DelayedText concept = new(textualStyle.EffectBrush, effectWidthWorld, textSize, textualStyle.Text, format, pos, g.Clip, renderFont, textualStyle.Brush, ptLabel.Line, rotation, paddingWorld, labelAngle, outputTileInfos, symbolSpacing);

            return concept;
        }

        /// <summary>
        /// Applies only to Calculate placement with a known feature. The feature's bounds are
        /// warped at two corners and the text is dropped if wider than the larger side, e.g. a
        /// 30×80 box rejects a 100-wide text.
        /// </summary>
        private static bool SkipLabelIfTooLargeForFeature(RenderFeatureArgs args, LinearPlacementOptions placementOptions, float textWidthWorld)
        {
            if (placementOptions == null)
            {
                return false;
            }

            if (placementOptions.AutoPlacementLocation != AutoPlacementLocations.Calculate)
            {
                return false;
            }

            if (args.VectorTileFeature == null)
            {
                return false;
            }

            Rectangle featureBoundingBox = args.VectorTileFeature.Bounds;
            PointF northWestTransformed = args.WarpTransformation(featureBoundingBox.Left, featureBoundingBox.Top);
            PointF southEastTransformed = args.WarpTransformation(featureBoundingBox.Right, featureBoundingBox.Bottom);

            float maxFeatureExtend = Math.Max(Math.Abs(southEastTransformed.X - northWestTransformed.X), Math.Abs(southEastTransformed.Y - northWestTransformed.Y));

            return textWidthWorld > maxFeatureExtend;
        }

        /// <summary>
        /// A null pen, such as an absent outline, draws nothing.
        /// </summary>
        private static void RenderLine(RenderFeatureArgs e, Pen pen)
        {
            if (pen == null)
            {
                return;
            }

            e.Graphics.DrawPath(pen, e.Path);
        }

        private static void RenderArea(RenderFeatureArgs e, Brush brush)
        {
            if (brush == null)
            {
                return;
            }
            e.Graphics.FillPath(brush, e.Path);
        }

        /// <summary>
        /// Fills the whole quad polygon rather than the clip bounds, so a rotated quad stays exact;
        /// the temporary path is disposed afterwards.
        /// </summary>
        private static void RenderBackground(IGraphics graphics, ImageCorners area, Brush brush)
        {
            if (brush == null)
            {
                return;
            }

            using var gp = graphics.DrawingFactory.CreateGraphicsPath();
            gp.AddPolygon(area.Points);

            graphics.FillPath(brush, gp);
        }

        /// <summary>
        /// Builds an affine matrix from the square tile extent to a parallelogram; unlike the
        /// bilinear warp it is exact only when the destination is a parallelogram.
        /// </summary>
        private static Matrix GetTransform(ParallelogramF destinationRect, IVectorTileLayer tileLayer)
        {
            RectangleF tileExtend = new((PointF)Point.Empty, new SizeF(tileLayer.Extent, tileLayer.Extent));
            Matrix warp = new ParallelogramF(tileExtend).GetTransformation(destinationRect);

            return warp;
        }

        /// <summary>
        /// Points become inches and then device pixels via DpiY, and dividing by the vertical scale
        /// of the transform gives world units: 12 pt is 1/6 inch, 16 pixels at 96 dpi, and 8 world
        /// units when M22 is 2.
        /// </summary>
        private static float ToWorldSize(float w, Units unit, RenderFeatureArgs e)
        {
            if (unit == Units.Pixel)
            {
                // 0 Punkte = (w / 72) Zoll mit 96 Pixel / Zoll
                w = SizeFloatConverter.ChangeUnit(w, GraphicsUnit.Point, GraphicsUnit.Inch) * e.Graphics.DpiY / Math.Abs(e.Graphics.Transform.M22);
            }
            else
            {
                TraceHelper.Assert(false, "Der Rest muss noch implementiert werden!");
            }

            return w;
        }

        private static float GetAngle(bool useAngle, float calculatedAngle)
        {
            // Für Linien: wenn false, Winkel ist 0, Text ist waagerecht ausgerichtet
            // Für Punkte: Winkel ist 0, Text ist waagerecht ausgerichtet
            float angle = 0;
            // When the angle is not used, labels stay horizontal.
            if (!useAngle)
            {
                return angle;
            }

            angle = (float)((double)calculatedAngle).ToDegrees();

            // Die Winkel sollen nicht senkrecht auf dem Kopf stehen...
            if (angle < -90)
            {
                // Angles are folded into -90..90 so text is never upside down: 120° becomes -60°
                // and -135° becomes 45°.
                angle += 180;
            }

            if (angle > 90)
            {
                angle -= 180;
            }

            return angle;
        }

        /// <summary>
        /// Liefert die Positionen, an denen Symbole/Text angebracht werden können.
        /// </summary>
        private static IEnumerable<LabelPosition> GetPlacementPoints(RenderFeatureArgs e, LinearPlacementOptions linearPlacementOptions)
        {
            if (e.VectorTileFeature.GeometryType == GeometryType.LineString)
            {
                // Labels follow the line's angle only with Calculate placement; otherwise they
                // stay horizontal.
                bool anschmiegen = false;
                float labellingDistance = 0f;
                if ((linearPlacementOptions != null) && (e.Graphics != null))
                {
                    anschmiegen = linearPlacementOptions.AutoPlacementLocation == AutoPlacementLocations.Calculate;
                    labellingDistance = Renderer.CSSPixelToWorldSize(linearPlacementOptions.Repeat, linearPlacementOptions.Unit, e.Graphics);
                }

                using PolyPolylineF polyPolyline = VectorTileFeatureConversion.ToPolyPolylineF(e.VectorTileFeature.Geometry);
                IEnumerable<PolylineF> pl = polyPolyline.Polylines;

                // Without a repeat distance, only the polyline whose centroid lies closest to the
                // bounding-box centre is labelled.
                if (labellingDistance <= 0)
                {
                    pl = new[] { polyPolyline.Polylines.WhereMin(_pl => _pl.Centroid.DistanceTo(polyPolyline.BoundingBox.Center)) };
                }

                foreach (PolylineF polyline in pl)
                {
                    // Each position along a polyline carries its point, the folded angle and the
                    // polyline's points for later placement.
                    IEnumerable<LabelPosition> resultPre = from pos in polyline.Length.GetAmountsFromLength(labellingDistance)
                                                           let pt = polyline.GetPointOnLine((float)pos)
                                                           let angle = Renderer.GetAngle(anschmiegen, (float)polyline.GetAngleAt((float)pos))
                                                           select new LabelPosition(pt, angle, polyline.Points);
                    foreach (LabelPosition label in resultPre)
                    {
                        yield return label;
                    }
                }

            }

            if (e.VectorTileFeature.GeometryType == GeometryType.Point)
            {
                // Keine Winkel bei Punkten, da rotation auf dem Bild bzw einer komplex gerendeten Grafik (wenn nötig)

                var pt = e.VectorTileFeature.Bounds.GetCenter();
                // Points use their bounding-box centre and never rotate.
                yield return new LabelPosition(new PointF(pt.X, pt.Y), 0f);
            }

            if (e.VectorTileFeature.GeometryType == GeometryType.Polygon)
            {
                // Die Rotation auf dem Bild bzw. einer komplex gerenderten Grafik (wenn nötig)
                IEnumerable<PointF> pts = e.VectorTileFeature.Geometry.First().Select(_pt => new PointF(_pt));
                // Only the first ring of the polygon is used to find an inner point, so holes are
                // not considered.
                PointF pt = new PolygonF(pts.ToArray()).InnerPoint;
                yield return new LabelPosition(new PointF(pt.X, pt.Y), 0f);
            }
        }

        /// <summary>
        /// Fills args.PickResults with features under args.Point. Styles and tile layers are walked
        /// in reverse, so the topmost drawn style is tested first and appears first. A null tile
        /// leaves PickResults untouched.
        /// </summary>
        public void GetFeaturesAt(PickArgs args)
        {
            List<PickResult> possibleResults = new List<PickResult>();
            List<PickResult> verifiedResults = new List<PickResult>();
            IVectorTile vectorTile = args.VectorTile;
            if (args.VectorTile == null)
            {
                return;
            }

            Zoom zoomLevel = args.RenderContext.ZoomLevel;

            // Sehr seltsames, Ergebnis: die Koordinaten sind um ca. 0,2 versetzt, aber eigentlich muss das Ergebnis dann extrapoliert werden!
            // Tetsfall: 2022/53/8/37/15/nan.pbf mit Mittwaldbrücke
            (double horizRatio, double vertRatio) = BilinearInterpolationF.InverseInterpolate(args.Point,
                args.DestinationQuad.NorthWest, args.DestinationQuad.NorthEast, args.DestinationQuad.SouthEast,
                args.DestinationQuad.SouthWest);

            // The click is expressed as bilinear ratios of the destination quad, and these ratios
            // are reused for every tile layer.
            TraceHelper.Assert(!double.IsNaN(horizRatio) && !double.IsNaN(horizRatio));

            IEnumerable<Layer> stylesOriginal = StyleGenerator.GetAllLayerStyles();
            VectorTileRenderScriptingContext context = new VectorTileRenderScriptingContext(zoomLevel, args.RenderContext.Maßstab);

            List<PickResult> results = new List<PickResult>();

            foreach (Layer layerStyle in stylesOriginal.Reverse())
            {
                if (!HandleStyle(layerStyle, passInvisible: false)) // direkt per Style
                {
                    continue;
                }

                if (!StyleGenerator.PassesZoom(layerStyle, zoomLevel.Display))
                {
                    continue;
                }

                Predicate<FilterData> filterForLayer = StyleGenerator.GetFilterForLayer(layerStyle);

                foreach (IVectorTileLayer layer in args.VectorTile.Layers.Reverse())
                {
                    // Here SourceLayer must equal the layer name exactly; an empty SourceLayer
                    // matches no layer during picking.
                    if (layerStyle.SourceLayer != layer.Name)
                    {
                        continue;
                    }

                    Rectangle srcTileExtend = layer.GetViewport();
                    VectorTileFeatureConversion.CoordinateTransformation warpTransformation = GetWarpTransformation(args.DestinationQuad, srcTileExtend);
                    context.SetLayer(layer.Name);

                    // Problem: nur sensitiven Bereich selektieren!
                    uint x = (uint)(layer.Extent * horizRatio);
                    uint y = (uint)(layer.Extent * vertRatio);

                    // Bereich des eingehenden Mausklicks ist 10pt im Standardzoomlevel, bzw. 0,25mm.
                    // Die Koordinaten müssen in das Koordinatenformat des Vektortiles umgewandelt werden, die mit ca. 0,1mm intern Punktgenau erhältlich sind.
                    // Zoom-invariante Suche ist zu langsam: 20 Mio Punkte in der Suche durchsuchen ist zu langsam, selbst wenn man Test-Ausnahmen schnell ausgeklammert sind.
                    // 10 pt = 96 / 72 * 10 = 0,1 Zoll * reale Breite (10m) / Bildschirmbreite vs lokale Größe des Vektortiles (ett. 100m), 50% = 10m * 0,1m / 100m*50%
                    // real m/px * latitude-convert/360° * dpi * (1/72) pt/inch * Bild-m/m * 50%

                    // Bereich des eingehenden Mausklicks ist 10pt im Standardzoomlevel, bzw. 0,25mm.
                    float _10pt = 10f / Math.Abs(args.RenderContext.OutputScale.Height);
                    // Tolerance is a 10-unit radius in output scale converted into tile units.
                    // OutputScale height 2 gives 5 world units; a quad 256 high over extent 4096
                    // gives 0.0625 per tile unit, so the tolerance is 80 units, at least 1.
                    float ptToVect = Math.Abs(warpTransformation(layer.Extent, layer.Extent).Y - warpTransformation(0, 0).Y) / layer.Extent;
                    int tolerance = Math.Max(1, (int)(_10pt / ptToVect));

                    // Square around the clicked tile position; GetFilterPassed uses it to
                    // pre-select features whose bounds touch it.
                    Rectangle filterArea = Rectangle.FromLTRB((int)x - tolerance, (int)y - tolerance, (int)x + tolerance, (int)y + tolerance);
                    bool useParallelComputing = BriveVik.Geometry.Config.UseParallelComputing;
                    IEnumerable<IVectorTileFeature> features = GetFilterPassed(filterForLayer, layer.VectorTileFeatures, filterArea, useParallelComputing);
                    foreach (IVectorTileFeature feature in features)
                    {
                        context.SetFeature(feature);
                        PickResult possibleResult = new PickResult { Feature = feature, Layer = layer, MatchedStyle = layerStyle.ID, TileToOutputTransform = warpTransformation };
                        PolyPolygonF area = GetSensitiveArea(feature, warpTransformation, layerStyle, context, StyleGenerator?.SpritesManager, args.RenderContext.OutputScale);
                        if (area == null)
                        {
                            // nichts verdächtiges..
                            continue;
                        }

                        // The precise test uses the sensitive area in world coordinates; a miss
                        // disposes the area, a hit keeps it on the result.
                        if (!area.Contains(args.Point))
                        {
                            area.Dispose();
                            continue;
                        }

                        possibleResult.SensitiveArea = area;

                        results.Add(possibleResult);
                    }
                }
            }

            args.PickResults = results;
        }

        /// <summary>
        /// Builds the hit-test area of one feature in world coordinates. Lines become polygons
        /// built from each polyline with the style's line width, or 0 when none is defined. Symbols
        /// get a square per placement position. Closed polygon paths are used as they are. Any
        /// other case returns null.
        /// </summary>
        private static PolyPolygonF GetSensitiveArea(IVectorTileFeature feature, VectorTileFeatureConversion.CoordinateTransformation coordinateTransformation,
            Layer layer, VectorTileRenderScriptingContext context, SpritesManager spritesManager, SizeF outputScale)
        {
            // Stimmt die Geometrie für diesen Filter?
            VectorTileFeatureConversion.GraphicsPathResult tup = VectorTileFeatureConversion.ToGraphicsPath(feature, coordinateTransformation, WinformsFactory.Default);
            if (tup.GraphicsPath == null)
            {
                return null;
            }

            // check geometry
            if (layer.IsLine)
            {
                float width = layer.Paint?.LineWidth?.GetValue(context.ZoomLevel, context.FeatureProperties) ?? 0;
                PolyPolylineF line = new(tup.GraphicsPath);
                PolyPolygonF geoLine = new PolyPolygonF();
                foreach (PolylineF polyline in line.Polylines)
                {
                    PolygonF poly = new(polyline.Points, width);
                    geoLine.Add(poly);
                }

                return geoLine;
            }

            if (spritesManager != null && layer.IsSymbol)
            {
                ImageSettings pointStyle = new ImageSettingsGenerator(layer, context.ZoomLevel, colorTranslation: null, spritesManager, context).MakeImageSettings(context);

                if (pointStyle != null)
                {
                    RenderFeatureArgs conversion = new(
                        context.Layer,
                        graphics: null, // egal hier
                        coordinateTransformation,
                        context.FeatureProperties,
                        tup.GraphicsPath,
                        tup.IsClosed,
                        context,
                        feature);

                    // TileRenderer.RenderSymbol:
                    float dpiY = 96;

                    // Size is taken as points at a fixed 96 dpi and divided by the output scale:
                    // 12 pt gives 16 pixels, and 8 world units at scale 2.
                    float widthDest = SizeFloatConverter.ChangeUnit(pointStyle.Size, GraphicsUnit.Point, GraphicsUnit.Inch) * dpiY / Math.Abs(outputScale.Height);
                    PolyPolygonF positions = new();
                    IEnumerable<LabelPosition> labelPoints = GetPlacementPoints(conversion, pointStyle.LinearPlacementOptions);
                    foreach (LabelPosition location in labelPoints)
                    {
                        PointF screenPosition = coordinateTransformation(location.Position.X, location.Position.Y);
                        RectangleF box = RectangleF.CreateCenteredOn(screenPosition, widthDest, widthDest);
                        positions.Add((PolygonF)box);
                    }

                    return positions;
                }
            }

            else if (layer.IsPolygon && tup.IsClosed)
            {
                return new PolyPolygonF(tup.GraphicsPath);
            }

            return null;
        }
        #endregion Private Methods
        #region IErrorState Members

        /// <summary>
        /// True once any style has failed in some render call on this instance.
        /// </summary>
        public bool HasErrors()
        {
            return _occuredErrors.Count > 0;
        }

        public IEnumerable<ErrorStateItem> GetErrors()
        {
            return _occuredErrors;
        }

        /// <summary>
        /// Records one Error-severity entry whose text names the failing style ID, or the Unknown
        /// resource text when the style or its ID is null.
        /// </summary>
        private void AddError(Exception ex, Layer currentLayer)
        {
            const string message = "Ungültige Stildefinition";
            ErrorStateItem entry = new(this, ErrorSeverity.Error, string.Format(Resources.ErrRenderingWithStyle0, currentLayer?.ID ?? $"({ Resources.Unknown })"), message);
            _occuredErrors.Add(entry);
        }

        #endregion IErrorState Members
    }
}
