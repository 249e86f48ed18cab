/*
 * Indexes Voronoi edges by the tags of the two sites each edge separates, and separately builds a
 * Voronoi-derived area around a point set. BuildIndex creates the dictionary, so it must run
 * before any lookup. It files each edge under the tags of both sites, or under every tag in their
 * tag arrays when UseMultiTagCells is set. GetVoronoiLikeArea does not use the index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.Masks
{
	public class VoronoiCreatorFLineIndex
	{
		private Dictionary<object, List<VoronoiCreatorFLine>> m_dictLines;

		public bool UseMultiTagCells { get; set; }

		private void AddLine(object key, VoronoiCreatorFLine line)
		{
			List<VoronoiCreatorFLine> lines;
			if (!m_dictLines.TryGetValue(key, out lines))
			{
				lines = new List<VoronoiCreatorFLine>();
				m_dictLines[key] = lines;
			}
			lines.Add(line);
		}

		public void BuildIndex(IEnumerable<VoronoiCreatorFLine> lines)
		{
			m_dictLines = new Dictionary<object, List<VoronoiCreatorFLine>>(lines.Count());
			foreach (VoronoiCreatorFLine line in lines)
			{
				TaggedPoint start = (TaggedPoint)line.StartPoint;
				TaggedPoint end = (TaggedPoint)line.EndPoint;
				if (!UseMultiTagCells)
				{
					AddLine(start.Tag, line);
					AddLine(end.Tag, line);
				}
				else
				{
					// In this mode each site's Tag must be an object array; a single tag would
					// fail the cast.
					foreach (object tag in (object[])start.Tag)
						AddLine(tag, line);
					foreach (object tag in (object[])end.Tag)
						AddLine(tag, line);
				}
			}
		}

		public IEnumerable<VoronoiCreatorFLine> GetLinesContainingTag(object key)
		{
			List<VoronoiCreatorFLine> lines;
			// An unknown tag gives an empty sequence rather than null, so the results can be
			// combined freely.
			if (!m_dictLines.TryGetValue(key, out lines))
				return new VoronoiCreatorFLine[0];
			return lines;
		}

		private IEnumerable<VoronoiCreatorFLine> InternalGetLinesContainingTags(IEnumerable keys)
		{
			// Chains one LINQ Union per key. The dictionary lookups happen here, the union itself
			// runs when the result is enumerated, and an edge bordering several requested tags
			// comes out only once.
			IEnumerable<VoronoiCreatorFLine> result = new VoronoiCreatorFLine[0];
			foreach (object key in keys)
				result = result.Union(GetLinesContainingTag(key));
			return result;
		}

		public IEnumerable<VoronoiCreatorFLine> GetLinesContainingTags(IEnumerable keys)
		{
			return InternalGetLinesContainingTags(keys).Distinct();
		}

		private static IEnumerable<PointF> GetAsPoints(IEnumerable<PolylineF> lines)
		{
			foreach (PolylineF line in lines)
			{
				foreach (PointF pt in line.Points)
					yield return pt;
			}
		}

		public static PolyPolygonF GetVoronoiLikeArea(IEnumerable<PointF> pointsToInclude, IEnumerable<PointF> pointsToExclude)
		{
			RectangleF bounds = RectangleF.EmptyGstv;
			bounds.Insert((IEnumerable<PointF>)pointsToInclude.ToArray());
			RectangleF outerBounds = bounds;
			outerBounds.Inflate(bounds.Width, bounds.Height);
			RectangleF clipBounds = bounds;
			clipBounds.Inflate(bounds.Width / 10f, bounds.Height / 10f);
			VoronoiCreatorF creator = new VoronoiCreatorF();
			// The first occurrence of a point wins, so a point in both sets stays included;
			// excluded points take part only when they lie inside the included points' bounds.
			Dictionary<PointF, bool> added = new Dictionary<PointF, bool>(pointsToInclude.Count() * 2);
			foreach (PointF pt in pointsToInclude)
			{
				if (!added.ContainsKey(pt))
					creator.Add(new TaggedPoint(pt, 1));
				added[pt] = true;
			}
			foreach (PointF pt in pointsToExclude)
			{
				if (bounds.Contains(pt.X, pt.Y) && !added.ContainsKey(pt))
					creator.Add(new TaggedPoint(pt, 0));
				added[pt] = true;
			}
			// Eight frame sites tagged 0 surround the points, so excluded sites close in the
			// included ones even when none lie nearby. For example, with outerBounds 30 by 60
			// centred at (5, 10), the frame sites sit at x = -10, 5, 20 and y = -20, 10, 40,
			// skipping the centre.
			PointF center = outerBounds.GetCenter();
			for (int ix = -1; ix <= 1; ix++)
			{
				float x = center.X + ix * outerBounds.Width / 2f;
				for (int iy = -1; iy <= 1; iy++)
				{
					if (ix != 0 || iy != 0)
					{
						float y = center.Y + iy * outerBounds.Height / 2f;
						creator.Add(new TaggedPoint(new PointF(x, y), 0));
					}
				}
			}
			VoronoiCreatorFLine[] lines = creator.Generate(clipBounds);
			creator.Dispose();
			PolyPolygonF result = new PolyPolygonF();
			PolylineFBuilder builder = new PolylineFBuilder(50);
			builder.ForcePolygons = true;
			// Only the Voronoi edges between an included and an excluded point bound the area.
			foreach (VoronoiCreatorFLine line in lines)
			{
				if (!object.Equals(((TaggedPoint)line.StartPoint).Tag, ((TaggedPoint)line.EndPoint).Tag))
					builder.Add(line.VoronoiLine);
			}
			// Joins the separate edge pieces into chains, and each chain becomes one polygon ring
			// of the result.
			builder.Concatenate();
			foreach (PolylineF polyline in builder.Polylines)
			{
				PolygonF polygon = new PolygonF(polyline.Points);
				result.Add(polygon);
			}
			builder.Dispose();
			return result;
		}
	}
}
