/*
 * Provides a settings panel where the user picks a data table, its latitude and longitude columns,
 * and a map, and turns those picks into a LatLonGeocoder. The host supplies the tables and maps by
 * handling two request events, which FillControls raises. Choosing a table rebuilds both column
 * lists and then tries to match lat/lon columns automatically. Choosing a map reruns only that
 * match. Setting either column raises GeocoderChanged, and the Geocoder property reads or applies
 * the current picks by column name.
 */
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.ComponentModel;
using static BriveVik.Common.Resources;
using System.Linq;
using System.Windows;
using System.Drawing;
using System.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Common;
using System.Collections.Generic;
using System;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Controls.Localization;
using BriveVik.Data.Matching;
using BriveVik.Common.UIElements;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Layout;
using Size = System.Drawing.Size;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder.UI {
  [ToolboxItem(false)]
  public class LatLonGeocoderSettings : System.Windows.Forms.AutoScaleUserControl {
    #region ctor, converter
    private Size defSize;
    private Size defMinSize;

    public LatLonGeocoderSettings() {
      InitializeComponent();
      this.defSize = Size;
      this.defMinSize = this.MinimumSize;
      this.ApplyAutoScaleModeFont(typeof(LatLonGeocoderSettings));
    }

    protected override AutoScaleMode DefaultAutoScaleMode {
      get {
        // Inherit makes this control scale with its parent's auto-scale mode rather than on its
        // own.
        return AutoScaleMode.Inherit;
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      if (disposing) {
        // Clearing the subscriber list drops references to handlers, so the disposed control no
        // longer keeps them reachable.
        GeocoderChanged = null;
      }
      base.Dispose(disposing);
    }

    public void FillControls() {
      //Data
      imageComboBoxTabelle.DataSource = GetAvailableDataSources();
      // Each call raises the request event again, and the first item of that second answer is
      // selected. With no handler the list is empty and the selection becomes null.
      imageComboBoxTabelle.SelectedItem = GetAvailableDataSources().FirstOrDefault();
      //Map
      imageComboBoxKarten.OverrideLabelSkipCategories = 0;
      imageComboBoxKarten.Descriptor = WindowlessComponentTypeDescriptor.Default.SkipCategories(1);
      imageComboBoxKarten.DataSource = GetAvailableMaps();
      // Only maps that carry ProjectionSettings are offered, because the geocoder copies those
      // settings from the chosen map.
      imageComboBoxKarten.SelectedItem = GetAvailableMaps().FirstOrDefault();
    }
    #endregion
    #region Data
    #region UI
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string LabelTabelleText {
      get {
        return labelTabelle.Text;
      }
      set {
        labelTabelle.Text = value;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool AllowChangeTable {
      get {
        return imageComboBoxTabelle.Enabled;
      }
      set {
        // The label is enabled or disabled together with the box, but the getter reports only the
        // box's state.
        imageComboBoxTabelle.Enabled = value;
        labelTabelle.Enabled = value;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string LabelKarteText {
      get {
        return labelKarte.Text;
      }
      set {
        labelKarte.Text = value;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool AllowChangeMap {
      get {
        return imageComboBoxKarten.Enabled;
      }
      set {
        imageComboBoxKarten.Enabled = value;
        labelKarte.Enabled = value;
      }
    }
    #endregion
    #region Available data sources
    public event EventHandler<AvailableComponentsRequestedArgs<object>> AvailableDataSourcesRequested;

    IEnumerable<object> GetAvailableDataSources() {
      // With no subscriber this returns an empty list; otherwise it returns whatever the handlers
      // put into AvailableComponents.
      if (AvailableDataSourcesRequested == null) return new object[] { };
      var eh = new AvailableComponentsRequestedArgs<object>();
      AvailableDataSourcesRequested(this, eh);
      return eh.AvailableComponents;
    }
    #endregion
    #region Table
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object Table {
      get {
        return imageComboBoxTabelle.SelectedItem;
      }
      set {
        imageComboBoxTabelle.SelectedItem = value;
      }
    }

    IDataSource TabelAsIDataSource {
      get {
        // The selected item is converted again on every read, and the result is null when no table
        // is selected. Callers check for that null before use.
        return DataSourceHelper.GetAsIDataSource(Table);
      }
    }

    private void imageComboBoxTabelle_SelectedItemChanged(object sender, EventArgs e) {
      // The columns must be rebuilt before the auto-match runs, because the match assigns columns
      // that have to exist in the new lists.
      InitLatLonColumns();
    }
    #endregion
    #endregion

    #region Lat/Lon
    private void InitLatLonColumns() {
      // Each call gives a fresh lazy sequence, so each box enumerates the current table's columns
      // on its own.
      cbLat.DataSource = GetAvailableColumns();
      cbLon.DataSource = GetAvailableColumns();
      CalcBestLatLonColumn();
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public UITypeDescriptor TableDescriptor {
      get {
        return imageComboBoxTabelle.Descriptor;
      }
      set {
        imageComboBoxTabelle.Descriptor = value;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Predicate<Column> ColumnFilter { get; set; }

    IEnumerable<Column> GetAvailableColumns() {
      // With no table both lists become empty. Columns are skipped in this order: hidden ones,
      // those rejected by ColumnFilter, then non-numeric ones unless text columns are allowed. For
      // example, a text column "City" appears only when AllowTextColumnsForLatLon is true.
      if (TabelAsIDataSource == null) yield break;

      foreach (Column col in TabelAsIDataSource.Columns) {
        if (col.Hidden) continue;
        if (ColumnFilter != null && !ColumnFilter(col)) continue;
        if (!AllowTextColumnsForLatLon && !col.DataType.IsNumericType()) continue;
        yield return col;
      }
    }

    private bool _allowTextColumnsForLatLon = false;
    public bool AllowTextColumnsForLatLon {
      get {
        return _allowTextColumnsForLatLon;
      }
      set {
        // Returning early on an unchanged value avoids rebuilding the lists and rerunning the
        // auto-match, which would replace the user's column picks.
        if (_allowTextColumnsForLatLon == value) return;
        _allowTextColumnsForLatLon = value;
        InitLatLonColumns();
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Column LatColumn {
      get {
        return cbLat.SelectedItem as Column;
      }

      set {
        // GeocoderChanged is raised on every assignment, even when the selection does not change.
        cbLat.SelectedItem = value;
        RaiseGeocoderChanged();
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Column LonColumn {
      get {
        return cbLon.SelectedItem as Column;
      }
      set {
        cbLon.SelectedItem = value;
        RaiseGeocoderChanged();
      }
    }
    #endregion
    #region MapSettings
    public event EventHandler<AvailableComponentsRequestedArgs<GeographicArea>> AvailableMapsRequested;

    IEnumerable<GeographicArea> GetAvailableMaps() {
      if (AvailableMapsRequested == null) return new GeographicArea[] { };
      var eh = new AvailableComponentsRequestedArgs<GeographicArea>();
      AvailableMapsRequested(this, eh);

      return eh.AvailableComponents.Where(ga => ga.ProjectionSettings != null);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal GeographicArea Map {
      get {
        return imageComboBoxKarten.SelectedItem as GeographicArea;
      }
      set {
        imageComboBoxKarten.SelectedItem = value;
      }
    }

    public GeographicArea GetAssociatedMap() {
      return Map;
    }

    private void imageComboBoxKarten_SelectedItemChanged(object sender, EventArgs e) {
      CalcBestLatLonColumn();
    }
    #endregion
    #region Geocoder
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public LatLonGeocoder Geocoder {
      get {
        // A new geocoder is built on each read. A missing column or map leaves the matching field
        // or ProjectionSettings null.
        var res = new LatLonGeocoder() {
          m_FieldLat = LatColumn?.Name,
          m_FieldLon = LonColumn?.Name,
          ProjectionSettings = Map?.ProjectionSettings
        };
        return res;
      }
      set {
        // A null value, or one assigned while no table is selected, is ignored. A field name not
        // found in the table leaves that column unchanged. Each column that is found raises
        // GeocoderChanged, so one assignment can raise it twice.
        if (value == null || TabelAsIDataSource == null) return;
        Column col = TabelAsIDataSource.Columns[value.m_FieldLat];
        if (col != null) {
          LatColumn = col;
        }

        col = TabelAsIDataSource.Columns[value.m_FieldLon];
        if (col != null) {
          LonColumn = col;
        }
      }
    }

    public bool GeocoderSettingsOk {
      get {
        // This checks ProjectionObject, not the ProjectionSettings that the map list filters on,
        // so a listed map can still fail this test.
        return LatColumn != null &&
               LonColumn != null &&
               Map?.ProjectionObject != null;
      }
    }

    public event EventHandler GeocoderChanged;

    void RaiseGeocoderChanged() {
      if (GeocoderChanged != null) {
        // The event args are null, so handlers must not read from e.
        GeocoderChanged(this, null);
      }
    }

    protected void CalcBestLatLonColumn() {
      // Both a map and a table are needed, and this runs after either one changes. Whichever is
      // chosen second triggers the real match.
      if (Map == null || Table == null) return;
      try {
        string lonCol, latCol;
        // The map's covered area is converted to a lat/lon rectangle and handed to the matcher
        // together with the negated text-column flag. A column name the matcher returns as null
        // leaves the current pick unchanged, and each name it finds sets that column and raises
        // GeocoderChanged.
        BriveVik.Drawing.RectangleF RectLatLo = Map.ToLatLon(Map.CoveredGeographicArea);
        MatchingHelper.GetPredefLatLonCols(TabelAsIDataSource, RectLatLo, !AllowTextColumnsForLatLon, out latCol, out lonCol);
        if (latCol != null) {
          LatColumn = (Column)TabelAsIDataSource.Columns[latCol];
        }
        if (lonCol != null) {
          LonColumn = (Column)TabelAsIDataSource.Columns[lonCol];
        }
      } catch (Exception e) {
        // Any failure during matching is only traced, and the columns already selected stay as
        // they were.
        TraceHelper.TraceError(e, true);
      }
    }
    #endregion
    #region Designer
    private System.ComponentModel.IContainer components;
    protected System.Windows.Forms.Label labelLat;
    protected TypeDescriptionComboBoxTree imageComboBoxTabelle;
    protected System.Windows.Forms.ToolTip toolTip1;
    protected TypeDescriptionComboBoxFlat cbLon;
    protected System.Windows.Forms.Label labelLon;
    protected TypeDescriptionComboBoxFlat cbLat;
    private LocalizedText localizedTextSwitchKeyGeocoder;
    protected System.Windows.Forms.Label labelTabelle;
    protected System.Windows.Forms.Label labelKarte;
    protected TypeDescriptionComboBoxTree imageComboBoxKarten;
    private System.Windows.Forms.Panel panelLeftBoxes;
    private System.Windows.Forms.Panel panelRightBoxes;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    /// <summary>
    /// Sizes, positions and texts come from the resource file. The table, latitude and longitude
    /// boxes go in the left panel, and the map box goes in the right panel, in layout column 2.
    /// Layout is suspended while the controls are built so it is computed once at the end, and both
    /// SelectedItemChanged handlers are wired up here.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      var resources = new ComponentResourceManager(typeof(LatLonGeocoderSettings));
      this.labelTabelle = new System.Windows.Forms.Label();
      this.labelKarte = new System.Windows.Forms.Label();
      this.imageComboBoxKarten = new TypeDescriptionComboBoxTree();
      this.imageComboBoxTabelle = new TypeDescriptionComboBoxTree();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.cbLat = new TypeDescriptionComboBoxFlat();
      this.cbLon = new TypeDescriptionComboBoxFlat();
      this.labelLat = new System.Windows.Forms.Label();
      this.labelLon = new System.Windows.Forms.Label();
      this.localizedTextSwitchKeyGeocoder = new LocalizedText(this.components);
      this.panelLeftBoxes = new System.Windows.Forms.Panel();
      this.panelRightBoxes = new System.Windows.Forms.Panel();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.panelLeftBoxes.SuspendLayout();
      this.panelRightBoxes.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // labelTabelle
      resources.ApplyResources(this.labelTabelle, "labelTabelle");
      this.labelTabelle.Name = "labelTabelle";
      // labelKarte
      resources.ApplyResources(this.labelKarte, "labelKarte");
      this.labelKarte.Name = "labelKarte";
      // imageComboBoxKarten
      resources.ApplyResources(this.imageComboBoxKarten, "imageComboBoxKarten");
      this.imageComboBoxKarten.AutosizeDropDownWidth = false;
      this.imageComboBoxKarten.DefaultDropDownDirection = ToolStripDropDownDirection.Right;
      this.imageComboBoxKarten.DropDownControl = null;
      this.imageComboBoxKarten.Name = "imageComboBoxKarten";
      this.imageComboBoxKarten.SelectedItemChanged += new EventHandler(this.imageComboBoxKarten_SelectedItemChanged);
      // imageComboBoxTabelle
      this.imageComboBoxTabelle.AutosizeDropDownWidth = false;
      this.imageComboBoxTabelle.DefaultDropDownDirection = ToolStripDropDownDirection.Right;
      this.imageComboBoxTabelle.DropDownControl = null;
      resources.ApplyResources(this.imageComboBoxTabelle, "imageComboBoxTabelle");
      this.imageComboBoxTabelle.Name = "imageComboBoxTabelle";
      this.imageComboBoxTabelle.SelectedItemChanged += new EventHandler(this.imageComboBoxTabelle_SelectedItemChanged);
      // cbLat
      resources.ApplyResources(this.cbLat, "cbLat");
      this.cbLat.Name = "cbLat";
      this.toolTip1.SetToolTip(this.cbLat, resources.GetString("cbLat.ToolTip"));
      // cbLon
      resources.ApplyResources(this.cbLon, "cbLon");
      this.cbLon.Name = "cbLon";
      this.toolTip1.SetToolTip(this.cbLon, resources.GetString("cbLon.ToolTip"));
      // labelLat
      resources.ApplyResources(this.labelLat, "labelLat");
      this.labelLat.Name = "labelLat";
      // labelLon
      resources.ApplyResources(this.labelLon, "labelLon");
      this.labelLon.Name = "labelLon";
      // localizedTextSwitchKeyGeocoder
      resources.ApplyResources(this.localizedTextSwitchKeyGeocoder, "localizedTextSwitchKeyGeocoder");
      // panelLeftBoxes
      this.panelLeftBoxes.Controls.Add(this.labelTabelle);
      this.panelLeftBoxes.Controls.Add(this.cbLat);
      this.panelLeftBoxes.Controls.Add(this.cbLon);
      this.panelLeftBoxes.Controls.Add(this.labelLat);
      this.panelLeftBoxes.Controls.Add(this.labelLon);
      this.panelLeftBoxes.Controls.Add(this.imageComboBoxTabelle);
      resources.ApplyResources(this.panelLeftBoxes, "panelLeftBoxes");
      this.panelLeftBoxes.Name = "panelLeftBoxes";
      // panelRightBoxes
      this.panelRightBoxes.Controls.Add(this.imageComboBoxKarten);
      this.panelRightBoxes.Controls.Add(this.labelKarte);
      resources.ApplyResources(this.panelRightBoxes, "panelRightBoxes");
      this.panelRightBoxes.Name = "panelRightBoxes";
      // tableLayoutPanel1
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.panelLeftBoxes, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.panelRightBoxes, 2, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // LatLonGeocoderSettings
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "LatLonGeocoderSettings";
      this.panelLeftBoxes.ResumeLayout(false);
      this.panelLeftBoxes.PerformLayout();
      this.panelRightBoxes.ResumeLayout(false);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
