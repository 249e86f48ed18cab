using System.Windows;
using BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization;
using Newtonsoft.Json;
#nullable enable
namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.Misc {
}
