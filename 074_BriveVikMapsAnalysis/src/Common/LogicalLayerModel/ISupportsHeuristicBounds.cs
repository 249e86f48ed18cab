/*
 * Supplies an estimated maximum bounding rectangle.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel;

public interface ISupportsHeuristicBounds {
    RectangleF GetHeuristicMaxBounds();
}
