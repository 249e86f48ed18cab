using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;
namespace BriveVik.Easymap.App.MapDLL {
}
