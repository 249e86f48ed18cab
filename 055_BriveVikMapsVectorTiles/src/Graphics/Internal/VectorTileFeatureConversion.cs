using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.VectorTiles.Graphics.Internal
{
	public static class VectorTileFeatureConversion
	{
		/// <summary>
		/// Narrows to float with no scaling, so tile coordinates come out as they are in the tile.
		/// </summary>
		private static PointF DefaultCoordinateTransformation(double x, double y)
		{
			return new PointF((float) x, (float) y);
		}

		public static GraphicsPathResult ToGraphicsPath(IVectorTileFeature f, IDrawingFactory drawingFactory)
		{
			return ToGraphicsPath(f, DefaultCoordinateTransformation, drawingFactory);
		}

		/// <summary>
		/// The outer path uses Winding; polygons get their own Alternate path added into it, so
		/// line and point figures are not affected by the even-odd rule.
		/// </summary>
		public static GraphicsPathResult ToGraphicsPath(IVectorTileFeature f, CoordinateTransformation ct, IDrawingFactory drawingFactory)
		{
			IGraphicsPath gp = drawingFactory.CreateGraphicsPath(FillMode.Winding);

			Render(f, gp, ct, out bool isClosed);

			return new GraphicsPathResult
			{
				GraphicsPath = gp,
				IsClosed = isClosed
			};
		}

		/// <summary>
		/// Only polygons report IsClosed true; any other geometry type adds nothing and stays open.
		/// </summary>
		private static void Render(IVectorTileFeature f, IGraphicsPath gp, CoordinateTransformation ct, out bool isClosed)
		{
			isClosed = false;

			switch (f.GeometryType)
			{
				case GeometryType.Point:
					RenderPoint(f, gp, ct);
					break;
				case GeometryType.LineString:
					RenderLineString(f, gp, ct);
					break;
				case GeometryType.Polygon:
					RenderPolygon(f, gp, ct);
					isClosed = true;
					break;
			}
		}

		private static PointF[] ToPointArray(List<Point> koords, CoordinateTransformation ct)
		{
			return koords
				.Select(_c => ct(_c.X, _c.Y))
				.ToArray();
		}

		/// <summary>
		/// A single coordinate becomes a zero-length line so it still yields a figure; an empty
		/// list leaves just an empty started figure.
		/// </summary>
		private static void DrawLine(IGraphicsPath gp, PointF[] points)
		{
			gp.StartFigure();
			if (points.Length >= 2)
			{
				gp.AddLines(points);
			}
			else if (points.Length == 1)
			{
				gp.AddLine(points[0], points[0]);
			}
		}

		private static void RenderPoint(IVectorTileFeature f, IGraphicsPath gp, CoordinateTransformation ct)
		{
			// Drawing a "point" can be done more than once, for every coordinate pair. Each has its own figure.
			for (int geometryIx = 0; geometryIx < f.Geometry.Count; geometryIx++)
			{
				// Each point part is expected to hold exactly one coordinate; more would be drawn
				// as a line.
				TraceHelper.Assert(f.Geometry[geometryIx].Count == 1);
				
				DrawLine(gp, ToPointArray(f.Geometry[geometryIx], ct));
			}
		}

		private static void RenderLineString(IVectorTileFeature f, IGraphicsPath gp, CoordinateTransformation ct)
		{
			for (int geometryIx = 0; geometryIx < f.Geometry.Count; geometryIx++)
			{
				DrawLine(gp, ToPointArray(f.Geometry[geometryIx], ct));
			}
		}

		private static void RenderPolygon(IVectorTileFeature f, IGraphicsPath gp, CoordinateTransformation ct)
		{
			// From the docs: 
			//     Each area is grouped as follows: a Polygon feature consisting of multiple rings will have all exterior rings first,
			//     with each exterior ring potentially followed by zero or more interior rings. Unlike GeoJSON, these rings cannot be
			//     interpreted as a collection of polygons, but the client is expected to use ring winding order to group the rings.
			//     Exterior rings are counterclockwise (with positive area), and interior rings are clockwise (with negative area).
			//     Open MVT, v2: Section 4.3.4

			// So even though we have one geometry object representing one polygon, we might have more than one geometry/coordinate collection.
			// We use the fillmode Alternate, which implements the Even-Odd rule on the polygon render path.
			IGraphicsPath filled = gp.DrawingFactory.CreateGraphicsPath(FillMode.Alternate);
			for (int geometryIx = 0; geometryIx < f.Geometry.Count; geometryIx++)
			{
				PointF[] pointF = ToPointArray(f.Geometry[geometryIx], ct);
				// Rings with fewer than three points enclose no area and are skipped.
				if (pointF.Length > 2)
				{
					filled.AddPolygon(pointF);
				}
			}

			// False keeps the rings as separate figures instead of joining them to the previous
			// figure.
			gp.AddPath(filled, false);
			filled.Dispose();
		}

		// Converts from a geometry that would look like this
		//      {
		//		"type": "Feature",
		//			"geometry": {
		//				"type": "MultiPolygon",
		//				"coordinates": [
		//					[
		//						[ [-71.7, 18.1], [-71.6, 18.1], [-71.3, 18.2], [-71.1, 18.3] ]
		//					],
		//					[
		//						[ [-69.9, 18.5], [-69.6, 18.5], [-68.4, 18.6], [-68.4, 18.1] ]
		//					]
		//				]
		//		}
		//		}
		// into a polyline
		public static PolyPolylineF ToPolyPolylineF(List<List<Point>> coordinates)
		{
			// Points of all parts go into one flat array, and the counts array records where each
			// part ends. For example, parts of 4 and 4 points give 8 points and counts [4, 4].
			IEnumerable<PointF> ppf = Enumerable.Empty<PointF>();
			IEnumerable<int> line = Enumerable.Empty<int>();

			foreach (List<Point> ls in coordinates)
			{
				// Unlike ToGraphicsPath, no coordinate transformation is applied here.
				ppf = ppf.Concat(ls.Select(c => new PointF(c.X, c.Y)));
				line = line.Append(ls.Count);
			}
			PolyPolylineF pp = new PolyPolylineF(ppf.ToArray(), line.ToArray());
			return pp;
		}

		/// <summary>
		/// Disposing releases the path and clears it, so a second Dispose does nothing.
		/// </summary>
		public class GraphicsPathResult : System.IDisposable
		{
			public IGraphicsPath GraphicsPath { get; set; }
			public bool IsClosed { get; set; }

			public void Dispose()
			{
				GraphicsPath?.Dispose();
				GraphicsPath = null;
			}
		}

		public delegate PointF CoordinateTransformation(double x, double y);
	}
}
