/*
 * Draws and hit-tests a circle as an axis-aligned ellipse in map coordinates, for spatial
 * references where one coordinates-per-meter pair fits the whole area. The radius in meters
 * becomes two half-axes, one per direction. Drawing, bounds, containment and the polygon all use
 * these same half-axes, so they agree with each other.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using System;

namespace BriveVik.Maps.Analysis.Common
{
   internal class EllipticalUmkreisShape : UmkreisShapeBase
   {
      public EllipticalUmkreisShape(UmkreisanalyseImplementation impl, SpatialReference sr, CoordinatesPerMeter constantCoordinatesPerMeter, IGeoCoordinate centerPoint, double radius) : base(impl, sr, centerPoint, radius)
      {
         // A constant scale is required here; CreateElement uses the irregular shape when it has
         // none.
         if (constantCoordinatesPerMeter == null)
         {
            throw new ArgumentNullException(nameof(constantCoordinatesPerMeter));
         }
         ConstantCoordinatesPerMeter = constantCoordinatesPerMeter;
      }
      public CoordinatesPerMeter ConstantCoordinatesPerMeter { get; private set; }

      public (float latitude, float longitude) RadiusCoord
      {
         get
         {
            if (ConstantCoordinatesPerMeter != null)
            {
               // Example: a 25000 m radius and a latitude factor of 0.00001 per meter give a
               // latitude half-axis of 0.25.
               return
                 ((float)(Radius * ConstantCoordinatesPerMeter.DirectionLat),
                  (float)(Radius * ConstantCoordinatesPerMeter.DirectionLon));
            }
            else
            {
               var cpm = DistanceCalculation.GetCoordinatesPerMeter(CenterPoint.ToPoint(SpatialReference), SpatialReference); 

               return ((float)(Radius * cpm.DirectionLat),
                     (float)(Radius * cpm.DirectionLon));
            }
         }
      }

      public RectangleF EllipseBounds
      {
         get
         {
            var center = CenterPoint.ToPoint(SpatialReference);
            var rc = RadiusCoord;
            // The width is twice the longitude half-axis and the height twice the latitude
            // half-axis, centered on the projected center.
            var ellipseBounds = RectangleF.CreateCenteredOn(center, rc.longitude * 2, rc.latitude * 2);

            return ellipseBounds;
         }
      }
      protected override void AddContourToPath(IGraphicsPath gp)
      {

         gp.AddEllipse(EllipseBounds);
      }

      protected override bool InternalContains(PointF pt)
      {

         var center = GetCenter();
         // Normalises each axis by its own radius, so the test matches the drawn ellipse.
         var rc = RadiusCoord;
         var dx = (pt.X - center.X) / rc.longitude;
         var dy = (pt.Y - center.Y) / rc.latitude;
         // A point lying exactly on the outline counts as outside.
         var contains = dx * dx + dy * dy < 1;

         return contains;
      }

      protected override RectangleF InternalGetBounds()
      {
         return EllipseBounds;
      }

      protected override PolyPolygonF InternalToPolyPolygonF()
      {
         // The polygon follows the drawn ellipse, each axis with its own radius, with 360 vertices.
         var center = GetCenter();
         var rc = RadiusCoord;
         // Each unit-polygon point is scaled by the longitude half-axis in x and the latitude
         // half-axis in y, then shifted to the center.
         var pp = new PolygonF(PointF.Empty, 1, 360).Transform(p => new PointF(center.X + p.X * rc.longitude, center.Y + p.Y * rc.latitude));
         return (PolyPolygonF)pp;
      }


   }
}
