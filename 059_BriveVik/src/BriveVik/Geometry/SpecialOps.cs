using BriveVik.Drawing;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security;
using System.Security.Permissions;

namespace BriveVik.Geometry
{
    /// <summary>
    /// Sammlung von Extra-Operationen (SpecialOps)
    /// </summary>
    public partial class SpecialOps
    {

        /// <summary>
        /// Liefert den Mittelpunkt desjenigen Randsegments, dass am nächsten am Schwerpunkt liegt.
        /// </summary>
        [Description("Liefert den Mittelpunkt desjenigen Randsegments, dass am nächsten am Schwerpunkt liegt.")]
        public static PointF GetSkeletonCentralPoint(IEnumerable<PolylineF> p) {
            // -1 is passed on to the two-argument overload.
            return GetSkeletonCentralPoint(p, -1);
        }

        /// <summary>
        /// Liefert den Mittelpunkt desjenigen Randsegments, dass am nächsten am Schwerpunkt liegt.
        /// </summary>
        [Description("Liefert den Mittelpunkt desjenigen Randsegments, dass am nächsten am Schwerpunkt liegt.")]
        public static PointF GetSkeletonCentralPoint(PolyPolygonF p) {
            // -1 is passed on to the two-argument overload.
            return GetSkeletonCentralPoint(p, -1);
        }

    }
}
