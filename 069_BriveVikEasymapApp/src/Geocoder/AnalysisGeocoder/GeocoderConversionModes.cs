using BriveVik.Geodesy.Tools.PositionMatching;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Extensions;
using BriveVik.Geodesy.Geometry;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.Maps.Enumerations;
using BriveVik.Easymap.App.Misc;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Geodesy.Tools;
using BriveVik.Maps.Analysis;
using BriveVik.Services.Geocoding;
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
        SingleColumn = 1
    }
}
