using BriveVik.Maps.Enumerations;
using BriveVik.Maps.Analysis;

namespace BriveVik.Easymap.App.Analysen {
}
