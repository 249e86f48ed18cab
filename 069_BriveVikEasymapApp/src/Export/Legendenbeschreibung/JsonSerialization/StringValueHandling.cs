/*
 * Option of the JSON legend export: string values are either left as they are or passed through
 * the naming strategy. None comes first, so it is the default.
 */
using BriveVik.WindowlessComponents.Special;
using BriveVik.Easymap.App.Export.Legendenbeschreibung;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Easymap.App.Analysen.Layer;
using BriveVik.Maps;
using Newtonsoft.Json;

#nullable enable
namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization {
    public enum StringValueHandling {

        None,
        ApplyNamingStrategy
    }
}
