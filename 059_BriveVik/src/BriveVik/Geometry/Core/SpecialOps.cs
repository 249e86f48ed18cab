using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.Geometry
{
    public partial class SpecialOps
    {
        /// <summary>
        /// Liefert den Mittelpunkt desjenigen Randsegments, dass am nächsten am Schwerpunkt liegt.
        /// Die Linien werden dazu in nTeilung gleich lange Stücke geteilt (nTeilung &lt;= 0: ihre eigenen Segmente).
        /// </summary>
        [Description("Liefert den Mittelpunkt desjenigen Randsegments, dass am nächsten am Schwerpunkt liegt.")]
        public static PointF GetSkeletonCentralPoint(IEnumerable<PolylineF> p, int nTeilung)
        {
            if (p == null)
            {
                return PointF.Empty;
            }
            return GeometryKernel.LinesCentralPoint(p.Where(l => l != null).Select(l => l.Points).ToList(), nTeilung);
        }

        /// <summary>
        /// Liefert den Mittelpunkt desjenigen Segments des Flächenskeletts, das am nächsten am Schwerpunkt liegt.
        /// Der Rand wird dazu in Stücke von höchstens 1/nTeilung seiner Länge geteilt (nTeilung &lt;= 0: 100).
        /// </summary>
        [Description("Liefert den Mittelpunkt desjenigen Randsegments, dass am nächsten am Schwerpunkt liegt.")]
        public static PointF GetSkeletonCentralPoint(PolyPolygonF p, int nTeilung)
        {
            if (p == null)
            {
                return PointF.Empty;
            }
            return GeometryKernel.SkeletonCentralPoint(p.Rings, nTeilung);
        }
    }
}
