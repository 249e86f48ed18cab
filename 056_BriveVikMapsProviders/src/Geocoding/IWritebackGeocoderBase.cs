/*
 * Contract for writing a point back into one row of a typed list.
 */
using BriveVik.Drawing;

using System.ComponentModel;

namespace BriveVik.Maps.Providers.Geocoding {
    public interface IWritebackGeocoderBase {
        void SetPosition(ITypedList table, object row, PointF pt);
    }
}
