using System;

namespace BriveVik.PTVConnector.mapserver.special
{
    /// <summary>
    /// Display names of the PTV feature codes (FeatureTypes) for the legend. Codes that
    /// FeatureTypes does not name have no description (null).
    /// </summary>
    public static class PTVFeatureIDs
    {
        public static string ToString(FeatureTypes featureType)
        {
            if (!Enum.IsDefined(typeof(FeatureTypes), featureType))
            {
                return null;
            }

            // e.g. Hoehe_0_20 -> "Hoehe 0 20"
            return featureType.ToString().Replace('_', ' ');
        }
    }
}
