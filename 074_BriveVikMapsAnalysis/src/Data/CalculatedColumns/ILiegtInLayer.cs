/*
 * Reports readiness and the identifiers of elements at a WGS84 point.
 */
using System.Collections.Generic;

using BriveVik.Drawing;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns;

public interface ILiegtInLayer {
    bool Ready { get; }

    IEnumerable<string> GetElementsAt(PointF coordWgs84);
}
