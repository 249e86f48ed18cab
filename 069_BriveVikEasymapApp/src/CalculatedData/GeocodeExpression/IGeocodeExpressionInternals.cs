/*
 * Reads and writes the address geocode settings that a geocode expression keeps for a given data
 * source.
 */
using BriveVik.Data.Common;

namespace BriveVik.Easymap.App.CalculatedData.GeocodeExpression {
    internal interface IGeocodeExpressionInternals {
        Maps.Services.Geocoding.AdressGeocoding.AdressGeocodeSettings GetSettings(IDataSource ds);
        void SetSettings(Maps.Services.Geocoding.AdressGeocoding.AdressGeocodeSettings settings, IDataSource ds);
    }

}
