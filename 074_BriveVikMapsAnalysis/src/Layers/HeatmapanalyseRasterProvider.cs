/*
 * Supplies heatmap images as geographic raster tiles, both to tile-based callers and through an
 * index-based raster-layer interface. CreateKachelung splits the covered area into a grid of cells
 * about five inches across at 96 dpi and asks the heatmap analysis to prepare. GetTiles then walks
 * every cell through InternalGetTile. In synchronous mode InternalGetImage renders each cell at
 * once. In asynchronous mode a placeholder is cached under the cell key, and a task renders the
 * image, stores it in the shared cache under m_lockImages and raises TileAvailable. BeginGetImages
 * turns synchronous mode on for its duration so the index-based interface gets a complete tile
 * list.
 */
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.Geometry;
using BriveVik.Common.Logging;
using BriveVik.Common.Threading;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.OgcApi.Common;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Maps.Providers.OgcApi.Tiles.ImageSources;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using RasterIfc = BriveVik.WindowlessComponents.Special.Predefined.Raster;

namespace BriveVik.Maps.Analysis.Layers
{
    public class HeatmapanalyseRasterProvider : IGeographicRasterImageProvider, RasterIfc.IGeographicRasterImageProvider, IHasDrawingFactory
    {
        #region Konstruktor und Private Member

        /// <summary>
        /// Owning layer; the analysis, projection settings, scale adaption and drawing factory are
        /// all read through it on each call rather than cached here.
        /// </summary>
        private HeatmapanalyseLayer m_rasterLayer;
        /// <summary>
        /// Async-mode cache from GetKey strings to rendered images or the placeholder. It belongs
        /// only to the grid whose hash is in m_currentImagesKachelungHash, and it is only touched
        /// under m_lockImages because worker tasks write to it.
        /// </summary>
        private Dictionary<string, ITileSource> m_currentImages;
        private readonly object m_lockImages = new object();
        private bool m_bAsync;
        /// <summary>
        /// Hash of the grid the cache belongs to; -1 means no cache has been built yet.
        /// </summary>
        private int m_currentImagesKachelungHash = -1;

        public HeatmapanalyseRasterProvider(HeatmapanalyseLayer rasterLayer)
        {
            m_rasterLayer = rasterLayer;
        }

        /// <summary>
        /// Null when the layer or its analysis is missing; InternalGetTile and InternalGetImage
        /// then produce no tile instead of rendering.
        /// </summary>
        private IHeatmapanalyse HeatmapAnalyse
        {
            get
            {
                return m_rasterLayer?.HeatmapAnalyse;
            }
        }

        #endregion

        #region IRasterImageProvider

        public Zoom CalcZoomlevel(GetTilesArgs args)
        {
            return new Zoom(-1);
        }

        public IEnumerable<TileResult> GetTiles(GetTilesArgs args, bool checkDownload = false)
        {
            // The grid is rebuilt on every call, which also runs PrepareGetImages again for the
            // current viewport.
            HeatmapKachelung kachelung = CreateKachelung(args.CoveredArea);

            for (int n = 0; n < kachelung.Cells; n++)
            {
                TileResult tileResult = new TileResult();
                InternalGetTile(tileResult, n, kachelung);

                // In async mode a cell that is not yet cached yields nothing here; its tile
                // arrives later through TileAvailable in this same TileResult instance.
                if (tileResult.Tile != null)
                    yield return tileResult;
            }
        }

        public float CoordinatesPerInch { get; set; }

        public SizeF CurrentDpi { get; set; }

        public bool IsPrinting { get; set; }

        internal void InformChangedDpi()
        {
        }

        private SpatialReference ProjectionSettings
        {
            get
            {
                var geographicArea = m_rasterLayer.FindTypedParent<GeographicArea>();
                return geographicArea?.ProjectionSettings;
            }
        }

        private HeatmapKachelung CreateKachelung(IGeoBounds gbCoveredArea)
        {
            HeatmapanalyseImplementation implementation = m_rasterLayer?.HeatmapanalyseImplementation;
            HeatmapKachelung kachelung = new HeatmapKachelung();

            GeographicArea geographicArea = m_rasterLayer.FindTypedParent<GeographicArea>();

            // The covered area is converted into the map's projection. Without a GeographicArea
            // parent or its settings, the bounds' own native reference is used.
            RectangleF outer = gbCoveredArea.ToRectangle(ProjectionSettings ?? gbCoveredArea.GetNativeSpatialReference());

            kachelung.CoveredArea = outer;
            kachelung.ProjectionSettings = ProjectionSettings;
            kachelung.CoordinatesPerMeterForMissingProj = geographicArea == null ? 1.0 : geographicArea.CoordinatesPerMeterForMissingProj;
            kachelung.PreferredDpi = 96;
            // Placeholder size only; it is replaced below once the cell size is known.
            kachelung.PreferredImageSize = new Size(512, 512);

            // The target cell edge is five inches of output, and a factor of 1 leaves it
            // unchanged. Example: with CoordinatesPerInch 1000 and a covered area of 20000 x
            // 10000, w = 20 and h = 10 inches, giving round(20/5) = 4 and round(10/5) = 2.
            float fBestPossible = 5;
            float fFactorToLimitDpi = 1;
            float w = outer.Width / this.CoordinatesPerInch;
            float h = outer.Height / this.CoordinatesPerInch;
            AnalysisTrace.TraceInformation($"Heatmap-Bild: {w * 2.54:f1}cm x {h * 2.54:f1}cm");
            int nRows = (int)Math.Round(w / (fBestPossible * fFactorToLimitDpi));
            int nCols = (int)Math.Round(h / (fBestPossible * fFactorToLimitDpi));

            // Math.Max keeps at least one cell per direction: a 2-inch-wide area rounds 0.4 to 0
            // and becomes one column 2 inches wide. The width-based count goes to ColumnCount and
            // the height-based one to RowCount.
            kachelung.ColumnCount = Math.Max(1, nRows);
            kachelung.RowCount = Math.Max(1, nCols);

            float w2 = w / kachelung.ColumnCount;
            float h2 = h / kachelung.RowCount;
            // Pixel size per cell at 96 dpi, truncated. In the 4 x 2 example each cell is 5 x 5
            // inches, so 480 x 480 pixels. Cells under about 1/96 inch get 0 pixels, which
            // InternalGetImage rejects.
            int px = (int)(w2 * kachelung.PreferredDpi);
            int py = (int)(h2 * kachelung.PreferredDpi);

            kachelung.PreferredImageSize = new Size(px, py);

            if (HeatmapAnalyse != null)
            {
                // Preparation uses the layer's intended viewport bounds, not the covered area,
                // together with the new cell image size.
                var prepareArgs = CreateHeatmapImageArgs(HeatmapanalyseLayer.GetIntendedViewportGeoBounds(geographicArea), kachelung);
                prepareArgs.ImageSize = kachelung.PreferredImageSize;
                HeatmapAnalyse.PrepareGetImages(prepareArgs);
            }

            return kachelung;
        }

        public bool AsyncImages
        {
            get
            {
                return m_bAsync;
            }
            set
            {
                m_bAsync = value;
            }
        }

        internal float CurrentFactorCoordinatesPerCm { get; set; }

        /// <summary>
        /// Building the grid here also triggers PrepareGetImages, so this call has the same side
        /// effect as a tile request.
        /// </summary>
        internal HeatmapImageArgs CreateHeatmapImageArgs(IGeoBounds coordinateBounds, IGeoBounds coveredArea)
        {
            HeatmapKachelung kachelung = CreateKachelung(coveredArea);
            return CreateHeatmapImageArgs(coordinateBounds, kachelung);
        }

        /// <summary>
        /// Shared builder for preparation and per-cell rendering. Image size, projection and
        /// coordinate scale come from the grid, while radius scaling and coordinates-per-cm are
        /// read from the layer and this provider at call time.
        /// </summary>
        private HeatmapImageArgs CreateHeatmapImageArgs(IGeoBounds coordinateBounds, HeatmapKachelung kachelung)
        {
            HeatmapImageArgs args = new HeatmapImageArgs(this.DrawingFactory);
            args.ImageSize = kachelung.PreferredImageSize;
            args.CoordinateBounds = coordinateBounds;
            args.ProjectionSettings = kachelung.ProjectionSettings;
            args.CoordinatesPerMeterForMissingProj = kachelung.CoordinatesPerMeterForMissingProj;
            args.FactorCoordinatesPerCm = this.CurrentFactorCoordinatesPerCm;
            args.ScaleRadius = m_rasterLayer.GetSignatureScaleAdaption();
            // The scaled radius counts as in use whenever the layer's scaled factor for these
            // arguments is anything other than exactly 1.
            args.UsesScaledRadius = m_rasterLayer.GetSignatureScaleAdaptionScaledFactor(2.0f, true) != 1f;

            args.SetAlwaysUseCoordinatesPerMeterIfTransMerc();

            return args;
        }

        /// <summary>
        /// Key made of the grid hash and the cell address. For example, hash 12345 and address (2,
        /// 3) give "12345/2/3", so a grid with a new hash produces new keys.
        /// </summary>
        private static string GetKey(int n, HeatmapKachelung kachelung)
        {
            Tuple<int, int> cellAddress = kachelung.GetCellAddress(n);
            return $"{kachelung.GetHashKey2()}/{cellAddress.Item1}/{cellAddress.Item2}";
        }

        /// <summary>
        /// gibt ggf. ein Objekt aus dem vorberechneten Bereich zurück, muss sonst synchron das Objekt für das übergebene Grenzen berechnen
        /// </summary>
        private IGeographicRasterImageTile InternalGetTile(TileResult tileResult, int n, HeatmapKachelung kachelung)
        {
            GeoImageCorners geoImage = GeoImageCorners.FromGeoBounds(kachelung.GetCellBounds(n));

            Projection.Projection projection = m_rasterLayer.IntlGetImageCornersToOutputProjection();

            if (HeatmapAnalyse == null)
                return null;

            if (!this.AsyncImages)
            {
                tileResult.Tile = InternalGetImage(n, kachelung);
                return tileResult.Tile;
            }
            else
            {
                string key = GetKey(n, kachelung);

                int hash = kachelung.GetHashKey2();
                // Every read and write of the cache and its hash happens under this lock, since
                // worker tasks in GetImageAsync update the same dictionary.
                lock (m_lockImages)
                {
                // A grid with a different hash invalidates every cached cell, so the dictionary is
                // dropped and recreated for the new hash.
                if (m_currentImagesKachelungHash != hash)
                {
                    m_currentImages = null;
                    m_currentImagesKachelungHash = -1;
                }

                if (m_currentImages == null)
                {
                    m_currentImages = new Dictionary<string, ITileSource>();
                    m_currentImagesKachelungHash = hash;
                }

                // A hit may still be the placeholder, either while its task runs or after it
                // failed; in both cases a tile is returned at once.
                if (m_currentImages.TryGetValue(key, out ITileSource src))
                {
                    var rasterImageTile = new GeographicRasterImageTile(key, geoImage, src, false, 0, 0, 0);
                    tileResult.Tile = rasterImageTile;
                    return rasterImageTile;
                }
                else
                {
                    // The placeholder goes in before the task starts, so further requests for this
                    // cell hit the cache instead of starting a second render.
                    m_currentImages[key] = s_bmpDummy;

                    _GetImageAsyncArgs argsGetImageAsync = new _GetImageAsyncArgs()
                    {
                        Provider = this,
                        N = n,
                        Kachelung = kachelung,
                        TileResult = tileResult
                    };
                    // The task is not awaited. Returning null leaves tileResult.Tile unset, so
                    // GetTiles skips the cell until the worker fills it in.
                    var ta = Task.Factory.StartNew(GetImageAsync, argsGetImageAsync);
                    return null;
                }
                }
            }
        }

        /// <summary>
        /// Shared 10 x 10 bitmap standing in for cells whose image is still pending or failed to
        /// render.
        /// </summary>
        private static BriveVik.Maps.Providers.OgcApi.Common.ITileSource s_bmpDummy = new DefaultTileSource(BriveVik.Drawing.Factories.Instance.CreateBitmap(10, 10), false);

        #region Bilder für die Rasterebene (RasterLayer)

        // Die Rasterebene fragt Bilder über Index und Bildecken ab: die Kacheln des abgedeckten
        // Bereichs werden dafür bei BeginGetImages synchron berechnet.
        private RectangleF m_rasterCoveredArea;
        /// <summary>
        /// Tiles from the last BeginGetImages, indexed as the raster interface expects; null until
        /// the first call.
        /// </summary>
        private List<TileResult> m_rasterTiles;
        private EventHandler<RasterIfc.ImageAvailableEventArgs> m_newImageAvailable;

        RectangleF RasterIfc.IGeographicRasterImageProvider.CoveredArea
        {
            get { return m_rasterCoveredArea; }
            set { m_rasterCoveredArea = value; }
        }

        bool RasterIfc.IGeographicRasterImageProvider.AreAllImagesAvailable
        {
            // True once BeginGetImages has produced a list, even if some entries hold no tile.
            get { return m_rasterTiles != null; }
        }

        int RasterIfc.IGeographicRasterImageProvider.ImageCount
        {
            get { return m_rasterTiles == null ? 0 : m_rasterTiles.Count; }
        }

        bool RasterIfc.IGeographicRasterImageProvider.IsImageAvailable(int n)
        {
            return m_rasterTiles != null && n >= 0 && n < m_rasterTiles.Count && m_rasterTiles[n].Tile != null;
        }

        /// <summary>
        /// Das Bild der n-ten Kachel, die Ecken im System, das die Ebene als Quelle ihrer Bildecken angibt (das der Karte).
        /// </summary>
        IImage RasterIfc.IGeographicRasterImageProvider.GetImage(int n, out RasterIfc.ImageCorners ic)
        {
            ic = new RasterIfc.ImageCorners();
            // ic is assigned first, so the out parameter is set even when null is returned for an
            // index out of range or without a tile.
            if (!((RasterIfc.IGeographicRasterImageProvider)this).IsImageAvailable(n))
                return null;
            IGeographicRasterImageTile tile = m_rasterTiles[n].Tile;
            var corners = tile.ImageCorners.ToImageCorners(m_rasterLayer.IntlGetImageCornersToOutputProjection().Source);
            ic.NorthWest = corners.NorthWest;
            ic.NorthEast = corners.NorthEast;
            ic.SouthWest = corners.SouthWest;
            ic.SouthEast = corners.SouthEast;
            return tile.TileSource?.ToImage(DrawingFactory);
        }

        void RasterIfc.IGeographicRasterImageProvider.BeginGetImages()
        {
            // Async mode is switched off for the duration so every cell renders synchronously and
            // the list is complete. The finally block restores the caller's setting even if
            // rendering throws.
            bool bAsync = AsyncImages;
            AsyncImages = false;
            try
            {
                // The stored covered area is read as WGS84 latitude/longitude bounds.
                var args = new GetTilesArgs(new GeoBounds(m_rasterCoveredArea, SpatialReference.LatLonWGS84), 0, null);
                m_rasterTiles = GetTiles(args).ToList();
            }
            finally
            {
                AsyncImages = bAsync;
            }
        }

        event EventHandler<RasterIfc.ImageAvailableEventArgs> RasterIfc.IGeographicRasterImageProvider.NewImageAvailable
        {
            add { m_newImageAvailable += value; }
            remove { m_newImageAvailable -= value; }
        }

        void RasterIfc.IGeographicRasterImageProvider.BeginDrawImages()
        {
        }

        void RasterIfc.IGeographicRasterImageProvider.EndDrawImages(Action<int> paintHandler)
        {
        }

        #endregion

        public void BeginDrawTiles()
        {
        }

        public void EndDrawTiles()
        {
        }

        private IGeographicRasterImageTile InternalGetImage(int n, HeatmapKachelung kachelung)
        {
            if (HeatmapAnalyse == null)
                return null;

            IGeoBounds coordinateBounds = kachelung.GetCellBounds(n);
            HeatmapImageArgs args = CreateHeatmapImageArgs(coordinateBounds, kachelung);
                    
            args.AllowAutoScaleImageSize = true;

            // A zero or negative size from the grid, such as a cell narrower than 1/96 inch, is
            // raised as an error instead of being rendered.
            if (args.ImageSize.Width <= 0 || args.ImageSize.Height <= 0)
            {
                throw new InvalidOperationException($"1286742957: CreateHeatmapImageArgs hat ungültige Argumente geliefert (args.ImageSize={args.ImageSize})");
            }
            var image = HeatmapAnalyse.GetImage(args);
            GeoImageCorners geoImage = GeoImageCorners.FromGeoBounds(coordinateBounds);
            
            var rasterImageTile = new GeographicRasterImageTile(GetKey(n, kachelung), geoImage, new DefaultTileSource(image, true), true, 0, 0, 0);
            return rasterImageTile;
        }

        /// <summary>
        /// Runs on a task-pool thread. Rendering happens outside the lock, and only the dictionary
        /// writes are locked.
        /// </summary>
        private void GetImageAsync(object args)
        {
            _GetImageAsyncArgs argsGetImageAsync = args as _GetImageAsyncArgs;
            if (argsGetImageAsync == null || argsGetImageAsync.Kachelung == null || argsGetImageAsync.N < 0)
                return;

            string key = GetKey(argsGetImageAsync.N, argsGetImageAsync.Kachelung);

            ITileSource tileSource = s_bmpDummy;
            try
            {
                IGeographicRasterImageTile objTile = InternalGetImage(argsGetImageAsync.N, argsGetImageAsync.Kachelung);
                tileSource = objTile.TileSource;
                lock (m_lockImages)
                    m_currentImages[key] = tileSource;
            }
            catch (Exception ex)
            {
                // The error report goes through Invoker.BeginInvoke rather than running on this
                // worker thread. The placeholder stays cached for the cell, so the cell is not
                // requested again while the grid hash is unchanged.
                Invoker.BeginInvoke(new Action(() =>
                    {
                        BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex, true, true);
                    }));
                tileSource = s_bmpDummy;
                lock (m_lockImages)
                    m_currentImages[key] = s_bmpDummy;
            }
            // A tile is delivered even after a failure, with the placeholder as its source. It
            // fills the TileResult that InternalGetTile handed over, and TileAvailable is raised
            // from this worker thread.
            GeoImageCorners geoImage = GeoImageCorners.FromGeoBounds(argsGetImageAsync.Kachelung.GetCellBounds(argsGetImageAsync.N));
            GeographicRasterImageTile rasterImageTile = new GeographicRasterImageTile(key, geoImage, tileSource, false, 0, 0, 0);
            argsGetImageAsync.TileResult.Tile = rasterImageTile;
            TileAvailableEventArgs objEventArgs = new TileAvailableEventArgs(argsGetImageAsync.TileResult);
            TileAvailable?.Invoke(this, objEventArgs);
        }

        public void ClearCache()
        {
        }

        public void BeginGetTiles()
        {
        }

        public Action<object, TileAvailableEventArgs> TileAvailable { get; set; }

        #endregion IRasterImageProvider

        #region IHasDrawingFactory

        public IDrawingFactory DrawingFactory
        {
            get
            {
                // Read on each call from the layer's control; the casts throw InvalidCastException
                // if the layer is not a WindowlessComponent or its control does not implement
                // IHasDrawingFactory.
                return ((IHasDrawingFactory)((WindowlessComponent)m_rasterLayer).Control).DrawingFactory;
            }
        }

        #endregion

        #region Subklasse _GetImageAsyncArgs

        /// <summary>
        /// Carries the cell index, its grid and the TileResult to fill into the task, since
        /// Task.Factory.StartNew passes a single state object.
        /// </summary>
        private class _GetImageAsyncArgs
        {
            public int N { get; set; }
            public HeatmapKachelung Kachelung { get; set; }
            public HeatmapanalyseRasterProvider Provider { get; set; }
            public TileResult TileResult { get; set; }
        }

        #endregion Subklasse _GetImageAsyncArgs
    }
}
