using BriveVik.Drawing;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;

namespace BriveVik.PTVConnector.proj4
{
    /// <summary>
    /// Umrechnungen zwischen geographischen Koordinaten (Grad, EPSG:4326) und der
    /// Esri-Web-Mercator-Projektion, in der die PTV-Server ihre Kartenausschnitte erwarten.
    /// </summary>
    internal static class Projections
    {
        /// <summary>Projektion von Grad in sphärische Mercator</summary>
        internal static readonly BriveVik.Projection.Projection ProjMercator = new BriveVik.Projection.Projection(SpatialReference.LatLonWGS84, SpatialReference.EsriSphereMercator);

        /// <summary>
        /// Wandelt einen geographischen Koordinatenbereich in Esri-Web-Mercator-Koordinaten um
        /// </summary>
        /// <param name="llReq">Geographischer Koordinatenbereich (Grad)</param>
        /// <returns>Mercator-Koordinatenbereich</returns>
        internal static RectangleF LatLonReqToMercBounds(RectangleF llReq)
        {
            // All four corners are projected and their bounding box is taken.
            PointF[] corners = new PointF[4];
            corners[0] = new PointF(llReq.Left, llReq.Top);
            corners[1] = new PointF(llReq.Right, llReq.Top);
            corners[2] = new PointF(llReq.Right, llReq.Bottom);
            corners[3] = new PointF(llReq.Left, llReq.Bottom);

            for (var i = 0; i < 4; ++i)
            {
                corners[i] = ProjMercator.Transform(corners[i]);
            }

            RectangleF rtMerc = RectangleF.EmptyGstv;
            for (var i = 0; i < 4; ++i)
            {
                rtMerc.Insert(corners[i]);
            }
            return rtMerc;
        }

        /// <summary>Wandelt Esri-Web-Mercator-Koordinaten in geographische Koordinaten um</summary>
        /// <param name="rtMerc">Mercator-Koordinatenbereich</param>
        /// <returns>Ecken in geographischen Koordinaten (Grad)</returns>
        internal static ImageCorners MercRectToLatLon(RectangleF rtMerc)
        {
            // Same corner order as PTVServerRasterProvider.MercRectToLatLon.
            ImageCorners ic = new ImageCorners();
            ic.SouthWest = new PointF(rtMerc.Left, rtMerc.Bottom);
            ic.SouthEast = new PointF(rtMerc.Right, rtMerc.Bottom);
            ic.NorthWest = new PointF(rtMerc.Left, rtMerc.Top);
            ic.NorthEast = new PointF(rtMerc.Right, rtMerc.Top);

            ic.SouthWest = ProjMercator.Retransform(ic.SouthWest);
            ic.SouthEast = ProjMercator.Retransform(ic.SouthEast);
            ic.NorthWest = ProjMercator.Retransform(ic.NorthWest);
            ic.NorthEast = ProjMercator.Retransform(ic.NorthEast);
            return ic;
        }
    }
}
