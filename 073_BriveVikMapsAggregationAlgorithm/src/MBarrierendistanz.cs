using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Algorithms
{

    class CDmVgOptimierungBarriere : PolygonF
    {
        public double dHebefaktor;
        public CDmVgOptimierungBarriere()
        {
            dHebefaktor = 1.0;
        }

        public bool IntersectsRect(RectangleF frt)
        {
            return BoundingBox.IntersectsWith(frt);
        }

        public double GetFaktor(PointF fpt1, PointF fpt2)
        {
            return GetFaktor(fpt1, fpt2, Points, PointCount, dHebefaktor);
        }

        public static double GetFaktor(PointF fpt1, PointF fpt2, PointF[] punkte, int nPoints, double dHebefaktor)
        {
            double dLaengeVorhanden = 0.0;
            bool bSchneiden = false;

            // Starting at index 1 pairs each point with its predecessor, so a barrier with fewer
            // than two points has no segments and always yields 1.0.
            for (int i = 1; i < nPoints; i++)
            {
                PointF aktuell = punkte[i - 1];
                PointF nächste = punkte[i];
                float dx = aktuell.X - nächste.X;
                float dy = aktuell.Y - nächste.Y;
                double dLänge = Math.Sqrt(dx * dx + dy * dy);
                dLaengeVorhanden += dLänge;

                //Linie zwischen Rechtecken und aktuellem Liniensegment
                LineF pL1 = new LineF(fpt1, fpt2);
                LineF pL2 = new LineF(aktuell, nächste);
                var intersect = pL1.Intersects(pL2);
                pL1 = null;
                pL2 = null;
                if (intersect)
                {
                    bSchneiden = true;
                    break;
                }
            }
            // A barrier whose segments never cross the straight connection leaves the distance
            // unchanged.
            if (!bSchneiden)
            {
                return 1.0;
            }

            //Erste Punkt der Barriere hängt am Rechteck dran
            PointF pBarAnfang = punkte[0];

            //Letzter Punkt der Barriere hängt am anderem Rechteck dran
            PointF pBarEnde = punkte[nPoints - 1];

            //Ehemalige Verbindung
            double dDistanzOrg = CDmVgOptimierungControl.Distanz(fpt1, pBarAnfang) + CDmVgOptimierungControl.Distanz(pBarAnfang, fpt2);
            double dDistanzOrg2 = CDmVgOptimierungControl.Distanz(fpt1, pBarEnde) + CDmVgOptimierungControl.Distanz(pBarEnde, fpt2);

            double dMinDistanz = CDmVgOptimierungControl.Distanz(fpt1, fpt2);
            double dFaktor = dDistanzOrg / dMinDistanz;
            double dFaktor2 = dDistanzOrg2 / dMinDistanz;
            // The factor is capped by dHebefaktor, so a barrier end far from the connection cannot
            // lengthen it without limit. Example: points 10 apart with a barrier end 6 from each
            // give 12 / 10 = 1.2.
            return Math.Min(dHebefaktor, Math.Min(dFaktor, dFaktor2));
        }
    }

    /// <summary>
    /// Mit dieser Klasse kann die Wegverlänherung des kürzesten Weges (im Sinne einer Alternativstrecke) durch Barrieren berechnet werden.
    /// </summary>
    public class MBarrierendistanz : IBarrierendistanz, IDisposable
    {
        /// <summary>
        /// GetProjection liefert immer eine Projektion.
        /// Also, auch wenn in source und destination die Projektion gleich ist, wird sie instanziert.
        /// Da davon auszugehen ist, dass keine Koordinaten in der Destination gleichen Projektion zu transformieren sind, ist das ein aktuelles Verhalten.
        /// Transformationen werden also nur durchgeführt, wenn die Projektionen verschieden sind.
        /// Damit wird weitestgehend vermieden, dass die Projektion mehr als ein mal instanziert wird.
        /// </summary>
        SpatialReference m_lastSrcProjectionSettings;
        SpatialReference m_lastDstProjectionSettings;
        Projection.Projection m_lastProjection;
        Projection.Projection GetProjection(SpatialReference srcProjectionSettings)
        {
            if (srcProjectionSettings == null) { return null; }
            if (m_lastDstProjectionSettings == null) { return null; }
            // Points already in the layer's system are not transformed, and the cached projection
            // is kept for the next call.
            if (srcProjectionSettings == m_lastDstProjectionSettings) { return null; }
            if (srcProjectionSettings == m_lastSrcProjectionSettings) { return m_lastProjection; }
            m_lastSrcProjectionSettings = srcProjectionSettings;
            // The cached projection belongs to the previous source, so it is dropped before the
            // source changes.
            m_lastProjection = null;
            // Settings that are equal but not the same object still need no projection. The source
            // is remembered anyway, so repeated calls with these settings skip the comparison.
            if (ProjectionComparer.Instance.Equals(srcProjectionSettings, m_lastDstProjectionSettings)) { return null; }
            m_lastProjection = new Projection.Projection(srcProjectionSettings, m_lastDstProjectionSettings);
            return m_lastProjection;
        }
        List<CDmVgOptimierungBarriere> m_pBarrieren = new List<CDmVgOptimierungBarriere>();

        public MBarrierendistanz()
        {
            m_lastSrcProjectionSettings = null;
            m_lastDstProjectionSettings = null;
            m_lastProjection = null;
        }
        public void Dispose()
        {
            m_pBarrieren = null;
        }
        public virtual void AddBarriereLayer(ILogicalBorderLayer layer)
        {
            foreach (var blorElement in layer.Elements)
            {
                IPolylineBound polyline = blorElement as IPolylineBound;
                if (polyline != null)
                {
                    var outline = polyline.Outline;
                    if (outline != null)
                        foreach (var polyLine in outline.Polylines)
                        {
                            var tmp = new CDmVgOptimierungBarriere();
                            int npoints = polyLine.PointCount;
                            PointF[] punkte = new PointF[npoints];
                            for (int i = 0; i < npoints; i++)
                            {
                                punkte[i] = polyLine.Points[i];
                            }

                            tmp.Attach(punkte);

                            // Each barrier from a layer may lengthen a connection at most
                            // twentyfold.
                            tmp.dHebefaktor = 20;
                            m_pBarrieren.Add(tmp);
                        }
                }
            }
            // The last layer with projection settings sets the target system for all barriers.
            // Changing it resets the cached projection, so it is built again for the new target.
            if (layer.ProjectionSettings != null)
            {
                m_lastDstProjectionSettings = layer.ProjectionSettings;
                m_lastSrcProjectionSettings = null;
                m_lastProjection = null;
            }
        }
        /// <summary>
        /// GetWegverlaengerung berechnet die Wegverlaengerung
        /// VORSICHT: es muss dasselbe Koordinatensystem für ptVon,ptNach und den Hilfsgeraden sein
        /// </summary>
        public virtual float GetWegverlaengerung(PointF ptVon, PointF ptNach, SpatialReference projectionSettings)
        {
            // Without barriers no transformation is done and the factor is 1.0.
            if (m_pBarrieren.GetSize() == 0)
            {
                return 1.0f;
            }
            // Transformation der Coordinaten
            var projection = GetProjection(projectionSettings);
            if (projection != null)
            {
                ptVon = projection.Transform(ptVon);
                ptNach = projection.Transform(ptNach);
            }


            PointF KoordVonZwischen = new PointF(ptVon.X, ptVon.Y);
            PointF KoordNachZwischen = new PointF(ptNach.X, ptNach.Y);

            // The bounding rectangle of the connection serves as a fast filter. Barriers whose
            // bounding box misses it are not tested segment by segment.
            RectangleF RTempRecht = new RectangleF(KoordVonZwischen.X, KoordVonZwischen.Y, KoordNachZwischen.X - KoordVonZwischen.X, KoordNachZwischen.Y - KoordVonZwischen.Y);
            // Normalize makes width and height non-negative when the target lies left of or above
            // the start.
            RTempRecht.Normalize();

            double dFaktor = 1.0;

            for (int b = 0; b < m_pBarrieren.GetSize(); b++)
            {
                if (m_pBarrieren.GetAt(b).IntersectsRect(RTempRecht))
                {
                    double dTemp = m_pBarrieren.GetAt(b).GetFaktor(KoordVonZwischen, KoordNachZwischen);
                    // With several barriers crossed, only the largest factor counts, not their
                    // product, so the result is at least 1.0.
                    dFaktor = Math.Max(dTemp, dFaktor);
                }
            }
            return (float)dFaktor;
        }
    }
}
