/*
 * Draws the tiles of a lazily created tile provider into the map view, either as georeferenced
 * raster images or as vector tiles rendered with a Mapbox style. Property setters forward their
 * values to the provider, clear its cache when the tiling changes and request a redraw. The
 * provider's tile-available callback queues a redraw on the UI thread. Each draw pass computes the
 * output scale, asks the provider for a zoom level and the covering tiles, draws each tile, and
 * then draws deferred labels and symbols. The vector tiles of the latest pass are remembered so
 * that hit tests can reread the tile under a point and pick features with the same render context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Maps.Layout.Drawing;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.OgcApi.Tiles.ImageSources;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using BriveVik.Maps.VectorTiles.Graphics;
using BriveVik.Maps.VectorTiles.IO;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Events;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.Internal;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    using TileCorners = BriveVik.Maps.Providers.OgcApi.Tiles.ImageCorners;
    using TraceHelper = BriveVik.Common.Logging.TraceHelper;
    using GeoImageCorners = BriveVik.Maps.Providers.OgcApi.Tiles.GeoImageCorners;
    using TileSystem = BriveVik.Maps.Providers.OgcApi.Tiles.TileSystem;
    using ImageAttributes = BriveVik.Drawing.Imaging.ImageAttributes;

    /// <summary>
    /// Ergebnis der Trefferprüfung auf den Features einer Vektorkachel: die getroffene Kachel und
    /// die Features, deren sensitiver Bereich den Punkt enthält.
    /// </summary>
    public class TileFeaturesAtResult
    {
        public TileFeaturesAtResult(FileTileSource tileSource, IEnumerable<PickResult> pickResults)
        {
            TileSource = tileSource;
            // A null pick result sequence becomes an empty one, so callers can enumerate
            // PickResults without a null check.
            PickResults = pickResults ?? Enumerable.Empty<PickResult>();
        }

        public FileTileSource TileSource { get; }

        public IEnumerable<PickResult> PickResults { get; }
    }

    /// <summary>
    /// Ebene, die die Kacheln eines <see cref="TileSetRasterProvider"/> (Raster- oder Vektorkacheln)
    /// in den Kartenausschnitt zeichnet. Vektorkacheln werden über den <see cref="Renderer"/> mit dem
    /// eingestellten Mapbox-Stil ausgegeben.
    /// </summary>
    public abstract class TileSetRasterLayer : RasterLayer
    {
        /// <summary>Eine zuletzt gezeichnete Kachel, für die Trefferprüfung.</summary>
        private class DrawnTile
        {
            /// <summary>
            /// The downloaded file; a hit test reads the vector tile from it again instead of
            /// keeping the parsed tile.
            /// </summary>
            public FileTileSource TileSource;
            /// <summary>
            /// The tile's corners in the output coordinate system, used for the containment test
            /// against the hit point.
            /// </summary>
            public TileCorners DestinationQuad;
            /// <summary>
            /// The render context shared by every tile of the same draw pass.
            /// </summary>
            public RenderContext RenderContext;
        }

        /// <summary>
        /// Created on first access to ImageProvider and set back to null by Dispose.
        /// </summary>
        private TileSetRasterProvider m_provider;
        private IMapBoxStyleGenerator m_styleGenerator = NullMapBoxStyleGenerator.Instance;
        private StyleTypes m_styleTypeFilter = StyleTypes.All;
        private bool m_bStyleEditedByUser;
        /// <summary>
        /// Holds the sentinel until a draw pass gets a valid zoom level; later passes that bail out
        /// leave it unchanged.
        /// </summary>
        private int m_nLastUsedZoomlevel = TileSetRasterProvider.ZOOMLEVEL_INVALID;
        /// <summary>
        /// Replaced by a new list at the start of each draw pass, not cleared, so it only holds the
        /// vector tiles of the latest pass.
        /// </summary>
        private List<DrawnTile> m_drawnTiles = new List<DrawnTile>();

        protected TileSetRasterLayer()
        {
        }

        /// <summary>Erzeugt den Kachellieferanten der Ebene.</summary>
        protected abstract TileSetRasterProvider CreateProvider();

        /// <summary>
        /// Der Kachellieferant; wird beim ersten Zugriff über <see cref="CreateProvider"/> erzeugt.
        /// </summary>
        [Browsable(false)]
        public new TileSetRasterProvider ImageProvider
        {
            get
            {
                // After disposal no new provider is created, so the getter returns null.
                if (m_provider == null && !m_Disposed)
                {
                    m_provider = CreateProvider();
                    // A subclass may return null; the callback is hooked only onto a real
                    // provider.
                    if (m_provider != null)
                        m_provider.TileAvailable = OnTileAvailable;
                }
                return m_provider;
            }
        }

        private void OnTileAvailable(object sender, TileAvailableEventArgs e)
        {
            // Kommt aus dem Download-Thread: neu zeichnen im UI-Thread (der Deferrer nimmt nur
            // Aufträge des UI-Threads an).
            BriveVik.Common.Threading.Invoker.BeginInvoke(() => Deferrer.EnqueueDeferredAction(Invalidate));
        }

        public override void Dispose()
        {
            if (m_provider != null)
            {
                // The callback is detached before disposing, so the provider no longer refers to
                // this layer's handler.
                m_provider.TileAvailable = null;
                m_provider.Dispose();
                m_provider = null;
            }
            // Drops the drawn tiles and the render contexts they reference.
            m_drawnTiles = new List<DrawnTile>();
            base.Dispose();
        }

        #region Properties

        [Browsable(false)]
        public TileSystem TileSystem
        {
            get { return ImageProvider.TileSystem; }
            set
            {
                // Compares by reference, so an equal but distinct TileSystem instance still clears
                // the cache and redraws.
                if (ReferenceEquals(ImageProvider.TileSystem, value))
                    return;
                // The change event is raised before assignment and carries the old and the new
                // value.
                RaisePropertyChanged("TileSystem", ImageProvider.TileSystem, value);
                ImageProvider.TileSystem = value;
                // Cached tiles belong to the old tiling scheme, so the cache is cleared before the
                // redraw.
                ImageProvider.ClearCache();
                Invalidate();
            }
        }

        [Browsable(false)]
        public virtual TileFormats TileFormat
        {
            get { return ImageProvider.TileFormat; }
            set
            {
                if (ImageProvider.TileFormat == value)
                    return;
                RaisePropertyChanged("TileFormat", ImageProvider.TileFormat, value);
                ImageProvider.TileFormat = value;
                // A different format changes what the cached tile files contain, so the cache is
                // cleared here as well.
                ImageProvider.ClearCache();
                Invalidate();
            }
        }

        /// <summary>Gibt an, ob der Provider Vektorkacheln liefert.</summary>
        public bool IsVectorTileLayer()
        {
            // Null-safe: after disposal the provider is null and the layer counts as a non-vector
            // layer.
            return ImageProvider != null && ImageProvider.TileFormat == TileFormats.Vector;
        }

        [Browsable(false)]
        public bool UseCache
        {
            get { return ImageProvider.UseCache; }
            set
            {
                // Switching caching on or off does not clear the cache; only a redraw is
                // requested.
                if (ImageProvider.UseCache == value)
                    return;
                RaisePropertyChanged("UseCache", ImageProvider.UseCache, value);
                ImageProvider.UseCache = value;
                Invalidate();
            }
        }

        [Browsable(false)]
        public bool OutputTileInfos
        {
            get { return ImageProvider.OutputTileInfos; }
            set
            {
                if (ImageProvider.OutputTileInfos == value)
                    return;
                RaisePropertyChanged("OutputTileInfos", ImageProvider.OutputTileInfos, value);
                // CreateRenderer copies this flag into each new Renderer, so it takes effect from
                // the next draw pass and the next hit test.
                ImageProvider.OutputTileInfos = value;
                Invalidate();
            }
        }

        /// <summary>Verschiebung der automatisch berechneten Zoomstufe (positiv: feiner).</summary>
        [Browsable(false)]
        public int AutomaticZoomShift
        {
            get { return ImageProvider.AutomaticZoomShift; }
            set
            {
                if (ImageProvider.AutomaticZoomShift == value)
                    return;
                RaisePropertyChanged("AutomaticZoomShift", ImageProvider.AutomaticZoomShift, value);
                ImageProvider.AutomaticZoomShift = value;
                // A shifted zoom level selects other tiles, so the cached ones are discarded.
                ImageProvider.ClearCache();
                Invalidate();
            }
        }

        /// <summary>Der Mapbox-Stil, mit dem Vektorkacheln gezeichnet werden.</summary>
        [Browsable(false)]
        public IMapBoxStyleGenerator StyleGenerator
        {
            get { return m_styleGenerator; }
            set
            {
                // Null is normalized to the null generator so the field is never null; assigning
                // null while the null generator is set is a no-op.
                value = value ?? NullMapBoxStyleGenerator.Instance;
                if (ReferenceEquals(m_styleGenerator, value))
                    return;
                RaisePropertyChanged("StyleGenerator", m_styleGenerator, value);
                m_styleGenerator = value;
                Invalidate();
            }
        }

        /// <summary>Gibt an, ob der Stil vom Benutzer bearbeitet wurde (und nicht neu geladen werden darf).</summary>
        [Browsable(false)]
        public bool IsStyleEditedByUser
        {
            get { return m_bStyleEditedByUser; }
            set
            {
                if (m_bStyleEditedByUser == value)
                    return;
                RaisePropertyChanged("IsStyleEditedByUser", m_bStyleEditedByUser, value);
                // Only stored and serialized; drawing does not depend on it, so no redraw is
                // requested.
                m_bStyleEditedByUser = value;
            }
        }

        /// <summary>Die Darstellungsarten der Vektorkacheln, die gezeichnet werden.</summary>
        [Browsable(false)]
        public StyleTypes StyleTypeFilter
        {
            get { return m_styleTypeFilter; }
            set
            {
                if (m_styleTypeFilter == value)
                    return;
                RaisePropertyChanged("StyleTypeFilter", m_styleTypeFilter, value);
                m_styleTypeFilter = value;
                // CreateRenderer passes the filter to each Renderer; the redraw applies it.
                Invalidate();
            }
        }

        /// <summary>Die zuletzt beim Zeichnen verwendete Zoomstufe, sonst <paramref name="defaultValue"/>.</summary>
        public int GetLastUsedZoomlevel(int defaultValue)
        {
            // Example: GetLastUsedZoomlevel(10) returns 10 before any successful pass; after a
            // pass at zoom 14 it returns 14, even if later passes return early.
            return m_nLastUsedZoomlevel == TileSetRasterProvider.ZOOMLEVEL_INVALID ? defaultValue : m_nLastUsedZoomlevel;
        }

        #endregion

        #region Vektorkacheln

        /// <summary>Liest die Vektorkachel aus der heruntergeladenen Datei.</summary>
        protected virtual IVectorTile CreateTile(FileTileSource fis, PaintState paintState)
        {
            // Called again for every draw and every hit test; hit tests pass a null paint state.
            return fis.CreateTile();
        }

        /// <summary>
        /// Liefert die Bitmap-Zwischenspeicherung einer Vektorkachel; null zeichnet direkt.
        /// </summary>
        protected virtual CachedBitmapDrawing GetCachedBitmapDrawing(FileTileSource fis, PaintArgs paintArgs, TileCorners imageCorners)
        {
            // Null makes DrawVectorTile draw straight onto the output graphics; an override
            // returning an object gets the Begin/End calls made there.
            return null;
        }

        private Renderer CreateRenderer()
        {
            // A new renderer per call picks up the current style generator, type filter and
            // tile-info flag.
            var renderer = new Renderer();
            renderer.StyleGenerator = StyleGenerator;
            renderer.StyleTypeFilter = StyleTypeFilter;
            renderer.OutputTileInfos = ImageProvider.OutputTileInfos;
            return renderer;
        }

        /// <summary>
        /// Sucht in der zuletzt gezeichneten Vektorkachel unter dem Punkt die getroffenen Features;
        /// null, wenn keine Vektorkachel an dieser Stelle gezeichnet wurde.
        /// </summary>
        public TileFeaturesAtResult GetTileFeaturesAt(HitTestArgs args)
        {
            // Raster tiles carry no features, so only vector layers are searched.
            if (!IsVectorTileLayer())
                return null;
            // Tiles drawn later lie on top, so where quads overlap at their edges the last one
            // containing the point wins.
            DrawnTile tile = m_drawnTiles.LastOrDefault(_t => _t.DestinationQuad.Contains(args.Point));
            if (tile == null)
                return null;
            // The tile is reread from its file with a null paint state, because the hit test runs
            // outside a draw pass.
            IVectorTile vt = CreateTile(tile.TileSource, null);
            if (vt == null)
                return null;
            var pickArgs = new PickArgs(vt, args.Point, tile.DestinationQuad, tile.RenderContext);
            // GetFeaturesAt fills pickArgs.PickResults, which is read on the next line.
            CreateRenderer().GetFeaturesAt(pickArgs);
            return new TileFeaturesAtResult(tile.TileSource, pickArgs.PickResults);
        }

        #endregion

        #region Zeichnen

        /// <summary>
        /// Maßstab der Ausgabe als Faktor (Meter auf dem Ausgabegerät je Meter in der Natur).
        /// </summary>
        private double CalcOutputScale(IGraphics g, GeographicArea area)
        {
            // Example: 2 pixels per coordinate at 96 dpi gives 2 / 96 × 0.0254 ≈ 0.000529 device
            // metres per coordinate; with 1 coordinate per metre the factor is 0.000529, about
            // 1:1890.
            double pixelPerCoord = g.Transform.GetScaleAvg();
            // A DPI of zero or less falls back to 96.
            double dpi = g.DpiX > 0 ? g.DpiX : 96.0;
            double metersOnDevicePerCoord = pixelPerCoord / dpi * 0.0254;
            return metersOnDevicePerCoord * area.CoordinatesPerMeter;
        }

        protected override void internalDrawContent(PaintArgs e)
        {
            // Die Basisklasse zeichnet nur ihren eigenen (hier nicht gesetzten) Bildlieferanten.
            base.internalDrawContent(e);

            var drawnTiles = new List<DrawnTile>();
            // The list is swapped in before any early return, so an aborted pass leaves an empty
            // list and hit tests find nothing.
            m_drawnTiles = drawnTiles;

            TileSetRasterProvider provider = ImageProvider;
            GeographicArea area = this.GeographicArea;
            if (provider == null || area == null || SpatialReference.IsNullOrEmpty(area.ProjectionSettings))
                return;

            IGeoBounds covered = this.CalcCoveredArea(e);
            if (covered == null)
                return;
            // The covered area is converted to WGS84 only to test whether it is empty.
            RectangleF rtCovered = covered.ToRectangle(SpatialReference.LatLonWGS84);
            if (rtCovered.IsEmpty)
                return;

            double outputScale = CalcOutputScale(e.Graphics, area);
            // The negated comparison also rejects NaN, not only zero and negative factors.
            if (!(outputScale > 0))
                return;

            var args = new GetTilesArgs(covered, outputScale, this);
            // Druck und Export warten auf alle Kacheln, die Bildschirmausgabe zeichnet nach.
            args.WaitForCompletion = e.DrawAction != DrawAction.DrawNormal;
            Zoom zoom = provider.CalcZoomlevel(args);
            // Without a valid zoom level nothing is drawn and the last used zoom level is kept.
            if (zoom.Tile == TileSetRasterProvider.ZOOMLEVEL_INVALID)
                return;
            m_nLastUsedZoomlevel = zoom.Tile;

            SpatialReference outputSystem = area.ProjectionSettings;
            bool bVector = provider.TileFormat == TileFormats.Vector;

            // Image attributes apply only to raster images; they are disposed in the finally
            // block.
            ImageAttributes attr = bVector ? null : this.CreateImageAttributes();
            ReferencedImageRenderer imageRenderer = new ReferencedImageRenderer { BlowUpOutput = BlowUpOutput };
            Renderer vectorRenderer = bVector ? CreateRenderer() : null;
            // One context serves all tiles of the pass and is stored with each drawn tile; Maßstab
            // is the scale denominator, about 1890 in the example above.
            RenderContext renderContext = bVector
                ? new RenderContext
                {
                    Maßstab = outputScale > 0 ? 1.0 / outputScale : 0,
                    ZoomLevel = zoom,
                    OutputScale = new SizeF(MatrixExtensions.GetScaleX(e.Graphics.Transform), MatrixExtensions.GetScaleY(e.Graphics.Transform))
                }
                : null;
            // Collects the deferred items of all tiles so they are drawn after every tile's areas.
            DelayedItemsContainer delayedItems = bVector ? new DelayedItemsContainer() : null;

            try
            {
                // BeginDrawTiles is paired with EndDrawTiles in the finally block, which also runs
                // if fetching the tiles throws.
                provider.BeginGetTiles();
                provider.BeginDrawTiles();
                // The tile sequence is materialized into a list before any tile is drawn.
                foreach (TileResult tr in provider.GetTiles(args).ToList())
                {
                    IGeographicRasterImageTile tile = tr?.Tile;
                    // Entries without a tile, a source or corners are skipped instead of failing
                    // the pass.
                    if (tile == null || tile.TileSource == null || tile.ImageCorners == null)
                        continue;
                    // A failing tile is logged, and the remaining tiles are still drawn.
                    try
                    {
                        if (bVector)
                            DrawVectorTile(e, tile, outputSystem, vectorRenderer, renderContext, delayedItems, drawnTiles);
                        else
                            DrawRasterTile(e, tile, outputSystem, attr, imageRenderer);
                    }
                    catch (Exception x)
                    {
                        TraceHelper.TraceError(x);
                    }
                }

                // Beschriftungen und Symbole aller Kacheln zuletzt, damit sie über den Flächen liegen.
                if (delayedItems != null)
                {
                    // Deferred items go onto the output graphics, even for tiles rendered into a
                    // cached bitmap.
                    foreach (IDelayedDrawing item in delayedItems)
                        item.Draw(e.Graphics);
                }
            }
            finally
            {
                provider.EndDrawTiles();
                if (attr != null)
                    attr.Dispose();
            }
        }

        private void DrawRasterTile(PaintArgs e, IGeographicRasterImageTile tile, SpatialReference outputSystem,
            ImageAttributes attr, ReferencedImageRenderer renderer)
        {
            // A new image is created for each draw and disposed in the finally block.
            IImage img = tile.TileSource.ToImage(ImageProvider.DrawingFactory);
            if (img == null)
                return;
            try
            {
                DrawReferencedImageModes mode = this.GetDrawReferencedImageMode();
                DrawReferencedImageArgs args = new DrawReferencedImageArgs();
                args.Graphics = e.Graphics;
                args.Image = img;
                args.ImageCorners = tile.ImageCorners;
                args.OutputSystem = outputSystem;
                args.ImageAttributes = attr;
                // The screen draws fast at low quality; printing and export use high quality.
                args.Quality = e.DrawAction == DrawAction.DrawNormal ? Quality.Low : Quality.High;
                args.Use4PunktReferenzierung = mode == DrawReferencedImageModes.FourPointWarp;
                // The tile is treated as transparent when drawn over, when attributes are applied,
                // or when its pixel format is transparent; the palette is fetched only if that
                // check needs it.
                args.ImageHasTransparency = mode == DrawReferencedImageModes.DrawOver
                    || attr != null
                    || RasterLayerHelper.IsTransparentPixelFormat(img.PixelFormat, () => img.Palette);
                args.AllowSplitting = true;
                renderer.DrawReferencedImage(args);
            }
            finally
            {
                img.Dispose();
            }
        }

        private void DrawVectorTile(PaintArgs e, IGeographicRasterImageTile tile, SpatialReference outputSystem,
            Renderer renderer, RenderContext renderContext, DelayedItemsContainer delayedItems, List<DrawnTile> drawnTiles)
        {
            // Only file-backed tile sources are drawn as vector tiles; other sources are skipped
            // silently.
            FileTileSource fis = tile.TileSource as FileTileSource;
            if (fis == null)
                return;

            TileCorners quad = tile.ImageCorners.ToImageCorners(outputSystem);
            // Empty or invalid corners are rejected before the tile file is read.
            if (quad.IsEmpty || !quad.IsValid)
                return;

            IVectorTile vt = CreateTile(fis, e.State);
            if (vt == null)
                return;

            // The tile is registered for hit tests before drawing, so it stays hittable even when
            // it comes from the bitmap cache.
            drawnTiles.Add(new DrawnTile { TileSource = fis, DestinationQuad = quad, RenderContext = renderContext });

            CachedBitmapDrawing cache = GetCachedBitmapDrawing(fis, e, quad);
            // With a cache, Begin returns the graphics to render into, or null when the cached
            // bitmap has already been drawn.
            IGraphics g = cache == null ? e.Graphics : cache.Begin(e.Graphics, quad.Bounds);
            if (g == null)
                return; // aus dem Bitmap-Cache gezeichnet
            try
            {
                var ra = new RenderArgs(g, vt, quad, renderContext);
                renderer.RenderAllLayers(ra, e);
                // The labels and symbols of this tile are kept for the final pass in
                // internalDrawContent.
                delayedItems.Add(ra.DelayedDrawItems);
                if (renderer.OutputTileInfos)
                    renderer.DrawTileInfos(g, quad, renderContext.ZoomLevel, fis.Filename);
            }
            finally
            {
                // End runs even if rendering throws, closing the Begin started above.
                if (cache != null)
                    cache.End();
            }
        }

        #endregion

        #region Xml-Reader/-Writer

        public override void WriteXml(XmlWriter writer)
        {
            // The style filter is written as its numeric flag value.
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("UseCache", UseCache);
            helper.WriteAttributeString("OutputTileInfos", OutputTileInfos);
            helper.WriteAttributeString("AutomaticZoomShift", AutomaticZoomShift);
            helper.WriteAttributeString("StyleTypeFilter", (uint)StyleTypeFilter);
            helper.WriteAttributeString("IsStyleEditedByUser", IsStyleEditedByUser);
            // The style text is written only for a real generator that has a text form.
            if (!(StyleGenerator is NullMapBoxStyleGenerator) && StyleGenerator.TextRepresentation != null)
                helper.WriteAttributeString("MapboxStyle", StyleGenerator.TextRepresentation);
            // Base class data follows this layer's attributes.
            helper.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // Current values serve as defaults for missing attributes; every assignment goes
            // through a setter, so change events, cache clearing and redraws happen as in
            // interactive editing.
            UseCache = helper.GetAttribute("UseCache", UseCache);
            OutputTileInfos = helper.GetAttribute("OutputTileInfos", OutputTileInfos);
            AutomaticZoomShift = helper.GetAttribute("AutomaticZoomShift", AutomaticZoomShift);
            StyleTypeFilter = (StyleTypes)helper.GetAttribute("StyleTypeFilter", (uint)StyleTypeFilter);
            IsStyleEditedByUser = helper.GetAttribute("IsStyleEditedByUser", IsStyleEditedByUser);
            string style = helper.GetAttribute("MapboxStyle", (string)null);
            // A missing or empty style attribute leaves the current generator unchanged.
            if (!string.IsNullOrEmpty(style))
            {
                try
                {
                    // A style that cannot be parsed is logged, and the previous generator stays in
                    // place.
                    StyleGenerator = MapBoxStyleGenerator.FromJSONAsText(style);
                }
                catch (Exception x)
                {
                    TraceHelper.TraceError(x);
                }
            }
            // Base class elements are read after this layer's attributes, matching the order in
            // which WriteXml writes them.
            helper.ReadElements(base.ReadXml);
        }

        #endregion
    }
}
