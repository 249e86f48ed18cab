using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using Registry = BriveVik.Common.Registry.Registry;

namespace BriveVik.Easymap.App.Export.TileExport
{
    /// <summary>
    /// Kachelexport: renders a map (or one of its layers) into square tiles of a tile pyramid,
    /// one image per zoom level z and tile column x / row y, written to OutDir under the name
    /// pattern OutFileNaming ("{z}/{x}/{y}.png"). Derived classes define the tiling scheme
    /// (where a tile lies in longitude/latitude).
    /// </summary>
    public abstract class TileExportDocument
    {
        private const string RegistrySection = "TileExport";

        /// <summary>
        /// Column (X) and row (Y) of a tile within its zoom level.
        /// </summary>
        public struct TileAddress
        {
            public TileAddress(int x, int y)
            {
                X = x;
                Y = y;
            }

            public int X { get; set; }

            public int Y { get; set; }

            public override string ToString()
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", X, Y);
            }
        }

        protected TileExportDocument(IDrawingFactory drawingFactory)
        {
            DrawingFactory = drawingFactory ?? throw new ArgumentNullException(nameof(drawingFactory));
            OutDir = Registry.Default.ReadValue(RegistrySection, "OutDir", Path.Combine(Path.GetTempPath(), "Tiles"));
            OutFileNaming = Registry.Default.ReadValue(RegistrySection, "OutFileNaming", "{z}/{x}/{y}.png");
            ZoomlevelMin = Registry.Default.ReadValue(RegistrySection, "ZoomlevelMin", 1);
            ZoomlevelMax = Registry.Default.ReadValue(RegistrySection, "ZoomlevelMax", 10);
            SkipEmptyTiles = Registry.Default.ReadValue(RegistrySection, "SkipEmptyTiles", true);
            SkipExistingTiles = Registry.Default.ReadValue(RegistrySection, "SkipExistingTiles", false);
            AntiAlias = Registry.Default.ReadValue(RegistrySection, "AntiAlias", true);
            TileSize = new Size(256, 256);
            ImageFormat = new PNGImageFormat(drawingFactory);
            SaveImage = true;
        }

        #region Settings

        [Browsable(false)]
        public IDrawingFactory DrawingFactory { get; private set; }

        /// <summary>
        /// The maps that can be exported.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<GeographicArea> MasterEnumerator { get; set; }

        /// <summary>
        /// The exported map.
        /// </summary>
        [Category("Karte")]
        [DisplayName("Karte")]
        [TypeConverter(typeof(MapConverter))]
        public GeographicArea Map { get; set; }

        /// <summary>
        /// When set, only this layer of the map is drawn into the tiles.
        /// </summary>
        [Browsable(false)]
        public WindowlessComponent Layer { get; set; }

        [Category("Ausgabe")]
        [DisplayName("Verzeichnis")]
        public string OutDir { get; set; }

        /// <summary>
        /// Name of a tile file below OutDir; {z}, {x} and {y} stand for zoom level, column and row.
        /// </summary>
        [Category("Ausgabe")]
        [DisplayName("Dateinamen")]
        public string OutFileNaming { get; set; }

        [Category("Ausgabe")]
        [DisplayName("Format")]
        [TypeConverter(typeof(TileExportFormatsConverter))]
        public TileExportFormats TileExportFormat { get; set; }

        /// <summary>
        /// Writes metadata.json (bounds, zoom levels, format) into OutDir.
        /// </summary>
        [Category("Ausgabe")]
        [DisplayName("Metadaten (JSON) schreiben")]
        public bool WriteMetaJson { get; set; }

        [Category("Zoomstufen")]
        [DisplayName("Kleinste Zoomstufe")]
        public int ZoomlevelMin { get; set; }

        [Category("Zoomstufen")]
        [DisplayName("Größte Zoomstufe")]
        public int ZoomlevelMax { get; set; }

        /// <summary>
        /// Only tiles within the area covered by the map's layers are produced (instead of the
        /// whole view of the map).
        /// </summary>
        [Category("Kacheln")]
        [DisplayName("Nur belegte Kacheln")]
        public bool OptimizedProcessing { get; set; }

        /// <summary>
        /// Fully transparent tiles are not written.
        /// </summary>
        [Category("Kacheln")]
        [DisplayName("Leere Kacheln auslassen")]
        public bool SkipEmptyTiles { get; set; }

        /// <summary>
        /// Tiles whose file exists already are not produced again.
        /// </summary>
        [Category("Kacheln")]
        [DisplayName("Vorhandene Kacheln auslassen")]
        public bool SkipExistingTiles { get; set; }

        [Category("Kacheln")]
        [DisplayName("Kantenglättung")]
        public bool AntiAlias { get; set; }

        [Browsable(false)]
        public Size TileSize { get; set; }

        /// <summary>
        /// The image format of the tiles (PNG; its size follows the tile size set by the caller).
        /// </summary>
        [Browsable(false)]
        public BaseImageFormat ImageFormat { get; private set; }

        /// <summary>
        /// When set, ExportTile writes the image into this stream instead of a file.
        /// </summary>
        [Browsable(false)]
        public Stream OutputStream { get; set; }

        /// <summary>
        /// False: ExportTile only renders (GeneratedImage), nothing is written.
        /// </summary>
        [Browsable(false)]
        public bool SaveImage { get; set; }

        /// <summary>
        /// The image of the tile rendered last.
        /// </summary>
        [Browsable(false)]
        public IBitmap GeneratedImage { get; private set; }

        #endregion

        public event EventHandler<ProgressEventArgs> ProgressChanged;

        /// <summary>
        /// Keeps the settings for the next export.
        /// </summary>
        public void SaveToRegistry()
        {
            Registry.Default.WriteValue(RegistrySection, "OutDir", OutDir ?? string.Empty);
            Registry.Default.WriteValue(RegistrySection, "OutFileNaming", OutFileNaming ?? string.Empty);
            Registry.Default.WriteValue(RegistrySection, "ZoomlevelMin", ZoomlevelMin);
            Registry.Default.WriteValue(RegistrySection, "ZoomlevelMax", ZoomlevelMax);
            Registry.Default.WriteValue(RegistrySection, "SkipEmptyTiles", SkipEmptyTiles);
            Registry.Default.WriteValue(RegistrySection, "SkipExistingTiles", SkipExistingTiles);
            Registry.Default.WriteValue(RegistrySection, "AntiAlias", AntiAlias);
        }

        #region Tiling scheme

        /// <summary>
        /// Longitude/latitude bounds of the tile (X: longitude, Y: latitude, Top = south edge).
        /// </summary>
        protected abstract RectangleF GetTileBoundsLonLat(int zoom, TileAddress address);

        /// <summary>
        /// The tile containing the point (longitude, latitude) at the zoom level.
        /// </summary>
        protected abstract TileAddress GetTileAddress(int zoom, double lon, double lat);

        /// <summary>
        /// Number of tiles per row and column at the zoom level.
        /// </summary>
        protected virtual int TilesPerAxis(int zoom)
        {
            return 1 << zoom;
        }

        #endregion

        #region Export

        /// <summary>
        /// Sets the zoom levels from the map's view: the smallest where the view fits into one
        /// tile, the largest six levels deeper (at most 18).
        /// </summary>
        public void AutoCalcZoomlevelMinMax()
        {
            RectangleF lonLat = GetExportAreaLonLat();
            if (lonLat.IsEmpty)
            {
                return;
            }
            double span = Math.Max(lonLat.Width, lonLat.Height * 2);
            int min = span <= 0 ? 0 : (int)Math.Floor(Math.Log(360.0 / span, 2));
            min = Math.Max(0, Math.Min(18, min));
            ZoomlevelMin = min;
            ZoomlevelMax = Math.Min(18, min + 6);
        }

        /// <summary>
        /// Produces all tiles of the zoom levels ZoomlevelMin..ZoomlevelMax that cover the map's
        /// view (or, with OptimizedProcessing, the area covered by its layers).
        /// </summary>
        public void DoExport()
        {
            if (Map == null)
            {
                throw new InvalidOperationException("Keine Karte gewählt.");
            }
            if (TileExportFormat != TileExportFormats.Png)
            {
                throw new NotSupportedException("Vektorkacheln (Pbf) werden nicht erzeugt; wählen Sie das Format Png.");
            }
            int zMin = Math.Max(0, Math.Min(ZoomlevelMin, ZoomlevelMax));
            int zMax = Math.Min(22, Math.Max(ZoomlevelMin, ZoomlevelMax));
            RectangleF area = GetExportAreaLonLat();
            if (area.IsEmpty)
            {
                return;
            }

            var ranges = new List<(int z, TileAddress from, TileAddress to)>();
            long total = 0;
            for (int z = zMin; z <= zMax; z++)
            {
                TileAddress a = GetTileAddress(z, area.Left, area.Bottom);
                TileAddress b = GetTileAddress(z, area.Right, area.Top);
                var from = new TileAddress(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y));
                var to = new TileAddress(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
                ranges.Add((z, from, to));
                total += (long)(to.X - from.X + 1) * (to.Y - from.Y + 1);
            }

            Guid actionId = Guid.NewGuid();
            long done = 0;
            foreach (var range in ranges)
            {
                for (int x = range.from.X; x <= range.to.X; x++)
                {
                    for (int y = range.from.Y; y <= range.to.Y; y++)
                    {
                        ExportTile(range.z, new TileAddress(x, y));
                        done++;
                        RaiseProgress(new ProgressEventArgs(this,
                            string.Format("Kachel {0} von {1} (Zoomstufe {2})", done, total, range.z),
                            total == 0 ? 100f : 100f * done / total, false, actionId));
                    }
                }
            }

            if (WriteMetaJson)
            {
                WriteMetadata(area, zMin, zMax);
            }
            RaiseProgress(new ProgressEventArgs(this, "Kachelexport beendet", 100f, true, actionId));
        }

        /// <summary>
        /// Renders one tile into GeneratedImage and (with SaveImage) writes it to OutputStream or
        /// to its file below OutDir. The map's view is changed for the drawing and put back.
        /// </summary>
        public void ExportTile(int zoom, TileAddress address)
        {
            GeographicArea map = Map;
            if (map == null)
            {
                throw new InvalidOperationException("Keine Karte gewählt.");
            }

            if (TileExportFormat != TileExportFormats.Png)
            {
                throw new NotSupportedException("Vektorkacheln werden nicht erzeugt; wählen Sie das Format Png.");
            }

            string filename = null;
            if (SaveImage && OutputStream == null)
            {
                filename = GetTileFilename(zoom, address);
                if (SkipExistingTiles && File.Exists(filename))
                {
                    return;
                }
            }

            RectangleF lonLat = GetTileBoundsLonLat(zoom, address);
            RectangleF mapRect = LonLatToMapBounds(map, lonLat);
            Size size = TileSize.IsEmpty ? new Size(256, 256) : TileSize;

            GeneratedImage?.Dispose();
            GeneratedImage = null;

            IBitmap bitmap = DrawingFactory.CreateBitmap(size.Width, size.Height);
            bool empty;
            using (IGraphics g = DrawingFactory.CreateGraphics(bitmap))
            {
                g.Clear(Color.Transparent);
                g.SmoothingMode = AntiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None;
                DrawMap(map, g, mapRect, size);
            }
            empty = IsTransparent(bitmap);
            GeneratedImage = bitmap;

            if (!SaveImage || (SkipEmptyTiles && empty))
            {
                return;
            }
            if (OutputStream != null)
            {
                bitmap.Save(OutputStream, BriveVik.Drawing.Imaging.ImageFormat.Png);
                return;
            }
            string dir = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            bitmap.Save(filename, BriveVik.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>
        /// Draws the map (or Layer) with its view set to the map rectangle, scaled to the tile.
        /// </summary>
        private void DrawMap(GeographicArea map, IGraphics g, RectangleF mapRect, Size size)
        {
            ParallelogramF oldViewport = map.Viewport;
            ParallelogramF location = map.Location;
            if (location == null)
            {
                return;
            }
            try
            {
                map.Viewport = new ParallelogramF(mapRect);
                Matrix toTile = location.Bounds.GetTransformation(new RectangleF(0, 0, size.Width, size.Height));
                g.Transform = toTile;
                WindowlessComponent target = Layer ?? map;
                target.Draw(new PaintArgs(g, DrawAction.Grafikexport, new Rectangle(0, 0, size.Width, size.Height)));
            }
            finally
            {
                map.Viewport = oldViewport;
            }
        }

        /// <summary>
        /// True when every pixel of the image is fully transparent.
        /// </summary>
        private static bool IsTransparent(IBitmap bitmap)
        {
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    if (bitmap.GetPixel(x, y).A != 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The file of the tile: OutDir joined with OutFileNaming, {z} {x} {y} replaced.
        /// </summary>
        public string GetTileFilename(int zoom, TileAddress address)
        {
            string naming = string.IsNullOrEmpty(OutFileNaming) ? "{z}/{x}/{y}.png" : OutFileNaming;
            string name = naming
                .Replace("{z}", zoom.ToString(CultureInfo.InvariantCulture))
                .Replace("{x}", address.X.ToString(CultureInfo.InvariantCulture))
                .Replace("{y}", address.Y.ToString(CultureInfo.InvariantCulture))
                .Replace('/', Path.DirectorySeparatorChar);
            return string.IsNullOrEmpty(OutDir) ? name : Path.Combine(OutDir, name);
        }

        /// <summary>
        /// The exported area in longitude/latitude: the map's view, or with OptimizedProcessing
        /// the area its layers cover.
        /// </summary>
        protected RectangleF GetExportAreaLonLat()
        {
            GeographicArea map = Map;
            if (map == null)
            {
                return RectangleF.Empty;
            }
            RectangleF mapBounds = RectangleF.Empty;
            if (OptimizedProcessing)
            {
                ParallelogramF covered = map.GetCoveredArea(GeographicArea.CoveredAreaModes.CoveredAreaModeVisibleOnly);
                if (covered != null)
                {
                    mapBounds = covered.Bounds;
                }
            }
            if (mapBounds.IsEmpty && map.Viewport != null)
            {
                mapBounds = map.Viewport.Bounds;
            }
            if (mapBounds.IsEmpty)
            {
                return RectangleF.Empty;
            }
            return MapToLonLatBounds(map, mapBounds);
        }

        /// <summary>
        /// Bounds in map coordinates of a longitude/latitude rectangle (through the map's
        /// projection; without one the map is taken as longitude/latitude).
        /// </summary>
        protected static RectangleF LonLatToMapBounds(GeographicArea map, RectangleF lonLat)
        {
            var projection = map.ProjectionObject;
            PointF[] corners = Corners(lonLat);
            if (projection != null)
            {
                corners = projection.Retransform(corners);
            }
            return BoundsOf(corners);
        }

        /// <summary>
        /// Longitude/latitude bounds of a rectangle in map coordinates.
        /// </summary>
        protected static RectangleF MapToLonLatBounds(GeographicArea map, RectangleF mapRect)
        {
            var projection = map.ProjectionObject;
            PointF[] corners = Corners(mapRect);
            if (projection != null)
            {
                corners = projection.Transform(corners);
            }
            RectangleF r = BoundsOf(corners);
            // Web tiles end at about 85.05° north and south.
            float top = Math.Max(r.Top, -85.0511f);
            float bottom = Math.Min(r.Bottom, 85.0511f);
            float left = Math.Max(r.Left, -180f);
            float right = Math.Min(r.Right, 180f);
            if (right <= left || bottom <= top)
            {
                return RectangleF.Empty;
            }
            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        private static PointF[] Corners(RectangleF r)
        {
            return new[]
            {
                new PointF(r.Left, r.Top), new PointF(r.Right, r.Top),
                new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom)
            };
        }

        private static RectangleF BoundsOf(PointF[] pts)
        {
            float left = pts.Min(p => p.X), right = pts.Max(p => p.X);
            float top = pts.Min(p => p.Y), bottom = pts.Max(p => p.Y);
            return RectangleF.FromLTRB(left, top, right, bottom);
        }

        private void WriteMetadata(RectangleF lonLat, int zMin, int zMax)
        {
            if (string.IsNullOrEmpty(OutDir))
            {
                return;
            }
            Directory.CreateDirectory(OutDir);
            var inv = CultureInfo.InvariantCulture;
            var sb = new StringBuilder();
            sb.Append("{\n");
            sb.AppendFormat(inv, "  \"name\": \"{0}\",\n", (Map?.Caption ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\""));
            sb.AppendFormat(inv, "  \"format\": \"{0}\",\n", TileExportFormat.ToString().ToLowerInvariant());
            sb.AppendFormat(inv, "  \"minzoom\": {0},\n  \"maxzoom\": {1},\n", zMin, zMax);
            sb.AppendFormat(inv, "  \"bounds\": [{0}, {1}, {2}, {3}],\n", lonLat.Left, lonLat.Top, lonLat.Right, lonLat.Bottom);
            sb.AppendFormat(inv, "  \"tiles\": \"{0}\"\n", (OutFileNaming ?? string.Empty).Replace("\\", "/"));
            sb.Append("}\n");
            File.WriteAllText(Path.Combine(OutDir, "metadata.json"), sb.ToString(), Encoding.UTF8);
        }

        private void RaiseProgress(ProgressEventArgs e)
        {
            ProgressChanged?.Invoke(this, e);
        }

        #endregion

        /// <summary>
        /// Offers the maps of MasterEnumerator by caption in the property grid.
        /// </summary>
        private class MapConverter : System.ComponentModel.TypeConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var doc = context?.Instance as TileExportDocument;
                return new StandardValuesCollection((doc?.MasterEnumerator ?? Enumerable.Empty<GeographicArea>()).ToArray());
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string s)
                {
                    var doc = context?.Instance as TileExportDocument;
                    return doc?.MasterEnumerator?.FirstOrDefault(m => m.Caption == s);
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    return (value as GeographicArea)?.Caption ?? string.Empty;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
