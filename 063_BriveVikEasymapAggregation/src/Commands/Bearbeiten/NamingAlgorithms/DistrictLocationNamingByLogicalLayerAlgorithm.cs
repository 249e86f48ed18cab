/*
 * Base for algorithms that name each location after an element of a separate logical map layer
 * found at or near the location's representative point. Init builds two projections from WGS84
 * latitude/longitude, one for the naming layer and one for the structure. GetNameFor moves the
 * point from the structure's coordinates back to latitude/longitude, then into the naming layer's
 * coordinates. It then asks the subclass's GetElementForPoint for the matching element and names
 * it through GetElementName. Subclasses narrow which layer types qualify through
 * InternalCanUseFor.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.NamingAlgorithms
{
    /// <summary>
    /// Base class for geography dependent naming algorithm
    /// </summary>
    public abstract class DistrictLocationNamingByLogicalLayerAlgorithm : IDistrictNamingAlgorithm
    {
        BriveVik.Projection.Projection m_proj;
        BriveVik.Projection.Projection m_projAst;
        double m_coordinatesPerMeter;
        protected abstract bool InternalCanUseFor(ILogicalLayer ll);
        protected abstract ILayerElement GetElementForPoint(PointF pt);

        public DistrictLocationNamingByLogicalLayerAlgorithm()
            :base()
        {
        }

        /// <summary>
        /// Init must run before GetNameFor, which uses both projections. base.Init goes first
        /// because the lines after it read m_namingSource and m_ast.
        /// </summary>
        public override void Init(AggregationStructure ast, IGeographicStructure namingSource)
        {
            base.Init(ast, namingSource);
            m_proj = new BriveVik.Projection.Projection(
                SpatialReference.LatLonWGS84,
                m_namingSource.ProjectionSettings);
            m_coordinatesPerMeter = DistanceCalculation.GetCenterpointCoordinatesPerMeter(
                ((BriveVik.Common.Interfaces.ControlBehaviour.IRectBound)m_namingSource).ParentPlacement,
                m_namingSource.ProjectionSettings).Average;
            m_projAst = new BriveVik.Projection.Projection(
                SpatialReference.LatLonWGS84,
                m_ast.ProjectionSettings);
        }

        /// <summary>
        /// Rejects targets that are not Locations, sources that are not logical layers, aggregation
        /// base layers, border and text layers, and layers without projection settings. The sanity
        /// check needs at least 5 layer elements and no fewer than the structure has: a layer of 12
        /// elements fails for a structure of 20, and a layer of 4 always fails.
        /// </summary>
        public override bool CanUseFor(AggregationStructure ast, IGeographicStructure namingSource)
        {
            if (ast.StructureType != AggregationStructure.AggregationStructureTypes.Locations)
                return false;
            var ll = namingSource as ILogicalLayer;
            if (ll == null)
                return false;
            if (ll is BriveVik.Maps.Aggregation.Layer.AggregationBaseLayer)
                return false;
            if (ll is ILogicalBorderLayer || ll is ILogicalAreatextLayer || ll is ILogicalBordertextLayer)
                return false;
            if (ll.ProjectionSettings == null)
                return false;
            // sanity:
            if (ll.Elements.Count < ast.Elements.Count
                || ll.Elements.Count < 5)
                return false;

            return InternalCanUseFor(ll);
        }

        public override string GetNameFor(object key)
        {
            var elem = m_ast.Elements[key];
            if (elem == null)
                return null;
            var pt = elem.RepresentativePoint;
            // The order matters: structure coordinates are turned back into WGS84 and then into
            // the naming layer's projection. Otherwise the lookup would compare points from
            // different coordinate spaces.
            pt = m_projAst.Retransform(pt);
            pt = m_proj.Transform(pt);
            var elemSource = GetElementForPoint(pt);
            if (elemSource != null)
                return GetElementName(elemSource);
            return null;
        }
    }
}
