/*
 * Optional extension that builds an object's shape as a PolyPolygonF from paint arguments.
 */
using BriveVik.Geometry;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.Layers
{
	public interface ILayerBoundPointAnalysisPolygonSupport
	{
		PolyPolygonF GetObjectShape(PointAnalysisPaintArgs paintArgs);
	}
}
