/*
 * Lets the user pick a source table, a key column, and either a map with one of its geographic
 * layers or a structure, and turns those choices into a geocoder. Assigning EditingController
 * fills the table combo, then fills either the map combo (whose handler fills the layer combo) or
 * the layer combo with structures, depending on KopplungType. Changing the table or the layer
 * clears the cached column images, picks the best key column and feeds the match statistics, and
 * key column or layer changes raise GeocoderChanged. The Geocoder property builds a geocoder from
 * the selections or pushes a given one back into the combos, and GeocoderSettingsOk and
 * GetGeocoderSettingsState judge the selections and the matched percentage.
 */
using BriveVik.Common;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI
{
  /// <summary>
  /// Dieses Steuerelement steuert den Geocoder für ein MapObjectGeocoder-Zeichenelement.
  /// </summary>
  [ToolboxItem(false)]
  public partial class MapObjectGeocoderSettings : UserControl, IGeocoderSettingsPage
  {
    /// <summary>
    /// Descriptor given to the key column combo; its AmpelRequested event lets
    /// m_matchDescriptor_AmpelRequested supply an image for each listed column.
    /// </summary>
    private ColumnAmpelUITypeDescriptor m_matchDescriptor;
    private IEMEditingController _editingController;

    /// <summary>
    /// Holds the minimum size applied by InitializeComponent; stays Size.Empty until the
    /// constructor reads it.
    /// </summary>
    private Size _defaultMinimumSize = Size.Empty;

    /// <summary>
    /// Column name to image cache for the key column combo; both table and layer changes clear it
    /// because each image depends on the table and the structure together.
    /// </summary>
    private Dictionary<string, BriveVik.Drawing.IImage> m_resultAmpeln
      = new Dictionary<string, BriveVik.Drawing.IImage>();

    public MapObjectGeocoderSettings()
    {
      InitializeComponent();
      // Read only after InitializeComponent, so it holds the resource-applied minimum size that
      // DefaultMinimumSize then reports.
      _defaultMinimumSize = MinimumSize;
      panelZuordnungsergebnis.BackColor = Color.White;

      cbMatchColumn.ComboBox.ImageWidth = 34;

      m_matchDescriptor = new ColumnAmpelUITypeDescriptor();
      m_matchDescriptor.AmpelRequested += m_matchDescriptor_AmpelRequested;

      TraceHelper.Assert(AutoScaleMode == AutoScaleMode.Inherit,false);
    }

    /// <summary>
    /// Field initializers run before the base constructor, so any earlier read of this returns
    /// Size.Empty.
    /// </summary>
    protected override Size DefaultMinimumSize => _defaultMinimumSize;

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);
    }

    #region IGeocoderSettingsPage

    /// <summary>
    /// The type is MapObjectGeocoder even in Structural mode, where the Geocoder property builds a
    /// plain LogicalElementGeocoder.
    /// </summary>
    Type IGeocoderSettingsPage.GetGeocoderType()
    {
      return typeof(MapObjectGeocoder);
    }

    #endregion IGeocoderSettingsPage

    #region properties

    [DefaultValue((string)null)]
    public IEMEditingController EditingController
    {
      get => _editingController;
      // Assigning the same controller again is ignored, so current selections are not reset by a
      // refill.
      set
      {
        if (_editingController == value) return;
        _editingController = value;
        // A null controller also clears the statistics' calculator.
        matchStatistik1.MatchCalculator = _editingController?.MatchCalculator;
        FillControls();
      }
    }

    /// <summary>
    /// Without a controller the page behaves as KopplungTypes.Default.
    /// </summary>
    public KopplungTypes KopplungType => EditingController?.KopplungController.KopplungType ?? KopplungTypes.Default;

    #region Rendering

    /// <summary>
    /// Each Get* call below queries the controller again, and with no controller every list is
    /// empty.
    /// </summary>
    public void FillControls()
    {
      //===> Tabellen

      imageComboBoxTabelle.DataSource = GetAvailableDataSources();
      TraceHelper.Assert(!GetAvailableDataSources().IsEmpty(), false);

      // Selecting the first table sets up the key column list through
      // imageComboBoxTabelle_SelectedItemChanged.
      imageComboBoxTabelle.SelectedItem = GetAvailableDataSources().FirstOrDefault();

      //===> Das "Karten"-Steuerelement wird nur für ZuordnungsTypen ausgeblendet, wo es keine Karten gibt

      if (KopplungType != KopplungTypes.Structural)
      {
        imageComboBoxKarten.Visible = true;
        labelKarte.Visible = true;
        imageComboBoxKarten.OverrideLabelSkipCategories = 0;
        imageComboBoxKarten.Descriptor = WindowlessComponentTypeDescriptor.Default.SkipCategories(1);
        imageComboBoxKarten.DataSource = GetAvailableMaps();
        imageComboBoxKarten.SelectedItem = GetAvailableMaps().FirstOrDefault();
        // The early return leaves the layer combo to imageComboBoxKarten_SelectedItemChanged,
        // which fills it with the chosen map's layers.
        return;
      }
      else
      {
        imageComboBoxKarten.Visible = false;
        labelKarte.Visible = false;

        // Copies the layer label's current Top into its top margin, so it keeps that distance from
        // the top once the map label and combo above it are hidden.
        var padding = labelEbene.Margin;
        padding.Top = labelEbene.Top;
        labelEbene.Margin = padding;
      }

      //===> Ebenen

      cbLayer.DataSource = GetStructures();
      // In Structural mode the layer combo holds IGeographicStructure items instead of
      // GeographicLayer items; Struktur reads both kinds.
      cbLayer.SelectedItem = GetStructures().FirstOrDefault();
    }

    #endregion Rendering

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();

      if (disposing)
      {
        // Dropping the subscribers releases their references when the control is disposed.
        GeocoderChanged = null;
      }

      base.Dispose(disposing);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string LabelTabelleText
    {
      get { return labelTabelle.Text; }
      set { labelTabelle.Text = value; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool AllowChangeTable
    {
      get { return imageComboBoxTabelle.Enabled; }
      // The getter reflects only the combo, while the setter also enables or disables the label.
      set { imageComboBoxTabelle.Enabled = value; labelTabelle.Enabled = value; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string LabelKarteText
    {
      get { return labelKarte.Text; }
      set { labelKarte.Text = value; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool AllowChangeMap
    {
      get { return imageComboBoxKarten.Enabled; }
      set { imageComboBoxKarten.Enabled = value; labelKarte.Enabled = value; }
    }

    private IEnumerable<object> GetAvailableDataSources()
    {
      // An empty array rather than null lets FillControls run before a controller is assigned.
      if (EditingController == null)
        return new object[0];
      return EditingController.GetTables();
    }

    /// <summary>
    /// Aktuell ausgewählte Tabelle, auf die sich die restlichen Controls beziehen
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object Table
    {
      get { return imageComboBoxTabelle.SelectedItem; }
      set { imageComboBoxTabelle.SelectedItem = value; }
    }

    /// <summary>
    /// Die aktuelle ausgewählte Tabelle als IDataSource
    /// </summary>
    private IDataSource TabelAsIDataSource
    {
      get { return Table.ToDataSource(); }
    }

    /// <summary>
    /// The cache is cleared before the new descriptor and column list are assigned, so images
    /// requested while the combo repaints belong to the new table.
    /// </summary>
    private void imageComboBoxTabelle_SelectedItemChanged(object sender, EventArgs e)
    {
      m_resultAmpeln.Clear();
      cbMatchColumn.Descriptor = m_matchDescriptor;
      cbMatchColumn.DataSource = GetAvailableColumns();
      matchStatistik1.SourceTable = Table;
      CalcBestKeyColumn();
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public UITypeDescriptor TableDescriptor
    {
      get { return imageComboBoxTabelle.Descriptor; }
      set { imageComboBoxTabelle.Descriptor = value; }
    }

    /// <summary>
    /// Wenn belegt werden alle Spalten, die nicht das übergebene Prädikat erfüllen
    /// von der Auswahl ausgeschlossen.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Predicate<Column> ColumnFilter
    { get; set; }

    /// <summary>
    /// Gibt alle Spalten des Datasources der ausgewählten Tabelle zurück
    /// </summary>
    private IEnumerable<Column> GetAvailableColumns()
    {
      if (TabelAsIDataSource == null)
        yield break;

      foreach (Column col in TabelAsIDataSource.Columns)
      {
        if (col.Hidden)
          continue;
        if (ColumnFilter == null || ColumnFilter(col))
          yield return col;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Column MatchColumn
    {
      get { return cbMatchColumn.SelectedItem as Column; }
      set { cbMatchColumn.SelectedItem = value; }
    }

    private void cbMatchColumn_SelectedIndexChanged(object sender, EventArgs e)
    {
      // With no key column selected the statistics get a null column name.
      matchStatistik1.SourceKeyColumnName = MatchColumn?.Name;
      matchStatistik1.CalcMatch();

      RaiseGeocoderChanged();
    }

    private IEnumerable<GeographicLayer> GetAvailableLayers()
    {
      if (EditingController == null)
        return new GeographicLayer[0];
      return EditingController.GetLayers();
    }

    private IEnumerable<GeographicLayer> GetAvailableLayersFiltered()
    {
      // Compares each layer's GeographicArea with the selected map using ==.
      return GetAvailableLayers().Where(gl => gl.GeographicArea == Map);
    }

    private IEnumerable<IGeographicStructure> GetStructures()
    {
      if (EditingController == null)
        return new IGeographicStructure[0];
      return EditingController.GetStructures();
    }

    /// <summary>
    /// In Structural mode the combo items are not GeographicLayer, so the getter returns null
    /// there.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected GeographicLayer Layer
    {
    get
    {
      return cbLayer.SelectedItem as GeographicLayer;
    }
    set
    {
      TraceHelper.Assert(KopplungType == KopplungTypes.Default || KopplungType == KopplungTypes.StructuralWithGeographicLayers, false);
      cbLayer.SelectedItem = value;
    }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected IGeographicStructure Struktur
    {
      // Works in both modes: a selected layer yields its LogicalLayer, a selected structure is
      // returned as is, anything else gives null.
      get
      {
        var gl = cbLayer.SelectedItem as GeographicLayer;
        if (gl != null)
          return gl.LogicalLayer;
        return cbLayer.SelectedItem as IGeographicStructure;
      }
      set
      {
        TraceHelper.Assert(KopplungType == KopplungTypes.Structural, false);
        cbLayer.SelectedItem = value;
      }
    }

    private void cbLayer_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The statistics receive the raw combo item, a layer or a structure.
      matchStatistik1.TargetTable = cbLayer.SelectedItem;
      m_resultAmpeln.Clear();
      // The key column is chosen before CalcMatch so the statistics run with the column best
      // suited to the new layer.
      CalcBestKeyColumn();
      matchStatistik1.CalcMatch();

      RaiseGeocoderChanged();
    }

    /// <summary>
    /// Gibt alle DIstinct GeographicLayer.GeographicArea zurück
    /// </summary>
    private IEnumerable<GeographicArea> GetAvailableMaps()
    {
      // Three layers lying on two maps yield two entries.
      return GetAvailableLayers().Select(gl => gl.GeographicArea).Distinct();
    }

    private void imageComboBoxKarten_SelectedItemChanged(object sender, EventArgs e)
    {
      // Selecting the first filtered layer keeps the layer combo limited to layers of the chosen
      // map.
      cbLayer.DataSource = GetAvailableLayersFiltered();
      cbLayer.SelectedItem = GetAvailableLayersFiltered().FirstOrDefault();
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal GeographicArea Map
    {
      get { return imageComboBoxKarten.SelectedItem as GeographicArea; }
      set { imageComboBoxKarten.SelectedItem = value; }
    }

    GeographicArea IGeocoderSettingsPage.Map
    {
      get { return Map; }
      set { Map = value; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public LogicalElementGeocoder Geocoder
    {
      // Each read builds a new geocoder from the current selections; changing the returned object
      // does not affect the control.
      get
      {
        if (KopplungType != KopplungTypes.Structural)
        {
          var gc = new MapObjectGeocoder();
          gc.Layer = Layer;
          gc.m_FieldKey = MatchColumn?.Name;
          return gc;
        }
        else
        {
          var gc = new LogicalElementGeocoder();
          gc.Struktur = Struktur;
          gc.m_FieldKey = MatchColumn?.Name;
          return gc;
        }
      }
      set
      {
        if (value == null)
          return;

        var mlgc = value as MapObjectGeocoder;
        if (mlgc != null)
        {
          // The map must be selected first: its change handler refills the layer combo and selects
          // the first layer, which would replace a layer set earlier.
          TraceHelper.Assert(KopplungType == KopplungTypes.Default || KopplungType == KopplungTypes.StructuralWithGeographicLayers, false);
          imageComboBoxKarten.SelectedItem = mlgc.Layer.GeographicArea;
          Layer = mlgc.Layer;
        }
        else
        {
          TraceHelper.Assert(KopplungType == KopplungTypes.Structural, false);
          Struktur = value.Struktur;
        }

        // The key column is looked up by name in the currently selected table and only applied
        // when found; otherwise the column chosen automatically stays.
        var col = TabelAsIDataSource?.Columns[value.m_FieldKey];
        if (col != null)
          MatchColumn = col;
      }
    }

    IGeocoderComponent IGeocoderSettingsPage.Geocoder
    {
      get { return Geocoder; }
      // The cast throws InvalidCastException for a geocoder that is not a LogicalElementGeocoder.
      set { Geocoder = (LogicalElementGeocoder)value; }
    }

    /// <summary>
    /// False when the mode's layer or structure or the key column is missing, when the statistics
    /// report 0 % matched records, or when any of these checks throws.
    /// </summary>
    public bool GeocoderSettingsOk
    {
      get
      {
        try
        {
          if ((KopplungType == KopplungTypes.Structural ? Struktur == null : Layer == null) || MatchColumn == null)
            return false;

          var geocoder = Geocoder;
          {
            if (geocoder != null && matchStatistik1.MatchedRecordsPercent == 0)
              return false;
          }

          return true;
        }
        catch
        {
          return false;
        }
      }
    }

    /// <summary>
    /// Each failing check is merged into State via CombineState, and ErrorMessage keeps the last
    /// one set, e.g. a missing key column plus 0 % matched ends with TotalMismatch.
    /// </summary>
    public GeocoderSettingsState GetGeocoderSettingsState()
    {
      var state = new GeocoderSettingsState();

      if((KopplungType == KopplungTypes.Structural) && (Struktur == null))
      {
        state.State = GeocoderSettingsState.CombineState(state.State, GeocoderSettingsStates.Invalid);
        state.ErrorMessage = Geocoder_Resources.MissingSetting;
      }

      if ((KopplungType != KopplungTypes.Structural) && (Layer == null))
      {
        state.State = GeocoderSettingsState.CombineState(state.State, GeocoderSettingsStates.Invalid);
        state.ErrorMessage = Geocoder_Resources.MissingSetting;
      }

      if (MatchColumn == null)
      {
        state.State = GeocoderSettingsState.CombineState(state.State, GeocoderSettingsStates.Invalid);
        state.ErrorMessage = Geocoder_Resources.MissingSetting;
      }

      var geocoder = Geocoder;
      if (geocoder == null)
      {
        state.State = GeocoderSettingsState.CombineState(state.State, GeocoderSettingsStates.Invalid);
        state.ErrorMessage = Geocoder_Resources.MissingSetting;
      }
      else if(matchStatistik1.MatchedRecordsPercent == 0)
      {
        state.State = GeocoderSettingsState.CombineState(state.State, GeocoderSettingsStates.Bad);
        state.ErrorMessage = Geocoder_Resources.TotalMismatch;
      }

      return state;
    }

    /// <summary>
    /// The getter reads only the statistics panel, while the setter also shows or hides the binding
    /// display.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowZuordnungstatistik
    {
      get
      {
        return panelZuordnungsergebnis.Visible;
      }
      set
      {
        panelZuordnungsergebnis.Visible = value;
        bindingDisplay1.Visible = value;
      }
    }

    #endregion properties

    public event EventHandler GeocoderChanged;

    /// <summary>
    /// Raised with null EventArgs, so handlers must not use the argument.
    /// </summary>
    private void RaiseGeocoderChanged()
    {
      if (GeocoderChanged != null)
        GeocoderChanged(this, null);
    }

    /// <summary>
    /// Needs both a table and a structure; candidates are restricted by name to the columns offered
    /// in the combo, i.e. non-hidden ones passing ColumnFilter.
    /// </summary>
    protected void CalcBestKeyColumn()
    {
      if (Table == null)
        return;

      if (Struktur == null)
        return; 
      
      var lkpAvailable = GetAvailableColumns().ToLookup(c => c.Name);
      var bestCol = Data.Common.Matching.MatchCalculator.MatchCalculatorHelper.CalcBestKeyColumn(Table, Struktur, matchCalculator:EditingController?.MatchCalculator, sourceColumnFilter: _cn => lkpAvailable.Contains(_cn));
      // When no offered column carries the returned name, FirstOrDefault yields null and the key
      // column selection is cleared.
      MatchColumn = GetAvailableColumns().Where(_c => _c.Name == bestCol).FirstOrDefault();
    }
    
    private void btnShowMatchDetails_Click(object sender, EventArgs e)
    {
      // The dialog gets a snapshot of the current selections and is disposed once the modal call
      // returns.
      using var dialog = new Maps.Analysis.Common.UI.MatchViewDialog();
      dialog.MatchCalculator = EditingController?.MatchCalculator;
      dialog.Struktur = Struktur;
      dialog.Table = TabelAsIDataSource;
      dialog.ColumnName = MatchColumn?.Name;
      dialog.VisibleAreasOnly = matchStatistik1?.VisibleAreasOnly ?? false;
      dialog.ShowDialog(this);
    }

    private void m_matchDescriptor_AmpelRequested(object sender, ColumnAmpelUITypeDescriptor.AmpelRequestedArgs e)
    {
      BriveVik.Drawing.IImage res = null;

      // Without a structure or table the event is left without an image.
      if (Struktur == null || Table == null)
        return;

      // Ampel images are cached per column name and reused until the table or layer changes. This
      // avoids recomputing a match for every drop-down paint.
      if (m_resultAmpeln.TryGetValue(e.ColumnName, out res))
      {
        e.Image = res;
        return;
      }

      // Computed only on a cache miss, for this column against the current table and structure.
      var match = Data.Common.Matching.MatchCalculator.MatchCalculatorHelper.CalcAmpelValue(Table, e.ColumnName, Struktur, matchCalculator: EditingController?.MatchCalculator);

      var pnt = new Data.Common.Matching.UI.AmpelPainter();
      e.Image = pnt.GetImage(new Drawing.Size(16, 16), match, BriveVik.Drawing.Winforms.WinformsFactory.Default);
      // Stored under the column name until the next table or layer change clears the cache.
      m_resultAmpeln[e.ColumnName] = e.Image;
    }

    private void matchStatistik1_MatchCalculated(object sender, EventArgs e)
    {
      // Lets listeners re-evaluate the settings once the matched percentage they depend on has
      // been recalculated.
      RaiseGeocoderChanged();
    }
  }
}
