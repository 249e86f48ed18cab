using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using System;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.NamingAlgorithms
{
    /// <summary>
    /// Geography dependent naming algorithm using nearest element with text based (single!) overlay
    /// </summary>
    public class DistrictLocationNamingByDecorationElementAlgorithm : DistrictLocationNamingByLogicalLayerAlgorithm
    {
        public DistrictLocationNamingByDecorationElementAlgorithm()
            : base()
        {
            MaxKmDistance = 10.0;
        }

        public override string Description => NamingAlgorithms_Resources.DistrictLocationNamingByDecorationElementAlgorithmDesc;

        protected override bool InternalCanUseFor(ILogicalLayer ll)
        {
            return ll is ILogicalDecorationLayer;
        }

        public double MaxKmDistance { get; set; }

        /// <summary>
        /// using "Manhattan metric" (no actual distance does matter, the coordinates are 
        /// in quaratic projection (WebMercator)
        /// </summary>
        /// <param name="lel">Element 1</param>
        /// <param name="fpt">Element 2</param>
        /// <returns></returns>
        static double DistanzQ(ILayerElement lel, PointF fpt)
        {
            var rp = lel.RepresentativePoint;
            // Manhattan distance, e.g. offsets (3,4) give 7 rather than 5. It only ranks
            // candidates, so near diagonals its order can differ from straight-line distance.
            double distanzQ = Math.Abs(rp.X - fpt.X) + Math.Abs(rp.Y - fpt.Y);
            return distanzQ;
        }

        /// <summary>
        /// Find element with the nearest representative geo point
        /// </summary>
        /// <param name="fpt">coordinates in WebMercator</param>
        /// <returns>An element or null if not found </returns>
        ILayerElement GetNearestChild(PointF fpt)
        {
            double minDistanzQ = double.MaxValue;
            ILayerElement minLel = null;
            foreach (ILayerElement lelChild in m_namingSource.Elements)
            {
                double distanzQ = DistanzQ(lelChild, fpt);
                // Ties replace the current best, so among equally near elements the last one
                // enumerated wins. An empty source yields null.
                if (distanzQ > minDistanzQ)
                    continue;
                minDistanzQ = distanzQ;
                minLel = lelChild;
            }
            return minLel;
        }

        protected override ILayerElement GetElementForPoint(PointF pt)
        {
            return GetNearestChild(pt);
        }
    }
}
