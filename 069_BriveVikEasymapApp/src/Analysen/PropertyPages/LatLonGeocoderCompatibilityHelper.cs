/*
 * Tells whether a lat/lon geocoder's longitude or latitude field names a non-numeric column in the
 * given data source; a source that can't be converted, or any other geocoder type, yields false.
 */
using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;

namespace BriveVik.Easymap.App.Analysen.PropertyPages
{
    internal class LatLonGeocoderCompatibilityHelper
    {
        public static bool IsNonNumericLatLonColumnUsed(object dataSource, IGeocoder2 geocoder)
        {
            var ds = dataSource?.ToDataSource();
            if (ds == null)
                return false;
            var latLonGeocoder = geocoder as LatLonGeocoder;
            if (latLonGeocoder == null)
                return false;
            for (var i = 0; i <= 1; i++)
            {
                // Index 0 reads the longitude field and 1 the latitude; a null column is skipped,
                // not counted as non-numeric.
                var c = ds.Columns[i == 0 ? latLonGeocoder.m_FieldLon : latLonGeocoder.m_FieldLat];
                if (c != null && c.DataType.IsNumericType() == false)
                    return true;
            }
            return false;
        }
    }
}
