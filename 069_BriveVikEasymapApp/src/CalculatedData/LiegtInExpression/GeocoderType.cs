/*
 * Whether a geocoder works against the map or against latitude/longitude.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.Kopplung;

namespace BriveVik.Easymap.App.CalculatedData.LiegtInExpression {
    public enum GeocoderType {
        Map = 0,
        LatLon = 1
    }


}
