using BriveVik.Common;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Special;
#nullable enable
namespace BriveVik.Easymap.App.Kopplung.GeoEditor.Surrogate {
}
