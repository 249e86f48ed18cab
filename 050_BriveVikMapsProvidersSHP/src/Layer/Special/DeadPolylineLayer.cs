/*
 * Declares a polyline layer that takes the role of a logical dead border layer, adding no
 * behaviour beyond PolylineLayer except its registration. Both constructors end in the base
 * constructor, with the parameterless one passing empty initialization data. The static
 * constructor registers the type with the property-spec type description provider once per type.
 */
using System;
using BriveVik.Common;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SHP.Layer.Upgrade;
using BriveVik.OGRWrapper.Geometries;
using JetBrains.Annotations;

namespace BriveVik.Maps.Providers.SHP.Layer.Special;

public class DeadPolylineLayer
    : PolylineLayer,
        ILogicalDeadBorderLayer,
        ICloneable,
        ISimpleMaskable,
        IRectBound
{
    public DeadPolylineLayer()
        : this(InitializationData.Empty) { }

    public DeadPolylineLayer([NotNull] InitializationData initializationData)
        : base(initializationData) { }

    static DeadPolylineLayer()
    {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(DeadPolylineLayer));
    }
}
