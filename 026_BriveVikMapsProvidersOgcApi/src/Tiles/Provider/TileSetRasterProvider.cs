/*
 * Supplies map tiles from a tile-pyramid source. From a map extent and scale it picks a zoom level
 * and lists the column/row addresses that cover the extent. Each tile is fetched through the
 * shared DownloadCache, using a URL from the abstract GetUrl. Tiles already cached come back at
 * once. Others are either queued and awaited in WaitForCompletion, or returned as placeholders
 * that a continuation fills in later while raising TileAvailable; meanwhile a placeholder may show
 * a rescaled image from a neighbouring zoom level. One replaceable CancellationTokenSource,
 * renewed by ClearCache, covers pending downloads and continuations. BeginGetTiles resets the
 * pending-task list and captures the URL template that BeginDrawTiles reports, and EndDrawTiles
 * clears the list again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Net.Cache;

using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.OgcApi.Common;
using StringFormat = BriveVik.Drawing.StringFormat;
using Point = BriveVik.Drawing.Point;
using RectangleF = BriveVik.Drawing.RectangleF;
using Rectangle = BriveVik.Drawing.Rectangle;
using PointF = BriveVik.Drawing.PointF;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.OgcApi.Tiles.ImageSources;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using System.Net.Http;
using System.Net.Http.Headers;
using BriveVik.Common.Web;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;


namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
    /// <summary>
    /// Subclasses only supply the URL mapping (GetUrl, GetUrlTemplate). Zoom selection, tile
    /// enumeration, cache access, replacement images and HTTP client setup are all handled here.
    /// </summary>
    public abstract class TileSetRasterProvider : IGeographicRasterImageProvider, IHasDrawingFactory, IDisposable
    {
        #region Enthält ein Zusammenfassen von Tasks und Ergebnisdateien
        /// <summary>
        /// Enthält ein Zusammenfassen von Tasks und Ergebnisdateien
        /// </summary>
        [DebuggerDisplay("TileKey={TileKey}, Status={Task.Status}")]
        private class TaskItem
        {
            /// <summary>
            /// The cache download for this tile; WaitForCompletion waits on it and reads its Result
            /// only after checking that it completed without fault or cancellation.
            /// </summary>
            public Task<DownloadCacheResult> Task;
            public string TileKey;
            public string TileUrl;

            /// <summary>
            /// Key, corners, position and zoom are kept so WaitForCompletion can build the finished
            /// tile without recomputing them.
            /// </summary>
            public GeoImageCorners ImageCorners;
            public ColRow ColRow;
            public Zoom Zoomlevel;

            /// <summary>
            /// The same TileResult object that was handed to the caller; WaitForCompletion replaces
            /// its Tile in place, so the caller's reference then shows the loaded image.
            /// </summary>
            public TileResult TileResult;
        }

        /// <summary>
        /// Pairs a URL with its DownloadCache task; CheckStateOnly records whether the request was
        /// only a cache probe.
        /// </summary>
        protected class DownloadResult
        {
            public DownloadResult(string url, Task<DownloadCacheResult> task)
            {
                Url = url;
                Task = task;
            }

            public readonly Task<DownloadCacheResult> Task;
            public readonly string Url;
            public bool CheckStateOnly { get; set; }
            /// <summary>
            /// Set by InternalGetTile just before it attaches its completion continuation to the
            /// task.
            /// </summary>
            public bool ContinuationAdded { get; set; }
        }
        #endregion

        /// <summary>
        /// Maps column tx, row ty and zoom level to a tile URL; a null or empty result makes
        /// InternalGetTile return an empty tile without starting any download.
        /// </summary>
        public abstract string GetUrl(int tx, int ty, int zoomLevel);

        /// <summary>
        /// Read by BeginGetTiles into _CurrentUrlTemplate, which BeginDrawTiles reports to
        /// telemetry.
        /// </summary>
        public abstract string GetUrlTemplate();

        /// <summary>
        /// Upper bound on tiles enumerated per request. It is read lazily from the registry
        /// (default 400), with 0 meaning not yet loaded, and the setter persists new values for the
        /// user.
        /// </summary>
        public static int MaxImageCount
        {
            get
            {
                if (s_maxImageCount == 0)
                {
                    s_maxImageCount = BriveVik.Common.Registry.Registry.Default.ReadValue(@"Settings\RasterLayer", "MaxImageDownloads", DefaultMaxImageCount);
                }
                return s_maxImageCount;
            }
            set
            {
                // Comparing through the getter loads the stored value first, so assigning the
                // current value neither validates nor writes anything.
                if (MaxImageCount == value)
                    return;
                // Values below 50 are rejected before anything is stored; e.g. 49 throws, 50 is
                // accepted and written.
                if (value < 50)
                    throw new ArgumentOutOfRangeException("Wert muss mindestens 50 betragen.");

                s_maxImageCount = value;
                BriveVik.Common.Registry.Registry.Default.WriteValue(@"Settings\RasterLayer", "MaxImageDownloads", s_maxImageCount); //Speichere beim Benutzer
            }
        }
        /// <summary>
        /// Returned by FindZoomForScale when AllowZoomlevel refuses the computed level; GetTiles
        /// then yields no tiles at all.
        /// </summary>
        public const int ZOOMLEVEL_INVALID = -1;
        public const int DefaultMaxImageCount = 400;

        /// <summary>
        /// Centered typographic text format, prepared once in the static constructor.
        /// </summary>
        private static readonly StringFormat s_sfTileInfos;
        private static int s_maxImageCount = 0;

        private readonly BriveVik.Drawing.IDrawingFactory m_fact;
        /// <summary>
        /// Defines tile size, tiles per row and the col/row to lat/lon mapping used throughout; the
        /// setter refuses null.
        /// </summary>
        private TileSystem m_tileSystem = TileSystem.VirtualEarthTileSystem;
        private bool m_bDisposed = false;
        /// <summary>
        /// Inclusive zoom range: FindZoomForScale clamps into it and InternalGetTile throws for
        /// levels above m_nMaxZoomLevel.
        /// </summary>
        protected int m_nMinZoomLevel = 0;
        protected int m_nMaxZoomLevel = 20;
        private bool m_bUseCache = true;
        /// <summary>
        /// When set, CalcZoomlevel returns this level regardless of scale, skipping the min/max
        /// clamp.
        /// </summary>
        private int? m_nFixedZoomLevel;
        /// <summary>
        /// Added to the fractional zoom before rounding; e.g. 11.7 with shift 1 becomes 12.7 and
        /// rounds to 13.
        /// </summary>
        private int m_automaticZoomShift = 0;
        /// <summary>
        /// Default resolution assumed until AutoDetectBitmapResolution reads one from a bitmap.
        /// </summary>
        private float m_fBitmapDpi = 96f; //bei unbekannten Kacheln müssen wir eine Auflösung vorgeben
        private readonly object critSecSetBitmapDpi = new object();
        private bool m_bOutputTileInfos = false;
        /// <summary>
        /// Tile zoom of the previous GetTiles call; a different level triggers ClearCache so
        /// downloads for the old level are cancelled.
        /// </summary>
        private int _LastZoomlevel = ZOOMLEVEL_INVALID;

        protected string _CurrentUrlTemplate;
        /// <summary>
        /// Compared with the value captured in each download continuation; the tile is updated and
        /// TileAvailable raised only when they match.
        /// </summary>
        private int _Generation = 0;
        /// <summary>
        /// Token passed to every download, continuation and WaitAll; ClearCache cancels it and
        /// installs a fresh source, so only work started afterward uses the new token.
        /// </summary>
        private CancellationTokenSource CancelTokenSource = new CancellationTokenSource();
        protected TileFormats _tileFormat = TileFormats.Raster;
        /// <summary>
        /// Tiles queued by InternalGetTile in wait mode; WaitForCompletion waits on them, and
        /// BeginGetTiles and EndDrawTiles empty the list.
        /// </summary>
        private readonly List<TaskItem> _CurrentTasks = new List<TaskItem>();

        /// <summary>
        /// TickCount of the last reported download fault; starting at construction time means no
        /// fault is reported during the first minute.
        /// </summary>
        private int _LastException = Environment.TickCount;
        /// <summary>
        /// Last URL template sent to telemetry, so repeated BeginDrawTiles calls with the same
        /// template log once.
        /// </summary>
        private string _TelemetryLastUrl;

        #region RequestWaitTimeout (Lazy-Init)
        /// <summary>
        /// Per-tile wait in milliseconds (default 2000), read once per process and used by
        /// WaitForCompletion to size its overall timeout.
        /// </summary>
        internal static readonly Lazy<int> RequestWaitTimeout = new Lazy<int>(() => 
            BriveVik.Common.Registry.Registry.Default.ReadValue(@"Settings\RasterLayer", "RequestWaitTimeout", 2000));
        #endregion

        public const RequestCacheLevel DefaultImageCacheLevel = RequestCacheLevel.CacheIfAvailable;

        /// <summary>
        /// -1 is not a valid cache level here and marks "not yet read from the registry".
        /// </summary>
        private static RequestCacheLevel s_imageCacheLevel = (RequestCacheLevel)(-1);

        #region static constructor
        /// <summary>
        /// Clones GenericTypographic so changing the alignment does not alter the shared instance.
        /// It also raises the process-wide HTTP connection limit to 12 per processor, e.g. 96 on 8
        /// processors, but never lowers a higher existing limit.
        /// </summary>
        static TileSetRasterProvider()
        {
            s_sfTileInfos = (StringFormat)StringFormat.GenericTypographic.Clone();
            s_sfTileInfos.LineAlignment = StringAlignment.Center;
            s_sfTileInfos.Alignment = StringAlignment.Center;

            var count = Environment.ProcessorCount * 12;
            if (ServicePointManager.DefaultConnectionLimit < count)
                ServicePointManager.DefaultConnectionLimit = count;
        }
        #endregion

        /// <summary>
        /// Darf nur aufgerufen werden, wenn noch keine Downloads laufen oder abgeschlossen sind.
        /// </summary>
        public static RequestCacheLevel ImageCacheLevel
        {
            get
            {
                // Lazy load on first access; afterwards the cached static value is returned.
                if (s_imageCacheLevel == (RequestCacheLevel)(-1))
                {
                    s_imageCacheLevel = (RequestCacheLevel)BriveVik.Common.Registry.Registry.Default.ReadValue(@"Settings\RasterLayer", "ImageCacheLevel", 3);
                }
                return s_imageCacheLevel;
            }
            set
            {
                // Reading through the getter first ensures the registry value is loaded, so an
                // unchanged value is not written back.
                if(ImageCacheLevel == value)
                    return;
                s_imageCacheLevel = value;
                BriveVik.Common.Registry.Registry.Default.WriteValue(@"Settings\RasterLayer", "ImageCacheLevel", (int)s_imageCacheLevel);
            }
        }

        public IDrawingFactory DrawingFactory => m_fact;

        public TileSetRasterProvider(IDrawingFactory fact)
        {
            m_fact = fact;
        }

        /// <summary>
        /// Only a 304 Not Modified response counts as unreliable; every other status returns false.
        /// </summary>
        private static bool IsUnreliableResult(HttpResponseMessage msg)
        {
            if (msg.StatusCode == HttpStatusCode.NotModified)
                return true; //304
            return false;
        }

        /// <summary>
        /// After this, FindZoomForScale and InternalGetTile throw ObjectDisposedException; the
        /// TileAvailable handler is dropped so no further notifications are raised.
        /// </summary>
        public virtual void Dispose()
        {
            m_bDisposed = true;
            TileAvailable = null;
        }

        public TileSystem TileSystem
        {
            get => m_tileSystem;
            set => m_tileSystem = value ?? throw new ArgumentNullException();
        }

        /// <summary>
        /// Builds one digit per zoom level from the highest bit down: the digit is 1 if the x bit
        /// is set plus 2 if the y bit is set. E.g. tx=3, ty=1, zl=2: bit 2 gives 1+0=1, bit 1 gives
        /// 1+2=3, result "13". A level of 0 or less yields an empty string.
        /// </summary>
        public static string TileToQuadKey(int tx, int ty, int zl)
        {
            string quadKey = "";
            for (int i = zl; i > 0; i--)
            {
                int mask = 1 << (i - 1);
                int cell = 0;
                if ((tx & mask) != 0)
                {
                    cell++;
                }
                if ((ty & mask) != 0)
                {
                    cell += 2;
                }
                quadKey += cell.ToString();
            }
            return quadKey;
        }

        public int? FixedZoomLevel
        {
            get => m_nFixedZoomLevel;
            set
            {
                if (m_nFixedZoomLevel == value)
                    return;
                m_nFixedZoomLevel = value;
            }
        }

        /// <summary>
        /// Shifts the automatically computed zoom; it has no effect while FixedZoomLevel is set.
        /// </summary>
        public int AutomaticZoomShift
        {
            get => m_automaticZoomShift;
            set => m_automaticZoomShift = value;
        }

        public bool UseCache
        {
            get => m_bUseCache;
            set => m_bUseCache = value;
        }

        public float BitmapDpi
        {
            get => m_fBitmapDpi;
            set
            {
                // The comparison and assignment run under one lock, so concurrent setters cannot
                // interleave between them; the getter reads without locking.
                lock (critSecSetBitmapDpi)
                {
                    if (value == BitmapDpi)
                        return;
                    m_fBitmapDpi = value;
                }
            }
        }

        /// <summary>
        /// Changing this cancels pending downloads through ClearCache, so tiles are requested again
        /// with the new setting.
        /// </summary>
        public bool OutputTileInfos
        {
            get => m_bOutputTileInfos;
            set
            {
                if (m_bOutputTileInfos == value)
                    return; //Nichts ändert sich

                m_bOutputTileInfos = value;
                ClearCache();
            }
        }

        /// <summary>
        /// Also sets FileExtension, the default extension for cache files: ".pbf" for vector tiles,
        /// ".png" for every other format.
        /// </summary>
        public TileFormats TileFormat
        {
            get => _tileFormat;
            set
            {
                if (value == TileFormat)
                    return;

                _tileFormat = value;
                switch (TileFormat)
                {
                    case TileFormats.Vector:
                        FileExtension = ".pbf";
                        break;
                    default:
                        FileExtension = ".png";
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the mean of horizontal and vertical resolution, e.g. 72 and 96 give 84; bitmaps
        /// that are not IImage leave BitmapDpi unchanged.
        /// </summary>
        protected virtual void AutoDetectBitmapResolution(IBitmap bmp)
        {
            if (bmp is IImage image)
            {
                //Auflösung bei Bitmaps lässt sich auslesen
                BitmapDpi = (image.HorizontalResolution + image.VerticalResolution) / 2f;
            }
        }

        /// <summary>
        /// Lazily yields addresses column by column (outer loop over columns, inner over rows).
        /// Each enumeration recomputes the area and restarts the count, so iterating twice repeats
        /// all the work.
        /// </summary>
        private IEnumerable<ColRow> GetContainedColRows(RectangleF coveredArea, int zoomlevel)
        {
            var area = GetTileAddressArea(TileSystem, zoomlevel, coveredArea);
            var crTopLeft = area.Item1;
            var crBottomRight = area.Item2;
            var nResults = 0;
            for (var kx = crTopLeft.Col; kx <= crBottomRight.Col; ++kx)
            {
                for (var ky = crTopLeft.Row; ky <= crBottomRight.Row; ++ky)
                {
                    // Post-increment lets MaxImageCount + 1 tiles through before the cut-off. The
                    // count in the message is cols*rows, the full number of tiles in the area.
                    if (nResults++ > MaxImageCount)
                    {
                        TraceHelper.TraceAndReportError("FillRequiredImageMidpoints",
                            new Exception(
                                $"Für einen Kartenausschnitt wurden nicht alle benötigten Kacheln ({(crBottomRight.Col - crTopLeft.Col + 1) * (crBottomRight.Row - crTopLeft.Row + 1)}) abgerufen, da das Limit überschritten wurde."));
                        // Ends the enumeration early, so tiles past the limit are never requested
                        // or yielded.
                        yield break;
                    }

                    yield return new ColRow(kx, ky);
                }
            }
        }

        /// <summary>
        /// Berechnet die benötigten TileAdressen für einen bestimmten Bereich.
        /// </summary>
        public static Tuple<ColRow, ColRow> GetTileAddressArea(TileSystem tileSystem, int zoomLevel, RectangleF latLonArea)
        {
            //Errechnen der Anzahl der Kacheln, abhängig vom Zoomlevel
            var nMaxPossibleTiles = tileSystem.TilesPerRow(zoomLevel);

            //Berechnen der Startkachel - also Kachel links oben
            var midMap = latLonArea.GetCenter();

            //Hole die Startkachel - ohne Begrenzung.
            var crTopLeft = tileSystem.GetColRow(zoomLevel, midMap.X, midMap.Y);
            // Clamping keeps the start tile valid even when the centre lies outside the tile
            // system's range; e.g. with 4 tiles per row a column of 5 becomes 3 and -1 becomes 0.
            crTopLeft.Col = Math.Max(0, crTopLeft.Col);
            crTopLeft.Col = Math.Min(nMaxPossibleTiles - 1, crTopLeft.Col);
            crTopLeft.Row = Math.Max(0, crTopLeft.Row);
            crTopLeft.Row = Math.Min(nMaxPossibleTiles - 1, crTopLeft.Row);

            // Both corners start at the same tile, so an area lying inside one tile produces
            // exactly that single tile.
            var crBottomRight = crTopLeft;

            //Minimale Kachelanzahl errechnen, um das Bild abzudecken
            ImageCorners ic;
            while (true)
            {
                // The neighbour west of the current left edge is examined; growth stops once both
                // its eastern corners lie left of the area, or the edge has reached column 0.
                ic = tileSystem.GetLatLonTileCorners(zoomLevel, crTopLeft.Col - 1, crTopLeft.Row);
                if ((ic.NorthEast.X < latLonArea.Left && ic.SouthEast.X < latLonArea.Left) || crTopLeft.Col <= 0)
                    break;
                crTopLeft.Col--;
            }

            while (true)
            {
                // Same test one row up: growth stops once both southern corners of that tile lie
                // beyond the area's Bottom value, or row 0 is reached.
                ic = tileSystem.GetLatLonTileCorners(zoomLevel, crTopLeft.Col, crTopLeft.Row - 1);
                if ((ic.SouthEast.Y > latLonArea.Bottom && ic.SouthWest.Y > latLonArea.Bottom) || crTopLeft.Row <= 0)
                    break;
                crTopLeft.Row--;
            }

            while (true)
            {
                ic = tileSystem.GetLatLonTileCorners(zoomLevel, crBottomRight.Col + 1, crBottomRight.Row);
                // Right and bottom stop at the last valid index, nMaxPossibleTiles - 1.
                if ((ic.NorthWest.X > latLonArea.Right && ic.SouthWest.X > latLonArea.Right) ||
                    crBottomRight.Col >= nMaxPossibleTiles - 1)
                    break;
                crBottomRight.Col++;
            }

            while (true)
            {
                // Downward growth stops when both northern corners of the next row lie beyond the
                // area's Top value, or the last row index is reached.
                ic = tileSystem.GetLatLonTileCorners(zoomLevel, crBottomRight.Col, crBottomRight.Row + 1);
                if ((ic.NorthEast.Y < latLonArea.Top && ic.NorthWest.Y < latLonArea.Top) ||
                    crBottomRight.Row >= nMaxPossibleTiles - 1)
                    break;
                crBottomRight.Row++;
            }

            return new Tuple<ColRow, ColRow>(crTopLeft, crBottomRight);
        }

        /// <summary>
        /// Moves eastern corners lying exactly on 180 degrees to 179.99; other values are left
        /// untouched.
        /// </summary>
        private static void Correct180Grad(ref ImageCorners ic)
        {
            if (ic.NorthEast.X == 180)
                ic.NorthEast.X = 179.99f;
            if (ic.SouthEast.X == 180)
                ic.SouthEast.X = 179.99f;

        }

        /// <summary>
        /// Only rejects levels more than one below the minimum; e.g. with minimum 5, level 4 passes
        /// (and is later clamped to 5) while level 3 is refused.
        /// </summary>
        protected virtual bool AllowZoomlevel(int calculedZoomlevel)
        {
            if (calculedZoomlevel < m_nMinZoomLevel - 1)
                return false;
            return true;
        }

        /// <summary>
        /// Scales the map's full width in metres by the cosine of the midpoint latitude to get the
        /// ground width at that latitude. It then converts the map scale to a fractional zoom for
        /// the tile pixel size at 96 dpi, adds AutomaticZoomShift and rounds. The result keeps the
        /// fractional value alongside the clamped integer tile level.
        /// </summary>
        private Zoom FindZoomForScale(double mapScale, PointF ptLatLonMidpoint)
        {
            if (m_bDisposed)
                throw new ObjectDisposedException(nameof(TileSetRasterProvider));

            var meterspixel = TileSystem.GetWidthRangeInMeter(); //gesamter Bereich der Karte in Meter
            // E.g. at 60 degrees latitude the cosine is 0.5, so the ground width is half the
            // equatorial width.
            var meterLatitude = meterspixel * Math.Cos(ptLatLonMidpoint.Y * Math.PI / 180.0);

            var dZoom = MapScale.ScaleToCustomTileZoomLevel(mapScale, TileSystem.TilePixelSize, 96.0, meterLatitude);

            dZoom += AutomaticZoomShift;
            // Math.Round uses banker's rounding by default: 12.5 becomes 12 and 13.5 becomes 14.
            var nZoomlevel = (int) Math.Round(dZoom);
            if (!AllowZoomlevel(nZoomlevel))
                return new Zoom(ZOOMLEVEL_INVALID);
            // AllowZoomlevel runs before this clamp, so a level just below the minimum is raised
            // to it instead of being refused.
            nZoomlevel = MathEx.ForceInto(nZoomlevel, m_nMinZoomLevel, m_nMaxZoomLevel);

            return new Zoom((float) dZoom, nZoomlevel);
        }

        #region GetTiles (Interface-Methode)

        /// <summary>
        /// Gibt die zur Kartendarstellung benötigten Kacheln zurück.
        /// </summary>
        /// <param name="args">Aktuelle Kartenausdehnung und Maßstab werden vom darstellenden Layer ermittelt.</param>
        /// <param name="checkDownload">Wenn true, werden keine neuen Bilder heruntergeladen. Es wird jedoch überprüft, welche Bilder schon im Cache vorhanden sind.</param>
        /// <returns></returns>
        public IEnumerable<TileResult> GetTiles(GetTilesArgs args, bool checkDownload = false)
        {
            var zoomlevel = CalcZoomlevel(args);//Vorausberechnung um aus der IImageTile wieder die Anforderung (z,x,y) ermitteln zu können
            if (zoomlevel.Tile == ZOOMLEVEL_INVALID)
            {
                yield break; //Anzeige soll entfallen
            }

            // A new zoom level makes all pending downloads and continuations for the old level
            // obsolete, so they are cancelled.
            if (zoomlevel.Tile != _LastZoomlevel)
            {
                _LastZoomlevel = zoomlevel.Tile;
                ClearCache();
            }

            if (checkDownload)
            {
                var containedColRows = GetContainedColRows(args.CoveredArea.ToRectangle(SpatialReference.LatLonWGS84), zoomlevel.Tile);

                // Tiles missing from the cache are skipped entirely in this mode, so the caller
                // receives fewer results than the area contains.
                foreach (var cr in containedColRows)
                {
                    var src = CheckDownload(cr.Col, cr.Row, zoomlevel.Tile);
                    if (src != null)
                    {
                        var sTileKey = GetTileKey(cr, zoomlevel.Tile);

                        var ic = GetTileCorners(cr.Col, cr.Row, zoomlevel.Tile);
                        yield return new TileResult
                        {
                            Tile = new GeographicRasterImageTile(sTileKey, ic, src, true, zoomlevel.Tile, cr.Row, cr.Col)
                        };
                    }

                }
            }
            else
            {
                // All results are collected before waiting because WaitForCompletion fills the
                // queued TileResult objects in place; yielding afterward returns them with their
                // images.
                if (args.WaitForCompletion)
                {
                    var resultTiles = new List<TileResult>();
                    var containedColRows = GetContainedColRows(args.CoveredArea.ToRectangle(SpatialReference.LatLonWGS84), zoomlevel.Tile);
                    foreach (var cr in containedColRows)
                    {
                        var tile = InternalGetTile(cr, zoomlevel, true);
                        resultTiles.Add(tile);
                    }
                    WaitForCompletion();

                    foreach (var m_ImagesMidpoint in resultTiles)
                    {
                        yield return m_ImagesMidpoint;
                    }
                }
                else
                {
                    var containedColRows = GetContainedColRows(args.CoveredArea.ToRectangle(SpatialReference.LatLonWGS84), zoomlevel.Tile);
                    foreach (var cr in containedColRows)
                    {
                        // Each tile request, and any download it starts, happens only as the
                        // caller advances the enumeration.
                        var tile = InternalGetTile(cr, zoomlevel, false);
                        yield return tile;
                    }
                }

            }
        }
        #endregion

        /// <summary>
        /// Gibt den Zoom sowohl als float als auch als Tilezoom an.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public Zoom CalcZoomlevel(GetTilesArgs args)
        {
            // A fixed level bypasses the scale calculation, the disposal check and the min/max
            // clamp.
            if (FixedZoomLevel.HasValue)
            {
                return new Zoom(FixedZoomLevel.Value);
            }
            // Uses the explicit output midpoint when one is given, otherwise the centre of the
            // covered area, both in WGS84 lat/lon.
            var latLonCenterPoint = args.OutputMidpoint?.ToPoint(SpatialReference.LatLonWGS84) ?? args.CoveredArea.ToRectangle(SpatialReference.LatLonWGS84).GetCenter();
            var zoom = FindZoomForScale(args.OutputScale, latLonCenterPoint);
            return zoom;
        }

        public int CalcTileZoomlevel(GetTilesArgs args) => CalcZoomlevel(args).Tile;

        /// <summary>
        /// Forces the InitializeHttpClient callback to run again on the existing client as well,
        /// not only when a new one is built.
        /// </summary>
        public void BeginGetTiles()
        {
            _CurrentUrlTemplate = GetUrlTemplate();

            _CurrentTasks.Clear();
            GetHttpClient(true);
        }

        /// <summary>
        /// Cancels every download and continuation holding the current token, then installs a new
        /// source so later requests are not born cancelled.
        /// </summary>
        public void ClearCache()
        {
            CancelTokenSource.Cancel();
            CancelTokenSource = new CancellationTokenSource();
        }



        #region GetImageCorners (Interface-Methode)

        /// <summary>
        /// Gibt die Eckpunkte einer Kachel als Geo-Koordinaten an.
        /// </summary>
        /// <param name="col"></param>
        /// <param name="row"></param>
        /// <param name="zoomLevel"></param>
        /// <returns></returns>
        public GeoImageCorners GetTileCorners(int col, int row, int zoomLevel)
        {
            // Converts the tile system's corners for this column/row into WGS84 lat/lon corners.
            return new GeoImageCorners(TileSystem.GetLatLonTileCorners(zoomLevel, col, row), SpatialReference.LatLonWGS84);
        }
        #endregion


        /// <summary>
        /// Every tile request goes through the shared DownloadCache with the current cancellation
        /// token. A 404 writes an empty cache file instead of throwing, cached files older than two
        /// days are revalidated, and the HTTP client is obtained lazily through GetHttpClient. With
        /// checkStateOnly the cache is only probed.
        /// </summary>
        protected DownloadResult DownloadAsync(string url, bool checkStateOnly)
        {
            var dres = DownloadCache.Instance.DownloadAsync(url, new DownloadCacheArgs
            {
                CancellationToken = CancelTokenSource.Token,
                CancelSavingOnCancellation = false,
                WriteEmptyCacheFileOn404 = true,
                ThrowOn404 = false,
                DefaultFileExtension = FileExtension,
                ClientFactory = () => GetHttpClient(),
                MustRevalidateAfter = TimeSpan.FromDays(2), //Damit werden die überfälligen Bilder dann revalidiert
                VaryQuery = true,
                CheckCacheOnly = checkStateOnly
            });
            return new DownloadResult(url, dres) { CheckStateOnly = checkStateOnly };
        }

        protected ITileSource CheckDownload(int col, int row, int zoomLevel)
        {
            var url = GetUrl(col, row, zoomLevel);
            return CheckDownload(url);
        }

        /// <summary>
        /// A source is returned only if the probe task has already run to completion with a valid
        /// result; a probe still pending counts as not cached. Checking the status first means
        /// Result never blocks here.
        /// </summary>
        protected ITileSource CheckDownload(string url)
        {
            var task = DownloadAsync(url, true);
            return task.Task.Status == TaskStatus.RanToCompletion && task.Task.Result.IsValid
                ? new FileTileSource(task.Task.Result.Filename)
                : null;
        }

        protected string FileExtension { get; set; }
        /// <summary>
        /// Key format is zoom/column/row, e.g. column 5, row 9 at zoom 4 gives "4/5/9".
        /// </summary>
        private static string GetTileKey(ColRow cr, int zoomLevel) => $"{zoomLevel}/{cr.Col}/{cr.Row}";

        /// <summary>
        /// Returns at once in every case. An empty URL yields an empty tile, a completed valid
        /// download yields the image, and a failed, cancelled or invalid one yields an error tile.
        /// In wait mode a placeholder is queued; otherwise a continuation fills the tile later and
        /// a replacement image or empty placeholder is shown meanwhile.
        /// </summary>
        private TileResult InternalGetTile(ColRow cr, Zoom zoomLevel, bool waitForCompletion)
        {
            if (m_bDisposed)
                throw new ObjectDisposedException(nameof(TileSetRasterProvider));

            if (zoomLevel.Tile > m_nMaxZoomLevel)
                throw new ArgumentOutOfRangeException(nameof(zoomLevel));

            int index = 0;
            var tr = new TileResult();

            var url = GetUrl(cr.Col, cr.Row, zoomLevel.Tile);
            var sTileKey = GetTileKey(cr, zoomLevel.Tile);
            var iCorners = GetTileCorners(cr.Col, cr.Row, zoomLevel.Tile);

            //Direktes Vermeiden weiterer Downloads im Fehlerfall
            if (string.IsNullOrEmpty(url))
            {
                tr.Tile = new GeographicRasterImageTile(sTileKey, iCorners, (ITileSource)null, true, zoomLevel.Tile, cr.Row, cr.Col);
                return tr;
            }

            //Hole Datei aus dem Cache
            var dres = DownloadAsync(url, false);

            //IsFaulted eingefügt, damit bei Verbindungsverlust nicht mehr als ein Bild pro Kachel versucht wird herunterzuladen.

            if (dres.Task.IsCompleted && !dres.Task.IsFaulted && !dres.Task.IsCanceled && dres.Task.Result.IsValid)
            {
                //Aus dem Cache geholt, egal ob die letzte Version ist!
                var src = new FileTileSource(dres.Task.Result.Filename);
                tr.Tile = new GeographicRasterImageTile(sTileKey, iCorners, src, true, zoomLevel.Tile, cr.Row, cr.Col);
                return tr;
            }

            //Wir müssen einen Download starten bzw. das Bild ist bereits im Cache aber nicht verfügbar
            var dresNull = dres.Task.IsCompleted && (dres.Task.IsFaulted || dres.Task.IsCanceled || !dres.Task.Result.IsValid);

            if (dresNull)
            {
                //Bild konnte nicht heruntergeladen werden und nicht aus dem Cache abgerufen werden.
                tr.Tile = new GeographicRasterImageTile(sTileKey, iCorners, TileStates.InError, (ITileSource)null, false, zoomLevel.Tile, cr.Row, cr.Col);
                return tr;
            }

            // The placeholder is queued with its TileResult so WaitForCompletion can replace the
            // tile once the download ends.
            if (waitForCompletion) //Die Wartezeit ist nun zentral festgelegt
            {
                //Bild wird gerade erst heruntergeladen oder noch im Download
                tr.Tile = new GeographicRasterImageTile(sTileKey, iCorners, (ITileSource)null, true, zoomLevel.Tile, cr.Row, cr.Col);

                var taskEntry = new TaskItem
                {
                    Task = dres.Task,
                    TileKey = sTileKey,
                    TileUrl = url,
                    ImageCorners = iCorners,
                    ColRow = cr,
                    Zoomlevel = zoomLevel,
                    TileResult = tr
                };
                _CurrentTasks.Add(taskEntry);
                return tr;
            }

            // web download
            var m_ImagesMidpointWithoutBitmap = new GeographicRasterImageTile(sTileKey, iCorners, (ITileSource)null, true, zoomLevel.Tile, cr.Row, cr.Col);

            // Auch nach dem Herunterladen, Bild noch im Cache ändern

            if (!dres.ContinuationAdded)
            {
                dres.ContinuationAdded = true;

                // Runs synchronously on the thread completing the download and is skipped once
                // ClearCache cancels the token. On success it replaces the caller's tile and
                // raises TileAvailable; on failure it installs an error tile; faults are reported
                // at most once a minute.
                dres.Task.ContinueWith(
                    (t, tVal) =>
                    {
                        var tup = (Tuple<int, TileResult, GeographicRasterImageTile>)tVal;
                        if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                        {
                            //Auf erfolgreichen Download prüfen
                            if (t.Result.IsValid)
                            {
                                // Only tiles whose captured value still matches _Generation are
                                // updated and announced.
                                if (_Generation == tup.Item1)
                                {
                                    tup.Item2.Tile = new GeographicRasterImageTile(tup.Item3.Key, tup.Item3.ImageCorners,
                                        new FileTileSource(t.Result.Filename), true, tup.Item3.Zoom, tup.Item3.Row, tup.Item3.Column);
                                    OnTileAvailable(this, new TileAvailableEventArgs(tup.Item2));
                                }
                            }
                        }

                        if (t.IsCompleted)
                        { 
                            if (t.IsFaulted || !t.Result.IsValid)
                            {
                                //Bild konnte nicht heruntergeladen werden -> Fehleranzeigen
                                tup.Item2.Tile = new GeographicRasterImageTile(tup.Item3.Key, tup.Item3.ImageCorners,
                                    TileStates.InError, (ITileSource)null, true, tup.Item3.Zoom, tup.Item3.Row, tup.Item3.Column);
                            }
                        }

                        if (t.IsFaulted && t.Exception != null)
                        {
                            // TickCount difference in milliseconds; a fault is reported only if
                            // more than 60000 ms have passed since the last report.
                            if (Environment.TickCount - _LastException > 60000)
                            {
                                _LastException = Environment.TickCount;
                                //Telemetrie: Nur einmal pro Minute Exceptions melden
                                TraceHelper.TraceAndReportError(t.Exception, false);
                            }
                        }
                    }, Tuple.Create(index, tr, m_ImagesMidpointWithoutBitmap),
                    CancelTokenSource.Token,
                    TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Current);
            }

            // While the download runs, a cached tile from a neighbouring zoom level, rescaled to
            // this tile, is shown if available.
            var tempReplacementImage = GetTempReplacementImageFromOtherZoomLevel(cr.Col, cr.Row, zoomLevel.Tile);
            if (tempReplacementImage != null)
            {
                tr.Tile = tempReplacementImage;
                return tr;
            }

            // No download result and no replacement: an empty placeholder that the continuation
            // will replace.
            tr.Tile = new GeographicRasterImageTile(sTileKey, iCorners, (ITileSource)null, true, zoomLevel.Tile, cr.Row, cr.Col);
            return tr;
        }

        #region DrawTiles (Interface-Methode)

        /// <summary>
        /// Beginnt eine Kacheldarstellung
        /// </summary>
        public void BeginDrawTiles()
        {
            // The template is logged only when it differs from the last one logged, so repeated
            // draw cycles for the same source send one event.
            if (_TelemetryLastUrl != _CurrentUrlTemplate)
            {
                //Ignoriere mehrfache Aufrufe
                _TelemetryLastUrl = _CurrentUrlTemplate;

                BriveVik.Services.Telemetry.LogAction(nameof(TileSetRasterProvider), new Dictionary<string, string>()
                {
                    {"Url", _TelemetryLastUrl}
                }, null);
            }
        }

        /// <summary>
        /// Waits for all queued downloads with one overall timeout, then writes images into the
        /// TileResult objects of the tasks that completed validly. Tiles that failed, were
        /// cancelled or timed out keep their placeholder.
        /// </summary>
        private void WaitForCompletion()
        {
            if (_CurrentTasks == null)
                return;

            // The list is copied first because tiles may be added while the wait is in progress.
            var allTasks = _CurrentTasks.ToArray(); //Wichtig - CurrentTasks kann sich durch parallele Ausgabe ändern!
            var downloadTasks = allTasks.Select(i => i.Task).ToArray();

            try
            {
                if (allTasks.Length > 0)
                {
                    var nTimeTimeout = RequestWaitTimeout.Value;
                    // Allows one per-tile wait per task plus one, never less than 60000 ms; e.g.
                    // 2000 ms and 10 tasks give 22000 and so 60000, while 40 tasks give 82000.
                    var nTimeout = Math.Max(60000, nTimeTimeout + allTasks.Length * nTimeTimeout);
                    // Cancelling the token through ClearCache ends the wait with
                    // OperationCanceledException; faulted tasks surface as AggregateException;
                    // both are caught below.
                    if (!Task.WaitAll(downloadTasks, nTimeout, CancelTokenSource.Token))
                        Trace.TraceError($"{nameof(TileSetRasterProvider)}.{nameof(EndDrawTiles)}: Tile download timeout: {nTimeout}ms");
                }
            }
            catch (AggregateException x)
            {
                //Normalerweise dürfte keine Fehler geliefert werden -> Ignorieren und unten prüfen
                TraceHelper.TraceError(x);
            }
            catch (OperationCanceledException)
            {
                //Warten wurde abgebrochen -> unten prüfen
            }

            foreach (var a in allTasks)
            {
                //Alle verarbeiteten Tasks nach Prüfung durchgehen
                var src = (a.Task.IsCompleted && !a.Task.IsFaulted && !a.Task.IsCanceled && a.Task.Result.IsValid)
                    ? new FileTileSource(a.Task.Result.Filename)
                    : null;

                if (src != null)
                {
                    var ta = new GeographicRasterImageTile(a.TileKey, a.ImageCorners, src, true, a.Zoomlevel.Tile, a.ColRow.Row, a.ColRow.Col);
                    a.TileResult.Tile = ta;
                }
            }
        }

        /// <summary>
        /// Beendet eine Kacheldarstellung
        /// </summary>
        public void EndDrawTiles()
        {
            _CurrentTasks.Clear();
        }
        #endregion

        /// <summary>
        /// Overridable switch; returning false disables GetTempReplacementImageFromOtherZoomLevel
        /// for this provider.
        /// </summary>
        protected virtual bool UseTempReplacementImageFromOtherZoomLevels() => true;

        /// <summary>
        /// Sucht in benachbarten Zoomstufen bereits im Cache vorhandene Kacheln und liefert daraus ein vorläufiges Ersatzbild.
        /// </summary>
        public IGeographicRasterImageTile GetTempReplacementImageFromOtherZoomLevel(int nCol, int nRow, int zoomLevel)
        {
            if (zoomLevel == 0) //im Zoomlevel 0 gibt es noch nichts zum Ersetzen
                return null;

            if (!UseTempReplacementImageFromOtherZoomLevels())
                return null;

            var size = new Size(TileSystem.TilePixelSize, TileSystem.TilePixelSize);

            //Ersetze dieses Bild durch auf kleinerem Zoomlevel vorhandenes Bild
            var myFactor = 1;
            // Level 0 is never used, so e.g. a request at zoom 2 only checks level 1, while zoom
            // 10 checks levels 9 down to 6.
            for (var zoomLevel2 = zoomLevel - 1; zoomLevel2 > zoomLevel - 5 && zoomLevel2 > 0; zoomLevel2--)
            {
                myFactor *= 2;

                // E.g. tile (5,3) at zoom 10 with factor 2 looks for parent (2,1) at zoom 9.
                var src = CheckDownload(nCol / myFactor, nRow / myFactor, zoomLevel2);
                if (src != null)
                {
                    // Crops a region 1/factor of the parent's size, offset by the remainder; for
                    // (5,3) with factor 2 on a 256-pixel parent the crop is 128x128 starting at
                    // (128,128).
                    var imStandIn = new Tiles.ImageSources.TransformedTileSource.ImageTransformation(src,
                        new Rectangle(new Point(nCol % myFactor * src.Size.Width / myFactor, nRow % myFactor * src.Size.Height / myFactor),
                            new Size(src.Size.Width / myFactor, src.Size.Height / myFactor)),
                        new Rectangle(Point.Empty, size));

                    var imt3 = new TransformedTileSource(new[] { imStandIn }, size);

                    ColRow colrow = new ColRow(nCol / myFactor, nRow / myFactor);
                    string sDbgKey = "R(" + GetTileKey(colrow, zoomLevel2) + "," + GetTileKey(new ColRow(nCol, nRow), zoomLevel) + ")";
                    var ic = GetTileCorners(nCol, nRow, zoomLevel);

                    return new GeographicRasterImageTile(sDbgKey, ic, TileStates.ReplacementAvailable, imt3, true, zoomLevel, nRow, nCol);
                }
            }

            // Only possible below the maximum zoom; the four children are the tiles at twice the
            // column/row plus 0 or 1.
            if (zoomLevel + 1 <= m_nMaxZoomLevel)
            {
                var zoom = zoomLevel + 1;
                var lsrcs = new ITileSource[4];
                lsrcs[0] = CheckDownload(nCol * 2, nRow * 2, zoom);
                lsrcs[1] = CheckDownload(nCol * 2 + 1, nRow * 2, zoom);
                lsrcs[2] = CheckDownload(nCol * 2, nRow * 2 + 1, zoom);
                lsrcs[3] = CheckDownload(nCol * 2 + 1, nRow * 2 + 1, zoom);
                if (lsrcs[0] != null && lsrcs[1] != null && lsrcs[2] != null && lsrcs[3] != null)
                {
                    var limt = new List<Tiles.ImageSources.TransformedTileSource.ImageTransformation>();
                    var rsi = new Rectangle(Point.Empty, size);
                    var rtd = new Rectangle(new Point(0, 0), new Size(TileSystem.TilePixelSize / 2, TileSystem.TilePixelSize / 2));

                    limt.Add(new Tiles.ImageSources.TransformedTileSource.ImageTransformation(lsrcs[0], rtd, rsi));
                    // The quadrant rectangle moves through (0,0), (half,0), (half,half) and
                    // (0,half), matching children 0, 1, 3 and 2 in that order.
                    rtd.X = TileSystem.TilePixelSize / 2;
                    limt.Add(new Tiles.ImageSources.TransformedTileSource.ImageTransformation(lsrcs[1], rtd, rsi));
                    rtd.Y = TileSystem.TilePixelSize / 2;
                    limt.Add(new Tiles.ImageSources.TransformedTileSource.ImageTransformation(lsrcs[3], rtd, rsi));
                    rtd.X = 0;
                    limt.Add(new Tiles.ImageSources.TransformedTileSource.ImageTransformation(lsrcs[2], rtd, rsi));

                    var imt3 = new TransformedTileSource(limt, size);

                    ColRow colrow = new ColRow(nCol * 2, nRow * 2);
                    string sDbgKey = "R(" + GetTileKey(colrow, zoom) + "," + GetTileKey(new ColRow(nCol, nRow), zoomLevel) + ")";

                    var ic = GetTileCorners(nCol, nRow, zoomLevel);

                    // As in the coarser branch, the zoom, row, column and corners are those of
                    // the requested tile.
                    return new GeographicRasterImageTile(sDbgKey, ic, TileStates.ReplacementAvailable, imt3, true, zoomLevel, nRow, nCol);
                }
            }

            return null;
        }


        protected void OnTileAvailable(object sender, TileAvailableEventArgs e)
        {
            TileAvailable?.Invoke(sender, e);
        }

        /// <summary>
        /// A single assignable delegate, so setting it replaces any previous handler; Dispose sets
        /// it to null.
        /// </summary>
        public Action<object, TileAvailableEventArgs> TileAvailable { get; set; }
        /// <summary>
        /// Overridable; null leaves the HTTP handler with its default credential settings.
        /// </summary>
        public virtual NetworkCredential GetTileAccessCredentials()
        {
            return null;
        }

        /// <summary>
        /// Dropping the client makes the next GetHttpClient call build a new one with the current
        /// credentials.
        /// </summary>
        protected virtual void OnTileAccessCredentialsChanged()
        {
            _HttpClient = null;
        }

        /// <summary>
        /// Any URL that fails to parse returns false instead of throwing.
        /// </summary>
        private static bool IsFile(string url)
        {
            try
            {
                var uri = new Uri(url);
                return uri.IsFile;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a blank bitmap of one tile's pixel size through the drawing factory.
        /// </summary>
        IBitmap GetEmptyBitmap()
        {
            return m_fact.CreateBitmap(TileSystem.TilePixelSize, TileSystem.TilePixelSize);
        }


        /// <summary>
        /// Created lazily and shared by all downloads through the ClientFactory passed to
        /// DownloadCache.
        /// </summary>
        private HttpClient _HttpClient;

        /// <summary>
        /// Ändere die HttpClientInstanz eines automatisch erzeugten Providers. Die Instanz wird nicht freigegeben!
        /// </summary>
        public Action<HttpClient> InitializeHttpClient { get; set; }

        /// <summary>
        /// Builds the client on first use with credentials, a 10-second timeout and Accept headers
        /// matching TileFormat. The InitializeHttpClient callback runs for every newly built
        /// client, and on an existing one only when forceInitialize is true.
        /// </summary>
        private HttpClient GetHttpClient(bool forceInitialize = false)
        {
            if (_HttpClient == null)
            {
                HttpClientHandler handler = RequestHelper.InitializeDefaultHttpClient();

                var cred = GetTileAccessCredentials();
                if (cred != null)
                {
                    handler.Credentials = cred;
                    handler.UseDefaultCredentials = false;
                }

                var client = RequestHelper.CreateDefaultHttpClient(handler);

                client.Timeout = new TimeSpan(0, 0, 10); //Für Bilddownloads besser kürzen.

                // Ensures a freshly built client always passes through InitializeHttpClient.
                forceInitialize = true;

                // Raster tiles accept PNG, JPEG and GIF; the vector formats are added in the
                // separate check below.
                switch (TileFormat)
                {
                    case TileFormats.Raster:
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("image/png"));
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("image/jpeg"));
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("image/gif"));
                        break;
                }
                if (TileFormat == TileFormats.Vector)
                {
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/vnd.mapbox-vector-tile"));
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/x-protobuf"));
                }

                _HttpClient = client;
            }
            if(forceInitialize)
                InitializeHttpClient?.Invoke(_HttpClient);

            return _HttpClient;
        }
    }
}
