using System.Windows;
using BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization;
using BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization.Example;
using Newtonsoft.Json;
using BriveVik.WindowlessComponents.Stamps;
#nullable enable
namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.Misc {
}
