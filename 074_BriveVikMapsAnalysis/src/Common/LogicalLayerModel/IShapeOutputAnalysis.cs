/*
 * Contract for an analysis whose output is indexed shapes: each index yields a shape in a
 * requested spatial reference and a label. Display settings, label drawing, a mask-based filter
 * and mask behaviour apply to the whole analysis.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel;

public interface IShapeOutputAnalysis : IIndexedOutputObjectsAnalysis, IAnalysis, IGeometricDimensionProvider {
    IShapeOutputElement GetShapeOutputElement(int n, Projection.SpatialReference spatialReference);

    string GetObjectLabel(int n);

    IShapeOutputDisplaySettings GetDisplaySettings(VirtualGeoElementPaintArgs paintArgs);

    RectangleF DrawLabel(DrawAnalysisLabelArgs labellingArgs);

    IFilter GetLogicalFilter(IMask m);

    void RealizeCurrentMeasurementFactor();

    IMaskBehaviour GetMaskBehaviour();
}
