using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.SHP;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.SHP.Physical.Creation {
  /// <summary>
  /// Erzeugt neue geophysikalische Karten in einem Shape-Format.
  /// Beispiele: Geopackage (.gpkg), ESRI-Shapefile (.shp), ...
  /// </summary>
  public class GenericPhysicalMapCreator : OgrPhysicalMapCreator {
    private SpatialReference m_htPreferredCoordinateSystem;
    private bool m_bUseStyles = true;
    private bool m_bSupportsOutputProjections = true;

    /// <summary>
    /// Erzeugt eine neue <see cref="T:GenericPhysicalMapCreator"/> Instanz.
    /// </summary>
    /// <param name="geoDataFormat"></param>
    public GenericPhysicalMapCreator(Physical.Internal.OgrGeoDataFormat geoDataFormat)
      : base(geoDataFormat) {
      // 13.01.2006 Stil wird standardmäßig übertragen
      // 11.05.2006 UseStyles kann von außen abgeschaltet werden.

      m_bUseStyles = true;
    }

    /// <summary>
    /// Erzeugt eine neue <see cref="T:GenericPhysicalMapCreator"/> Instanz.
    /// </summary>
    /// <param name="geoDataFormat"></param>
    public GenericPhysicalMapCreator(Physical.Internal.OgrGeoDataFormat geoDataFormat, bool useStyles)
      : this(geoDataFormat) {
      // Runs after the chained constructor, so the explicit argument overrides its default of
      // true.
      m_bUseStyles = useStyles;
    }

    protected override bool UseStyles() {
      return m_bUseStyles;
    }

    protected override bool UseElementColors() {
      return PropUseElementColors;
    }

    /// <summary>
    /// Ruft ab, ob Eigenschaften ausgewählt werden können, die die Zeichenwerkzeuge von IColoredElement nutzen.
    /// </summary>
    public bool PropUseElementColors {
      get; set;
    }

    /// <summary>
    /// Ruft ab oder legt fest, ob die Datei gelöscht und neu erzeugt werden soll,
    /// falls sie bereits vorhanden sein sollte.
    /// </summary>
    public bool DeleteFileIfExisting {
      get; set;
    }

    /// <summary>
    /// Ruft ab oder legt fest, ob der Nutzer auswählen kann, ein anderes Koordinatensystem als das der Datenquelle zu verwenden.
    /// </summary>
    public override bool SupportsOutputProjections {
      get { return m_bSupportsOutputProjections; }
    }

    /// <summary>
    /// Stellt ein, ob der Nutzer auswählen kann, ein anderes Koordinatensystem als das der Datenquelle zu verwenden.
    /// </summary>
    /// <param name="b"></param>
    public void SetSupportsOutputProjections(bool b) {
      m_bSupportsOutputProjections = b;
    }

    /// <summary>
    /// Ruft ein vom Nutzer bevorzugtes Koordinatensystem ab, falls kein Ausgabe-Koordinatensystem angegeben ist.
    /// </summary>
    public override SpatialReference GetPreferredCoordinateSystem() {
      // Null unless SetPreferredCoordinateSystem was called.
      return m_htPreferredCoordinateSystem;
    }

    /// <summary>
    /// Stellt ein vom Nutzer bevorzugtes Koordinatensystem ein, falls kein Ausgabe-Koordinatensystem angegeben ist.
    /// </summary>
    public void SetPreferredCoordinateSystem(SpatialReference pcs) {
      m_htPreferredCoordinateSystem = pcs;
    }


    /// <summary>
    /// Wird unmittelbar vor dem Export aller Layer aufgerufen.
    /// </summary>
    /// <param name="e"></param>
    protected override void BeforeExportLayers(BasePhysicalMapCreator.BeforeExportLayersArgs e) {
      // The deletion happens before the base class starts the export, so the new file is created
      // from scratch rather than appended to.
      if (DeleteFileIfExisting && System.IO.File.Exists(Filename)) {
        System.IO.File.Delete(Filename);
      }
      base.BeforeExportLayers(e);
    }
  }
}
