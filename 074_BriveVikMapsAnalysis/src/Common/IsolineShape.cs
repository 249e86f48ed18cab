/*
 * Represents one isoline output shape: a start point, range and projection whose polygon is
 * requested from the isoline implementation on each use. Draw, Contains and GetBounds all
 * recompute that polygon, so none of them keep a cached geometry.
 */
using System;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Common
{
	internal class IsolineShape : IShapeOutputElement, ISupportsHeuristicBounds
	{
		public IsolineShape(IsolinienanalyseImplementation impl, SpatialReference sr, IGeoCoordinate startPoint, double range)
		{
			IsolinienanalyseImplementation = impl;
			StartPoint = startPoint;
			Range = range;
			SpatialReference = sr;
			BriveVik.Common.Logging.TraceHelper.Assert(SpatialReference != null);
		}

		public IsolinienanalyseImplementation IsolinienanalyseImplementation { get; private set; }
		public IGeoCoordinate StartPoint { get; private set; }
		public SpatialReference SpatialReference { get; private set; }
		public double Range { get; private set; }

		public void Draw(IGraphics g, IShapeOutputDisplaySettings settings)
		{
			if(g == null || settings == null)
				return;

			// A null or empty polygon, for example when Range is zero, draws nothing.
			var pp = this.ToPolyPolygonF();
			if(pp == null || pp.IsEmpty)
				return;

			//this is a strange way to draw a polygon: with the path, because later we
			//want to convert the shape into an OpenLayers styled element, where you have
			//to specify a polygon anyway. how todo this later with isolines is unknown why
			//there is no IPathDrawable-Interface...
			var path = pp.GetPath(g.DrawingFactory);

			var state = g.Save();
			try
			{
				// The path is brought into device space by hand and the transform then reset, so
				// the fill brush and pen are not scaled by the map transform.
				path.Transform(g.Transform);

				var boundingBox_mapped = pp.BoundingBox.TransformRect(g.Transform);
				// The X scale is read before the reset; multiplying the border width by it keeps
				// the line as wide as if drawn under the transform.
				var oldScaleX = g.Transform.Elements[0];
				g.ResetTransform();

				using(var brushScope = new PrepareBrushInplaceScope(settings.Fill))
				{
					// The brush is prepared against the device-space bounding box, matching the
					// already transformed path.
					brushScope.PrepareForDrawing(g, boundingBox_mapped);
					g.FillPath(brushScope.Brush, path);
				}
				using(var pen = new Pen(settings.Border.Color, settings.Border.Width * oldScaleX))
				{
					g.DrawPath(pen, path);
				}
			}
			finally
			{
				// Restoring the saved state brings back the transform that ResetTransform cleared,
				// even if drawing throws.
				g.Restore(state);
			}
		}

		public PolyPolygonF ToPolyPolygonF()
		{
			// A zero range skips the implementation call and yields an empty polygon.
			if(Range == 0)
				return PolyPolygonF.Empty;
			var polyPolygon = IsolinienanalyseImplementation?.GetShape(SpatialReference, StartPoint, Range);
			return polyPolygon;
		}

		public bool Contains(PointF pt)
		{
			var pp = ToPolyPolygonF();
			return pp?.Contains(pt) ?? false;
		}

		public PointF GetCenter()
		{
			return StartPoint.ToPoint(SpatialReference);
		}

		public RectangleF GetBounds()
		{
			var pp = ToPolyPolygonF();
			var bbx = pp?.BoundingBox ?? RectangleF.Empty;
			return bbx;
		}

		public RectangleF GetOutputBounds(OutputBoundsArgs args)
		{
			var outputBounds = GetBounds();
			return outputBounds;
		}

		RectangleF ISupportsHeuristicBounds.GetHeuristicMaxBounds()
		{
			var center = GetCenter();

			// A missing implementation or a missing size estimate gives empty bounds; otherwise
			// the estimate is centered on the start point.
			var psf_max = this.IsolinienanalyseImplementation?.GetHeuristicMaximumSize(Range, SpatialReference, center);
			if(!psf_max.HasValue)
				return RectangleF.Empty;

			var mbounds = RectangleF.CreateCenteredOn(center, psf_max.Value.Width, psf_max.Value.Height);
			return mbounds;
		}
	}
}
