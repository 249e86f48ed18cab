using BriveVik.Maps.Analysis;

namespace BriveVik.Easymap.App.Analysen {
}
