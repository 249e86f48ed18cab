using System;
using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.OGRWrapper;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation {
  /// <summary>
  /// Erzeugt neue geophysikalische Karten im GeoJSON-Format.
  /// </summary>
  public class GeoJsonPhysicalMapCreator : GenericPhysicalMapCreator {
    /// <summary>
    /// Erzeugt eine neue <see cref="T:GeoJsonPhysicalMapCreator"/> Instanz.
    /// </summary>
    /// <param name="formatName"></param>
    public GeoJsonPhysicalMapCreator(string formatName)
      : base((OgrGeoDataFormat)GeoJsonFormat.Instance) {
      // An existing GeoJSON file is always replaced.
      DeleteFileIfExisting = true;
      // WGS84 latitude/longitude is the default when no output system is chosen, matching the
      // GeoJSON convention.
      SetPreferredCoordinateSystem(Projection.SpatialReference.LatLonWGS84);
      // Three decimal places; in degrees that is roughly a hundred metres of resolution.
      CoordinatePrecision = 3;
    }

    /// <summary>
    /// Ruft die Anzahl der Nachkommastellen der Koordinaten ab oder legt sie fest.
    /// </summary>
    [CategoryResAttribute("Eigenschaften", 10)]
    [LTPropertyResAttribute("KoordinatenNachkommastellen", Order = 11)]
    public uint CoordinatePrecision {
      get; set;
    }

    /// <summary>
    /// Ruft ab, ob bei der Datei <see cref="UseRfc7946"/> sichtbar gemacht werden kann.
    /// </summary>
    bool ShowUseRfc7946 {
      get {
        // The RFC 7946 option is only offered with GDAL 2.2 or later and when extended properties
        // are shown.
        return OgrInfo.OgrVersion >= new Version(2, 2) && ShowExtendedProperties;
      }
    }

    /// <summary>
    /// Ruft ab oder legt fest, ob RFC 7946-konformes GeoJSON-Format verwendet werden soll. [GDAL-Version: 2.2 und spätere Versionen]
    /// </summary>
    [CategoryResAttribute("Eigenschaften", 10)]
    [LTPropertyResAttribute("RFC 7946-Standard verwenden", Order = 12, Condition = nameof(ShowUseRfc7946))]
    [System.ComponentModel.DefaultValue(true)]
    public bool UseRfc7946 { get; set; } = true;

    /// <summary>
    /// Ruft die Creationoptions zur Layererzeugung ab.
    /// </summary>
    protected override void GetLayerCreationSettings(IDictionary<string, object> settings) {
      base.GetLayerCreationSettings(settings);
      // Passed as a layer creation option; base settings are filled first so these keys override
      // any that the base class set.
      settings["COORDINATE_PRECISION"] = CoordinatePrecision;
      if (UseRfc7946) {
        // When the flag is off, no RFC7946 key is written at all, leaving the driver's own default
        // in effect.
        settings["RFC7946"] = "YES";
      }
    }

    /// <summary>
    /// Ruft die Creationoptions zur Datasourceerzeugung ab.
    /// </summary>
    protected override void GetDataSourceCreationSettings(IDictionary<string, object> settings) {
      base.GetDataSourceCreationSettings(settings);
    }
  }
}
