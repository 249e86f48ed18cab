/*
 * Models a circle of a given radius in meters around a geographic center, projected into map
 * coordinates through the spatial reference and a coordinates-per-meter factor. The derived square
 * bounds feed drawing, bounds queries and polygon conversion, while hit testing compares squared
 * distances to the projected center. Drawing stays in the current map transform for solid fills
 * but switches to device space for any other brush.
 */
#region Using directives

using System;

using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

#endregion

namespace BriveVik.Maps.Analysis.Common
{

    internal class UmkreisShape : IShapeOutputElement
    {
        public UmkreisShape(UmkreisanalyseImplementation impl, SpatialReference sr, double coordinatesPerMeter, IGeoCoordinate centerPoint, double radius)
        {
            UmkreisanalyseImplementation = impl;

            CenterPoint = centerPoint;
            Radius = radius;
            SpatialReference = sr;
            CoordinatesPerMeter = coordinatesPerMeter;
        }

        public UmkreisanalyseImplementation UmkreisanalyseImplementation { get; private set; }
        public IGeoCoordinate CenterPoint { get; private set; }
        public SpatialReference SpatialReference { get; private set; }
        public Double CoordinatesPerMeter { get; private set; }
        public Double Radius { get; private set; }
        /// <summary>
        /// Radius in map units, e.g. 250 m at 0.02 coordinates per meter gives 5.
        /// </summary>
        public float RadiusCoord => (float)(Radius * CoordinatesPerMeter);

        public RectangleF EllipseBounds
        {
            get
            {
                PointF center = CenterPoint.ToPoint(SpatialReference);
                // The bounds are a square with sides twice the radius, so the example above gives
                // a 10 by 10 rectangle centered on the projected point.
                float size = RadiusCoord * 2;

                return RectangleF.CreateCenteredOn(center, size, size);
            }
        }

        public void Draw(IGraphics g, IShapeOutputDisplaySettings settings)
        {
            if (g == null || settings == null)
            {
                return;
            }

            RectangleF r = EllipseBounds;

            if (r.IsEmpty)
            {
                return;
            }

            // Solid brushes are filled and outlined directly under the current map transform, with
            // the border pen used as given.
            if (settings.Fill is SolidBrush)
            {
                using (PrepareBrushInplaceScope lb = new PrepareBrushInplaceScope(settings.Fill))
                {
                    lb.PrepareForDrawing(g, r);
                    g.FillEllipse(lb.Brush, r);
                }
                g.DrawEllipse(settings.Border, r);
                return;
            }

            // Save current state and set Identity to form default transform
            GraphicsState state = g.Save();
            {
                // get absolute ellipse position
                RectangleF bounds = r.TransformRect(g.Transform);

                // The first matrix element is taken as the map-to-device scale and multiplies the
                // border width, so a 2-unit border at scale 3 becomes a 6-unit pen in the reset
                // space.
                float scale = g.Transform.Elements[0];

                // With the transform reset, the brush is prepared against the device-space bounds
                // and fills them, not the map-space ones.
                g.ResetTransform();

                using (PrepareBrushInplaceScope lb = new PrepareBrushInplaceScope(settings.Fill))
                {
                    lb.PrepareForDrawing(g, bounds);
                    g.FillEllipse(lb.Brush, bounds);
                }

                using (Pen lp = new Pen(settings.Border.Color, settings.Border.Width * scale))
                {
                    g.DrawEllipse(lp, bounds);
                }

                // Restoring the saved state brings back the map transform for whatever is drawn
                // next.
                g.Restore(state);
            }
        }

        public bool Contains(PointF pt)
        {
            if (CenterPoint == null)
                return false;

            double squaredDist = pt.SquareDistanceTo(GetCenter());

            // The strict comparison leaves points on the rim outside: with a radius of 5 map
            // units, a point at distance 5 gives 25, which is not less than 25.
            bool result = squaredDist < (RadiusCoord * RadiusCoord);
            return result;
        }

        public PointF GetCenter()
        {
            return CenterPoint.ToPoint(SpatialReference);
        }

        public RectangleF GetBounds()
        {
            return EllipseBounds;
        }

        /// <summary>
        /// The circle is drawn in map coordinates, so its output bounds are its bounds.
        /// </summary>
        public RectangleF GetOutputBounds(BriveVik.Maps.Providers.SpecialSupports.OutputBoundsArgs outputBoundsArgs)
        {
            return GetBounds();
        }

        public PolyPolygonF ToPolyPolygonF()
        {
            // Approximates the circle as a polygon around the projected center, using the radius
            // in map units.
            PolygonF result = new PolygonF(GetCenter(), RadiusCoord, 360);
            return (PolyPolygonF)result;
        }
    }
}
