/*
 * Routing modes with their own type converter, and the heatmap settings an editor works on:
 * radius, the WeightingMode type IntegerMatrix uses, and the size classification unit.
 */
using System;

using BriveVik.Maps.Analysis.Common.Data;
using BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl;

namespace BriveVik.Maps.Analysis.Common.Editors;

[Serializable]
[System.ComponentModel.TypeConverter(typeof(RoutingModesConverter))]
public enum RoutingModes {
    Linear,
    Shortest,
    Fastest
}

interface IHeatmapProperties {
    float Radius { get; set; }

    WeightingMode WeightingMode { get; set; }

    KlassifizierungMeasuremtUnits KlassifizierungGroesseUnit { get; set; }

    bool AllowChangeKlassifizierungGroesseUnit { get; }
}
