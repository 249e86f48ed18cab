/*
 * Extracts latitude or longitude when the value is a LatLng; any other value, including null, is
 * returned unchanged, so callers can pass mixed objects through.
 */
using System.Xml.Serialization;

namespace BriveVik.Common.Spatial
{
    public static class LatLngHelper
    {
        public static object ExtractLat(object obj)
        {
            var ret = obj as LatLng;
            if (ret != null)
            {
                return ret.Lat;
            }
            return obj;
        }

        public static object ExtractLng(object obj)
        {
            var ret = obj as LatLng;
            if (ret != null)
            {
                return ret.Lon;
            }
            return obj;
        }
    }
}
