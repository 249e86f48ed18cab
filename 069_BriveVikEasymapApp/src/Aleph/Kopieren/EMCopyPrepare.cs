using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.CalculatedData.SubstringExpression;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Export;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Special;
#nullable enable
namespace BriveVik.Easymap.App.Aleph.Kopieren {
}
