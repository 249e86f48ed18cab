/*
 * Represents a line-type aggregated element whose geometry is the outline of the root areas
 * aggregated under its key. Outline merges those boundaries, either through the root layer's
 * polyline group provider or by gathering each root area's outline or polygon rings. The pick test
 * measures the click's distance to that outline against a tolerance that grows with the default
 * pen.
 */
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Aggregation.Elements
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BriveVik.Drawing;
    using BriveVik.Geometry;
    using BriveVik.Maps.Aggregation.Layer;
    using BriveVik.Maps.Aggregation.Physical;
    using BriveVik.Maps.Layout.Styles;
    using BriveVik.Maps.Providers;
    using BriveVik.Maps.Providers.SpecialSupports;

    [DefaultResourceClass(typeof(Elements_Resources))]
    public class AggregationLineElement : AggregationMasterElement,
        IElementBorder, IOutputBoundsSupport, ICustomPickTest,
        IDisplaysSelectState
    {
        #region Fields

        private AggregationLineLayer m_lineLayer;

        #endregion Fields

        #region Constructors

        static AggregationLineElement()
        {
            // The static constructor runs once before the type is first used, so the registration
            // is in place before any instance exists.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationLineElement));
        }

        public AggregationLineElement(AggregationLineLayer layer, object key)
            : base(layer, key)
        {
            m_lineLayer = layer;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Uses the line layer's static helper with the structure and key, instead of the
        /// area-based point the base class takes from the layer.
        /// </summary>
        public override PointF RepresentativePoint => AggregationLineLayer.GetRepresentativePoint(m_lineLayer.Structure, Key);

        #endregion Properties

        public PolyPolylineF Outline
        {
            get
            {
                List<PolyPolylineF> polylineGroups = new List<PolyPolylineF>();

                if (Structure.RootLayer is IPolylineGroupProvider provider)
                {
                    // When the root layer can supply outlines itself, all root area keys under
                    // this key go into one call, so the provider builds a single outline group.
                    object[] rootChildren = AggregationStructure.GetRootAreaKeysIn(Structure, Key, AggregationStructure.CheckAreaInFlags.AddMissingBaseAreasToDbNull).ToArray();
                    IPolylineGroup polylineGroup = provider.GetOutlineFor(rootChildren);
                    polylineGroups.Add(polylineGroup.PolylineGroup);
                }
                else 
                { 
                    foreach (ILayerElement element in Structure.GetRootAreasIn(Key))
                    {
                        if (element is IPolylineBound lbe)
                        {
                            polylineGroups.Add(lbe.Outline);
                        }
                        else
                        {
                            // Elements that are not polyline-bound must be polygon-bound, because
                            // any other element type makes this cast throw; each polygon ring is
                            // then added as a polyline.
                            PolyPolygonF polygons = ((IPolygonBound)element).Shape;

                            PolyPolylineF polyline = new PolyPolylineF();

                            foreach (PolygonF polygon in polygons.Polygons)
                            {
                                polyline.Add(polygon);
                            }

                            polylineGroups.Add(polyline);
                        }
                    }
                }

                // The collected groups are merged into one outline, which is rebuilt on every
                // access.
                PolyPolylineF pp = PolyPolylineF.Union(polylineGroups);
                return pp;
            }
        }

        bool ICustomPickTest.IsPicked(CustomPickTestArgs e)
        {
            float minimumClickTolerance = e.MinimumClickTolerance;

            ILinearStyle linearStyle = m_lineLayer.DefaultStyle as ILinearStyle;
            if (linearStyle != null && linearStyle.Pen != null)
            {
                // The tolerance grows to half the pen width: a tolerance of 2 with a 10 unit pen
                // gives 5, so a click anywhere on the drawn stroke counts.
                minimumClickTolerance = Math.Max(minimumClickTolerance, linearStyle.Pen.Width / 2f);
            }

            // The unit is only checked when the default style is a linear style.
            if (linearStyle != null && linearStyle.Unit != Units.Coordinates)
            {
                throw new NotImplementedException($"Die Unit des linearen Stils muss '{Units.Coordinates}' sein.");
            }

            double distx = this.Outline.GetDistanceTo(e.Point);

            // A point exactly at the tolerance distance is not picked, since the test is strict.
            return distx < minimumClickTolerance;
        }

        protected override bool IsAreal => false;
    }
}
