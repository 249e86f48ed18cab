using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents;

#nullable enable
namespace BriveVik.Easymap.App.Factories.Kopieren {
}
