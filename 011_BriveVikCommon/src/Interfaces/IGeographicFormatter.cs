/*
 * Formats positions and distances as text. The geographic form also formats a distance given as a
 * sequence of points.
 */
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Common.Interfaces {
    public interface IGeometricFormatter {
        string FormatPosition(PointF pt);

        string FormatDistance(float d);
    }

    public interface IGeographicFormatter: IGeometricFormatter {
        string FormatDistance(IEnumerable< PointF > pts);
    }
}
