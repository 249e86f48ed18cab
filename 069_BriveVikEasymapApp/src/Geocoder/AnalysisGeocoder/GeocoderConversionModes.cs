using BriveVik.Data.Common;
using BriveVik.Data.Common.Extensions;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Maps.Analysis;
using BriveVik.Classify;
using BriveVik.BrinoVik;
using IDataSource = BriveVik.Data.Common.IDataSource;
using BriveVik.Common;
using System.Xml.Serialization;
#nullable enable
namespace BriveVik.Easymap.App.Geocoder.AnalysisGeocoder {
    /// <summary>
    /// MatchSettings uses the full match settings; SingleColumn geocodes from one column.
    /// </summary>
    public enum GeocoderConversionModes {
        MatchSettings = 0,
        SingleColumn = 1,
        /// <summary>
        /// Like SingleColumn; used where a geocoder must be turned into a lat/lon geocoder whatever
        /// its type.
        /// </summary>
        CreateAllColumns = 2

    }
}
