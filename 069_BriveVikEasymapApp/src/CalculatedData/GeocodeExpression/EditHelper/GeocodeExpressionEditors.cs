using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.Drawing.Winforms;
using BriveVik.Data.Common;
using BriveVik.Common;
using BriveVik.Projection;
using BriveVik.Maps.Services.Geocoding;
using Newtonsoft.Json;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Services;
#nullable enable
namespace BriveVik.Easymap.App.CalculatedData.GeocodeExpression.EditHelper {
}
