/*
 * One output shape: drawn with display settings, convertible to a poly-polygon, hit-tested by
 * point, with center, bounds and output-dependent bounds.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel;

public interface IShapeOutputElement {
    void Draw(IGraphics g, IShapeOutputDisplaySettings settings);

    PolyPolygonF ToPolyPolygonF();

    bool Contains(PointF pt);

    PointF GetCenter();

    RectangleF GetBounds();

    RectangleF GetOutputBounds(OutputBoundsArgs outputBoundsArgs);
}
