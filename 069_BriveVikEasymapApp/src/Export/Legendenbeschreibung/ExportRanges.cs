/*
 * Flags for the parts of a legend export. Default (0xFFFFFF) sets every low bit, so it includes
 * both parts.
 */
using System;
using System.Windows;
using BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization;
#nullable enable
namespace BriveVik.Easymap.App.Export.Legendenbeschreibung {
    [Flags]
    public enum ExportRanges {
        None = 0,
        LegendDescription = 1,
        LayoutHints = 2,
        Default = 0xFFFFFF
    };
}
