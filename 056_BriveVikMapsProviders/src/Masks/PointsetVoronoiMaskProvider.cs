/*
 * Supplies the Voronoi cell mask base class with exactly one seed point per layer element, namely
 * that element's representative point.
 */
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Masks
{
	public class PointsetVoronoiMaskProvider : VoronoiCellMaskProvider
	{
		public PointsetVoronoiMaskProvider(IGeographicStructure ps) : base(ps)
		{
		}

		protected override IEnumerable<PointF> GetPointsForElement(ILayerElement lel)
		{
			yield return lel.RepresentativePoint;
		}
	}
}
