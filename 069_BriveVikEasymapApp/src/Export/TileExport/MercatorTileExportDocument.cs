using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Export.TileExport
{
    /// <summary>
    /// Tiles of the web-mercator pyramid (as OpenStreetMap and the common web maps use them):
    /// zoom level z has 2^z x 2^z tiles of 256 pixels, column x from 180° west eastwards, row y
    /// from about 85.05° north southwards.
    /// </summary>
    public class MercatorTileExportDocument : TileExportDocument
    {
        /// <summary>Half the circumference of the web-mercator earth (metres).</summary>
        private const double OriginShift = 20037508.342789244;

        /// <summary>Ground resolution at the equator at zoom level 0 (metres per 256-pixel tile pixel).</summary>
        private const double InitialResolution = 2 * OriginShift / 256.0;

        /// <summary>Size of a screen pixel (96 dpi) in metres.</summary>
        private const double MetresPerScreenPixel = 0.0254 / 96.0;

        public MercatorTileExportDocument(IDrawingFactory drawingFactory)
            : base(drawingFactory)
        {
        }

        protected override RectangleF GetTileBoundsLonLat(int zoom, TileAddress address)
        {
            int n = TilesPerAxis(zoom);
            double west = address.X * 360.0 / n - 180.0;
            double east = (address.X + 1) * 360.0 / n - 180.0;
            double north = TileRowToLat(address.Y, n);
            double south = TileRowToLat(address.Y + 1, n);
            return RectangleF.FromLTRB((float)west, (float)south, (float)east, (float)north);
        }

        protected override TileAddress GetTileAddress(int zoom, double lon, double lat)
        {
            int n = TilesPerAxis(zoom);
            lat = Math.Max(-85.05112878, Math.Min(85.05112878, lat));
            double latRad = lat * Math.PI / 180.0;
            int x = (int)Math.Floor((lon + 180.0) / 360.0 * n);
            int y = (int)Math.Floor((1.0 - Math.Log(Math.Tan(latRad) + 1.0 / Math.Cos(latRad)) / Math.PI) / 2.0 * n);
            return new TileAddress(Math.Max(0, Math.Min(n - 1, x)), Math.Max(0, Math.Min(n - 1, y)));
        }

        private static double TileRowToLat(int y, int n)
        {
            double t = Math.PI * (1.0 - 2.0 * y / n);
            return Math.Atan(Math.Sinh(t)) * 180.0 / Math.PI;
        }

        /// <summary>
        /// Scale denominator (1 : x) at which a tile of the zoom level shows the map on a 96-dpi
        /// screen, at the latitude of the map's view centre.
        /// </summary>
        public static float MetricScaleForZoomlevel(GeographicArea area, int zoomLevel)
        {
            double lat = 0;
            if (area != null && area.Viewport != null)
            {
                RectangleF view = area.Viewport.Bounds;
                PointF center = new PointF(view.Left + view.Width / 2, view.Top + view.Height / 2);
                var projection = area.ProjectionObject;
                if (projection != null)
                {
                    center = projection.Transform(center);
                }
                lat = Math.Max(-85.0511, Math.Min(85.0511, center.Y));
            }
            double groundResolution = InitialResolution * Math.Cos(lat * Math.PI / 180.0) / Math.Pow(2, zoomLevel);
            return (float)(groundResolution / MetresPerScreenPixel);
        }

        /// <summary>
        /// The mapping from the map's coordinates to the pixels of the whole tile pyramid at the
        /// zoom level (2^z * 256 pixels wide, north up), as an affine approximation around the map's
        /// view.
        /// </summary>
        public static Matrix MatrixForZoomlevel(GeographicArea area, int zoomLevel)
        {
            double worldPixels = 256.0 * Math.Pow(2, zoomLevel);
            RectangleF view = (area != null && area.Viewport != null) ? area.Viewport.Bounds : new RectangleF(-180, -85, 360, 170);
            var projection = area?.ProjectionObject;

            PointF[] mapPts =
            {
                new PointF(view.Left, view.Top),
                new PointF(view.Right, view.Top),
                new PointF(view.Left, view.Bottom)
            };
            PointF[] pixelPts = new PointF[3];
            for (int i = 0; i < 3; i++)
            {
                PointF lonLat = projection != null ? projection.Transform(mapPts[i]) : mapPts[i];
                double lat = Math.Max(-85.05112878, Math.Min(85.05112878, lonLat.Y)) * Math.PI / 180.0;
                double px = (lonLat.X + 180.0) / 360.0 * worldPixels;
                double py = (1.0 - Math.Log(Math.Tan(lat) + 1.0 / Math.Cos(lat)) / Math.PI) / 2.0 * worldPixels;
                pixelPts[i] = new PointF((float)px, (float)py);
            }

            // The affine map through the three point pairs.
            double ax = mapPts[1].X - mapPts[0].X, ay = mapPts[1].Y - mapPts[0].Y;
            double bx = mapPts[2].X - mapPts[0].X, by = mapPts[2].Y - mapPts[0].Y;
            double det = ax * by - ay * bx;
            if (Math.Abs(det) < 1e-12)
            {
                return new Matrix();
            }
            double ux = pixelPts[1].X - pixelPts[0].X, uy = pixelPts[1].Y - pixelPts[0].Y;
            double vx = pixelPts[2].X - pixelPts[0].X, vy = pixelPts[2].Y - pixelPts[0].Y;
            // Solve [m11 m21; m12 m22] * [a b] = [u v]
            double m11 = (ux * by - vx * ay) / det;
            double m21 = (vx * ax - ux * bx) / det;
            double m12 = (uy * by - vy * ay) / det;
            double m22 = (vy * ax - uy * bx) / det;
            double dx = pixelPts[0].X - (m11 * mapPts[0].X + m21 * mapPts[0].Y);
            double dy = pixelPts[0].Y - (m12 * mapPts[0].X + m22 * mapPts[0].Y);
            return new Matrix((float)m11, (float)m12, (float)m21, (float)m22, (float)dx, (float)dy);
        }
    }
}
