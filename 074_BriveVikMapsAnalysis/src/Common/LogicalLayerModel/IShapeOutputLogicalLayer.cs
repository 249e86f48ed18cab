/*
 * A logical layer with rectangular bounds that exposes its shape-output analysis.
 */
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel;

public interface IShapeOutputLogicalLayer : ILogicalLayer, IRectBound {
    IShapeOutputAnalysis VirtualGeoElementAnalysis {
        get;
    }
}
