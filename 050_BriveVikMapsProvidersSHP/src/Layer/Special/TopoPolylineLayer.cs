/*
 * Declares a polyline layer acting as a logical topo border layer; it differs from the polygon
 * variant by reporting that its borders are not polygons. The parameterless constructor passes
 * empty initialization data to the base, and the static constructor registers the type for
 * property-spec descriptions.
 */
using System;
using BriveVik.Common;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SHP.Layer.Upgrade;
using JetBrains.Annotations;

namespace BriveVik.Maps.Providers.SHP.Layer.Special;

public class TopoPolylineLayer
    : PolylineLayer,
        ILogicalTopoBorderLayer,
        ICloneable,
        ISimpleMaskable,
        IRectBound
{
    public TopoPolylineLayer()
        : this(InitializationData.Empty) { }

    public TopoPolylineLayer([NotNull] InitializationData initializationData)
        : base(initializationData) { }

    static TopoPolylineLayer()
    {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(TopoPolylineLayer));
    }

    public bool BordersArePolygons
    {
        get { return false; }
    }
}
