using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers.Masks
{
    /// <summary>
    /// Masken anhand von Voronoi-Zellen erstellen, die Vertices sind hier exakt an den Polylinien,
    /// aber mit einem Mindestabstand diskretisiert.
    /// </summary>
    public class LinesVoronoiMaskProvider : VoronoiCellMaskProvider
    {
        float m_fPunktAbstand;

        public LinesVoronoiMaskProvider(IGeographicStructure ps)
            :
            base(ps)
        {
            UseMultiTagCells = true; // die Punkte in der aktuellen Fassung nicht auseinanderscheiden können/wollen          
        }

        protected override void OnBeforeGetPoints()
        {
            base.OnBeforeGetPoints();
            // Spacing is one thousandth of the larger side of OuterBounds: 5000 × 2000 gives 5.
            m_fPunktAbstand = Math.Max(OuterBounds.Width, OuterBounds.Height) / 1000f;
        }

        protected override IEnumerable<PointF> GetPointsForElement(ILayerElement lel)
        {
            var pb = lel as IPolylineBound;
            PolyPolylineF ppf = pb == null ? null : pb.Outline;
            // Without an outline, or with zero spacing from empty bounds, only the representative
            // point is used.
            if (ppf == null || m_fPunktAbstand <= 0)
            {
                yield return lel.RepresentativePoint;
                yield break;
            }

            foreach (var plf in ppf.Polylines)
            {
                // Each polyline is enumerated as a polygon outline at that spacing.
                foreach (var pt in ((PolygonF)plf).EnumOutlinePoints(m_fPunktAbstand))
                {
                    yield return pt;
                }
            }
        }
    }
}
