using System;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Maps.Analysis.Layers.Internal;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using PhysicalKeyHelper = BriveVik.Maps.Analysis.Layers.Internal.PhysicalKeyHelper;

namespace BriveVik.Maps.Analysis.Layers;

/// <summary>
/// Layers to create shape based visualizations, that is, visualizations built with the help of shape data analysis. Basis for e.g. proportional symbol maps.
/// </summary>
[DebugSkipKeyEqualityCheck]
public class ShapeOutputLayer
    : AnalysisGeographicLayer, ICustomMaskBounds
{
    static ShapeOutputLayer()
    {
        // Registered once per type so that the property grid uses the custom type descriptor for
        // this layer.
        BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(ShapeOutputLayer));
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public ShapeOutputLayer() { }

    internal ShapeOutputLayer(ShapeOutputLogicalLayer ll) : base(ll) { }

    /// <summary>
    /// If selection is allowed for this type of maps analysis layer and for this analysis. Should be overridden
    /// to return false, to not allow selection.
    /// </summary>
    public override bool AllowSelectionTarget
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Creates a logical layer apt for the current analysis (dimensions dependant).
    /// </summary>
    /// <param name="a"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"></exception>
    private ShapeOutputLogicalLayer CreateLogicalLayer(IShapeOutputAnalysis a)
    {
        if (a == null)
        {
            throw new ArgumentNullException(nameof(a));
        }

        GeometricDimension dim = a.GetGeometricDimension();
        // Area analyses get the area-specific logical layer. Every other dimension uses the base
        // one.
        if (dim == GeometricDimension.Area)
        {
            return new ShapeOutputLogicalAreaLayer(a);
        }
        else
        {
            return new ShapeOutputLogicalLayer(a);
        }
    }

    protected override void OnAnalyseChanged()
    {
        base.OnAnalyseChanged();
        if (Analyse is null)
        { return; }

        // A non-null analysis of any other type is an error for this layer.
        IShapeOutputAnalysis siAnalysis = Analyse as IShapeOutputAnalysis ?? throw new InvalidOperationException();

        ShapeOutputLogicalLayer siLayer = LogicalLayer as ShapeOutputLogicalLayer;
        if (siLayer != null)
        {
            // Same analysis already bound: nothing to rebind, and an existing layer keeps its
            // z-order and projection as they are.
            if (siLayer.VirtualGeoElementAnalysis == siAnalysis) { return; }
            if (siLayer.VirtualGeoElementAnalysis != siAnalysis)
            {
                // An existing logical layer is rebound rather than replaced, so its type stays the
                // same even if the new analysis has a different geometric dimension.
                siLayer.BindVirtualGeoElementAnalysis(siAnalysis);
                return;
            }
        }
        // Only reached without a ShapeOutputLogicalLayer, so this always creates a new one.
        ShapeOutputLogicalLayer ll = siLayer ?? CreateLogicalLayer(siAnalysis);

        ll.PreferredZOrderBlock = 2100;
        // This runs before SetLogicalLayer, so the new layer's projection is derived from the
        // parent directly.
        ll.ProjectionSettings = GeographicArea?.ProjectionSettings;
        // With no projection, fall back to WGS84 latitude/longitude so that the layer always has a
        // projection.
        if (ll.ProjectionSettings is null)
        {
            ll.ProjectionSettings = SpatialReference.LatLonWGS84;
        }

        SetLogicalLayer(ll);
    }

    /// <summary>
    /// The logical layer asks its site for the services it draws with (the metric of its labels): this layer, a windowless
    /// component, serves them, also to a logical layer read from a file or cloned.
    /// </summary>
    public override void SetLogicalLayer(ILogicalLayer ll)
    {
        if (ll is ShapeOutputLogicalLayer siLayer)
        {
            siLayer.ServiceProvider = this;
        }
        base.SetLogicalLayer(ll);
    }

    protected override void OnParentChanged(WindowlessContainer oldParent, WindowlessContainer newParent)
    {
        base.OnParentChanged(oldParent, newParent);
        // A new parent can carry different projection settings, so they are taken again from it.
        EnsureProjectionSettings();
    }

    private void EnsureProjectionSettings()
    {
        if (LogicalLayer is ShapeOutputLogicalLayer siLayer)
        {
            // Auto-derive from new parent
            siLayer.ProjectionSettings = GeographicArea?.ProjectionSettings;
        }
    }

    /// <summary>
    /// Returns if ll has the type this layer requires. Returns true if ll is a ShapeOutputLogicalLayer.
    /// </summary>
    protected override bool CheckLayerType(ILogicalLayer ll)
    {
        return ll is ShapeOutputLogicalLayer;
    }

    /// <summary>
    /// Creates the default signature scaling controller. May be overridden by derived classes to create another controller.
    /// Does nothing for this layer.
    /// </summary>
    protected override void CreateCustomSignatureScalingController()
    {
    }

    /// <summary>
    /// Helper method for the protected/internal method GetPhysicalKey. Implementes IAnalysisLayer interface for keying.
    /// </summary>
    protected override string InternalGetPhysicalKey()
    {
        return PhysicalKeyHelper.GetPhysicalKey(this, false);
    }

    #region ICustomMaskBounds

    RectangleF ICustomMaskBounds.GetCustomMaskBounds(IMask m)
    {
        // Custom bounds apply only when the analysis is shape output and its mask behaviour exists
        // with ClipAtMask exactly false. A null behaviour or null ClipAtMask falls back to the
        // mask or location bounds.
        if (Analyse is not IShapeOutputAnalysis shapeOutputAnalysis ||
            shapeOutputAnalysis.GetMaskBehaviour()?.ClipAtMask != false)
        {
            // Use legacy bounds
            return m?.Mask != null ?
                m.Mask.BoundingBox :
                Location.Bounds;
        }
        else
        {
            // Calculate custom bounds and return those
            return LogicalLayer is ShapeOutputLogicalLayer ll ?
                ll.GetVisibleElementsBounds() :
                ((IRectBound)LogicalLayer)?.ParentPlacement ?? RectangleF.Empty;
        }
    }
    #endregion
}

internal class SizeIndexPair : IComparable
{
    public float fSize;
    public int nIndex;

    public SizeIndexPair(
        float fSize,
        int nIndex)
    {
        this.fSize = fSize;
        this.nIndex = nIndex;
    }

    public int CompareTo(
        object obj)
    {
        if (!(obj is SizeIndexPair objSizeIndexPair))
            throw new Exception("Bad object while comparing SizeIndexPair");

        // Orders descending by size: a larger fSize compares as smaller, so sorting puts the
        // biggest first. For example, sizes 3, 7, 5 sort to 7, 5, 3. NaN sizes compare as smaller
        // than every value, since both checks fail.
        return fSize < objSizeIndexPair.fSize ? 1 : (fSize == objSizeIndexPair.fSize ? 0 : -1);
    }
}
