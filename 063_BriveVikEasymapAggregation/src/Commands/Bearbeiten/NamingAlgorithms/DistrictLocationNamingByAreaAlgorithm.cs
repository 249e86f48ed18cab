using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.NamingAlgorithms
{
    /// <summary>
    /// geography dependent naming algorithm using other area based (single!) overlay
    /// </summary>
    public class DistrictLocationNamingByAreaAlgorithm : DistrictLocationNamingByLogicalLayerAlgorithm
    {
        public DistrictLocationNamingByAreaAlgorithm() { }

        public override string Description => NamingAlgorithms_Resources.DistrictLocationNamingByAreaAlgorithmDesc;

        protected override bool InternalCanUseFor(ILogicalLayer ll)
        {
            return ll is ILogicalAreaLayer;
        }

        /// <summary>
        /// Finds the first area element that contains the point
        /// </summary>
        /// <param name="pt">The point</param>
        /// <returns></returns>
        protected override ILayerElement GetElementForPoint(PointF pt)
        {
            var sourceLayer = m_namingSource as ILogicalAreaLayer;
            // Zero pick tolerance: only areas that actually contain the point match. With
            // overlapping areas the first one returned wins; no hit gives null.
            var args = new PickArgs(pt, StylingContextExtensions.CreateDummyContext(),BriveVik.Drawing.Factories.Instance.GetMeasurementGraphicsSource(),0f);
            var areas = sourceLayer.Pick(args);
            return areas.Cast<ILayerElement>().FirstOrDefault();
        }
    }
}
