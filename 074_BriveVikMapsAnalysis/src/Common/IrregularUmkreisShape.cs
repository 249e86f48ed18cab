/*
 * Models a circle whose outline is computed on the sphere, because no constant scale fits its
 * area. The outline points come lazily from a spherical circle around the center and are cached.
 * Bounds and the polygon are built from those points, while containment measures the true distance
 * to the center instead. Drawing uses an ellipse over the outline's bounding box when the center
 * sits near the middle of those bounds, and a closed curve through the points otherwise.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using System;
using System.Linq;

namespace BriveVik.Maps.Analysis.Common
{
   internal class IrregularUmkreisShape : UmkreisShapeBase
   {
      public IrregularUmkreisShape(UmkreisanalyseImplementation impl, SpatialReference sr, IGeoCoordinate centerPoint, double radius) : base(impl, sr, centerPoint, radius)
      {
      }
      PointF[] _contour;
      bool? _canUseEllipse;

      protected override bool InternalContains(PointF pt)
      {
         var dist = DistanceCalculation.CalcDistance(pt, GetCenter(), SpatialReference);
         // A point at exactly Radius from the center is outside.
         var contains = dist < Radius;

         return contains;
      }

      void InvalidateCachedContour()
      {
         _contour = null;
      }

      PointF[] Contour
      {
         get
         {
            if (_contour != null)
            {
               return _contour;
            }
            // Computed on first use only. Later calls reuse the array until
            // InvalidateCachedContour clears it.
            _contour = DistanceCalculation.GetSphericCirclePoints(GetCenter(), SpatialReference, Radius, 16).ToArray();
            return _contour;
         }
      }

      bool CanUseEllipse()
      {
         if (_canUseEllipse.HasValue)
         {
            return _canUseEllipse.Value;
         }

         var center = GetCenter();
         var bounds = GetBounds();
         var boundsCenter = bounds.GetCenter();

         // The result is kept for the life of the shape. Example: bounds 0.4 wide and a center
         // 0.015 off the bounds center in x give 0.015 < 0.02, so the x test passes.
         _canUseEllipse = Math.Abs(center.X - boundsCenter.X) < bounds.Width / 20
                          && Math.Abs(center.Y - boundsCenter.Y) < bounds.Height / 20;


         return _canUseEllipse.Value;
      }


      protected override void AddContourToPath(IGraphicsPath gp)
      {
         if (CanUseEllipse())
         {
            gp.AddEllipse(Contour.GetBoundingBox());
         }
         else
         {
            // Off-center circles get a curve through all but the last contour point, which follows
            // the distorted outline.
            gp.AddClosedCurve(Contour.Take(Contour.Length - 1).ToArray());
         }

      }

      protected override RectangleF InternalGetBounds()
      {
         // Each call builds a new polygon from the cached contour and reads its bounding box.
         var pg = InternalToPolyPolygonF();
         return pg.BoundingBox;
      }

      protected override PolyPolygonF InternalToPolyPolygonF()
      {
         var pp = new PolygonF(Contour);
         return (PolyPolygonF)pp;
      }


   }
}
