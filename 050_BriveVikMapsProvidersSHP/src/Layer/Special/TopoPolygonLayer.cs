/*
 * Declares a polygon layer acting as a logical topo border layer, built and registered for
 * property specs like the other special layers. It reports that its borders are polygons. It
 * exposes a settable BorderPaint handler that has no logic of its own, and it states that callback
 * painting is not supported.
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

public class TopoPolygonLayer
    : PolygonLayer,
        ILogicalTopoBorderLayer,
        ICloneable,
        ISimpleMaskable,
        IRectBound
{
    public TopoPolygonLayer()
        : this(InitializationData.Empty) { }

    public TopoPolygonLayer([NotNull] InitializationData initializationData)
        : base(initializationData) { }

    static TopoPolygonLayer()
    {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(TopoPolygonLayer));
    }

    public bool BordersArePolygons
    {
        get { return true; }
    }

    public BorderPaintHandler BorderPaint { get; set; }

    public bool SupportsCallbackPaint
    {
        get { return false; }
    }
}
