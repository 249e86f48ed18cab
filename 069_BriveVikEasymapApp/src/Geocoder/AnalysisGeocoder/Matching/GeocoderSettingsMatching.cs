using System;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using GeocodeResult = BriveVik.Easymap.App.Geocoder.GeocodeResult;

namespace BriveVik.Easymap.App.Geocoder.AnalysisGeocoder.Matching
{
    /// <summary>
    /// Checks how well the rows of a table can be geocoded with given address settings: each
    /// checked row's address is geocoded (through the document's cache) and rated against the
    /// settings' minimum qualities.
    /// </summary>
    public class GeocoderSettingsMatching
    {
        public ILTComponent DataSource { get; set; }

        public AdressGeocodeSettings GeocodeSettings { get; set; }

        /// <summary>
        /// Number of rows checked at most; 0 or less checks all rows.
        /// </summary>
        public int MaxCheckedRows { get; set; }

        /// <summary>
        /// When set, a row whose address has no result yet (still being looked up) is left out
        /// instead of counting as not found.
        /// </summary>
        public bool TreatNullAsPending { get; set; }

        /// <summary>
        /// Null when table, settings or document are missing.
        /// </summary>
        public GeocoderSettingsMatchingResult CalcMatching()
        {
            IDataSource ds = DataSource?.ToDataSource();
            if (ds == null || GeocodeSettings == null)
                return null;
            EMDocument doc = ds.EMDocument(false);
            if (doc == null)
                return null;

            GeocoderSettingsMatchingResult result = new GeocoderSettingsMatchingResult();
            double qualitySum = 0;
            int count = ds.Count;
            for (int i = 0; i < count; i++)
            {
                if (MaxCheckedRows > 0 && result.CheckedCount >= MaxCheckedRows)
                    break;
                object row = ds[i];
                GeocodeResult gr = AdressGeocoder.Geocode(doc, GeocodeSettings, ds, row);
                if (gr == null && TreatNullAsPending)
                {
                    result.PendingCount++;
                    continue;
                }
                result.CheckedCount++;
                if (gr == null || gr.IsEmpty || !AdressGeocoder.MeetsMinimumQuality(GeocodeSettings, gr))
                    continue;
                result.SuccessCount++;
                double q = AdressGeocoder.GetQuality(gr);
                qualitySum += q < 0 ? 100 : q;
            }
            result.AvgQuality = result.SuccessCount == 0 ? 0 : qualitySum / result.SuccessCount;
            return result;
        }
    }

    /// <summary>
    /// Outcome of a GeocoderSettingsMatching check.
    /// </summary>
    public class GeocoderSettingsMatchingResult
    {
        public int CheckedCount { get; set; }

        public int SuccessCount { get; set; }

        public int PendingCount { get; set; }

        /// <summary>
        /// Mean quality (percent) of the rows found.
        /// </summary>
        public double AvgQuality { get; set; }

        /// <summary>
        /// Share of rows found: more than 90 % good, less than 50 % bad, else medium; unknown when
        /// no row could be checked.
        /// </summary>
        public RowValuesMatchQualities GetRowValuesMatchQuality()
        {
            if (CheckedCount == 0)
                return RowValuesMatchQualities.Unknown;
            double rate = 100.0 * SuccessCount / CheckedCount;
            if (rate > 90)
                return RowValuesMatchQualities.Good;
            if (rate < 50)
                return RowValuesMatchQualities.Bad;
            return RowValuesMatchQualities.Medium;
        }
    }
}
