/*
 * Returns the indices of shape output elements at a geographic coordinate.
 */
using System.Collections.Generic;

using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel;

public interface ISupportsElementsAt {
    IEnumerable<int> GetShapeOutputElementsAt(IGeoCoordinate pt);
}
