using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Application {
}
