/*
 * Whether the country is one value for all rows or read from a column.
 */
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using System.Windows.Forms;
using BriveVik.Data.Common;
namespace BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper {
    enum CountryModes {
        Uniform = 0,
        ColumnLookup = 1
    }
}
