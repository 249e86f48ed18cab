/*
 * Labels polygon features and creates TextElementForPolygons elements. The same-family polygon
 * layer found among nearby layers serves both as the geometry layer and as the compatible area
 * layer. Placements whose point lies outside the extent of all are moved onto the part of their
 * outline that lies inside it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.LabelPlacement;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Providers.SHP.Element;
using BriveVik.Maps.Providers.SHP.Layer.Special;
using BriveVik.OGRWrapper.Geometries;
using JetBrains.Annotations;

namespace BriveVik.Maps.Providers.SHP.Layer.SpecialTextual;

[DefaultResourceClass(typeof(Layer_Resources))]
[DebuggerDisplay("ToString={ToString()}, Type={GetType().FullName}")]
public class TextLayerForPolygons : TextLayer
{
    public TextLayerForPolygons()
        : this(InitializationData.Empty) { }

    public TextLayerForPolygons([NotNull] InitializationData initializationData)
        : base(initializationData) { }

    protected override GeometricDimension InternalGetFeatureDimension()
    {
        return GeometricDimension.Surface;
    }

    protected override LayerStylingCapabilities InternalGetLayerStylingCapabilities()
    {
        var lsc = base.InternalGetLayerStylingCapabilities();
        lsc |= LayerStylingCapabilities.AppliesToArea;

        return lsc;
    }

    protected override ILayerElement CreateElement(FeatureID fid)
    {
        return new TextElementForPolygons(this, fid);
    }

    private PolygonLayer m_polygonLayer = null;

    protected override void OnLayersNearbyChanged()
    {
        // The reference is reset before the search so that a polygon layer that has left is not
        // kept; the last same-family polygon layer listed wins.
        m_polygonLayer = null;
        base.OnLayersNearbyChanged();

        if (LayersNearby != null)
        {
            foreach (var layer in LayersNearby)
            {
                if (layer is PolygonLayer && layer.FamilyID == FamilyID)
                {
                    m_polygonLayer = (PolygonLayer)layer;
                }
            }
        }
    }

    protected internal PolygonLayer PolygonLayer
    {
        get { return m_polygonLayer; }
    }

    protected override ShpLogicalLayer InternalGetGeometryLayer()
    {
        return PolygonLayer;
    }

    protected override IEnumerable<LabelPosition> GetDefaultPlacements(
        RequestPlacementsArgs args
    )
    {
        foreach (var lp in base.GetDefaultPlacements(args))
        {
            // Placements already inside the extent pass unchanged.
            if (lp.Position.IsInside(args.ExtentOfAll))
            {
                yield return lp;
                continue;
            }

            // An outside placement without an outline cannot be clipped, so it is dropped.
            if (lp.Line == null)
            {
                continue;
            }

            // The outline is intersected with the extent; the first resulting shell gives the new
            // position at its centroid and its first ring as the new line. An empty intersection
            // drops the placement.
            var poly2 = new PolyPolygonF(lp.Line.ToArray());
            var result = PolyPolygonF.Intersection(poly2, args.ExtentOfAll).Shells;
            var polyG = result.FirstOrDefault();

            if (polyG == null)
            {
                continue;
            }

            var ptNew = polyG.Centroid;
            var lpNew = new LabelPosition(ptNew, lp.Angle, polyG.GetPolygon(0).Points);
            yield return lpNew;
        }
    }

    protected override PolygonLayer InternalGetCompatibleAreaLayer()
    {
        return PolygonLayer;
    }
}
