using System;
using BriveVik.Common.Logging;
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;


namespace System
{
    /// <summary>
    /// Picks a point derived from the geometry in preference to the element's own
    /// RepresentativePoint, which may hold 0,0.
    /// </summary>
    public static class RepresentativePointExtensions
    {

        /// <summary>
        /// Ermittelt einen repräsentativen Punkt für das <see cref="ILayerElement"/> - bei
        /// Bedarf wird versucht, über die geometrische Form einen repräsentativen Punkt
        /// da drin festzustellen - das fängt auch Fälle ab, in denen eine AGS_POSX/AGS_POSY
        /// nicht vorhanden ist, oder zwar vorhanden ist wie bei
        /// EED10, aber eben mit den bescheuerten Werten 0,0 gefüllt ist.
        /// </summary>
        /// <remarks>
        /// Für nebensächlichere Stellen zur Abschätzung/Anzeige einer Position reicht auch der BBox-Mittemittelpunkt, jedoch kann der z.B. in extremen Fällen
        /// völlig weit ausserhalb der eigentlich vorhandenen Form liegen.<br />
        /// Die Positionsberechnung erfolgt nur on demand.
        /// </remarks>
        /// <param name="lel"></param>
        /// <returns></returns>
        public static PointF GetGeometricRepresentativePoint(this ILayerElement lel)
        {
            //  Selbst bei einem Polygon kann da für die min u. max x/y noch eine 0,0 zurückkommen, daher weiter unten noch die Prüfung auf den letzten Punkt.
            if (lel is IElementArea)
            {

                // The shape is disposed when this block ends, so only the computed point value may
                // leave it.
                using (var polyPolyGeometric = ((IPolygonBound)lel).Shape)
                {

                    // Ohne Shape gibt es nichts anzumalen und keinen Midpoint:
                    if (!polyPolyGeometric.IsEmpty)
                        // s.o
                        try
                        {
                            return polyPolyGeometric.InnerPoint;
                        }
                        catch (Exception ex)
                        {
                            // A failing InnerPoint is reported and then falls through to the later
                            // fallbacks instead of propagating.
                            TraceHelper.TraceAndReportError(ex, true, true);
                        }

                }
            }

            if (lel is IElementBorder)
            {

                var polyLinearGeometric = lel as IPolylineBound;
                // For borders, a skeleton-based central point is used, with 10 passed as the
                // parameter of GetSkeletonCentralPoint.
                if (polyLinearGeometric != null)
                    return SpecialOps.GetSkeletonCentralPoint(polyLinearGeometric.Outline.Polylines, 10);

            }


            // The last resort: an empty area shape, a failed InnerPoint, or any other element type
            // ends here.
            return lel.RepresentativePoint;




        }



            
       

    }
}
