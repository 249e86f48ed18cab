/*
 * Editor for a raster analysis that offers one classification page for cell colouring plus the
 * generic details page. The page is fed from column 1 of the analysis's result table. It is
 * refreshed whenever that table raises ListChanged or the user picks another data column or
 * aggregation mode. Those choices, and the page's type converter, are written back into the
 * analysis. Defaults pick a data column and derive a cell size from the map viewport, and Dispose
 * detaches from both the table and the page.
 */
namespace BriveVik.Maps.Analysis.Recordbased.Editors
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;

  using BriveVik.Classify;
  using BriveVik.Classify.WinForms;
  using BriveVik.Common.Graphics;
  using BriveVik.Data.Common;
  using BriveVik.Data.Enumerators;
  using BriveVik.Maps.Analysis.PropertyPages;
  using BriveVik.Maps.Layout;

  public class RasteranalyseEditor : RecordbasedAnalysisEditor
  {
    private Rasteranalyse m_ra;
    private IDataSource m_resultTable;
    /// <summary>
    /// Null until GetPropertyPages has run; the result-table handler ignores changes until then.
    /// </summary>
    private PageKlassifizierung m_ppKlass;

    public RasteranalyseEditor(
      Rasteranalyse ra)
      : base(ra)
    {
      m_ra = ra;
      m_resultTable = m_ra.GetResultTable();
      // This subscription lasts for the editor's lifetime; Dispose removes it and clears the table
      // reference.
      m_resultTable.ListChanged += this.m_resultTable_Changed;
    }

    private void m_resultTable_Changed(object sender, System.ComponentModel.ListChangedEventArgs args)
    {
      // Table changes that arrive before the page exists, or after Dispose has cleared the table,
      // are ignored.
      if (m_ppKlass == null || m_resultTable == null) return;
      // change in der Datentabelle --> Klasseneditor aktulisieren
      m_ppKlass.SetDaten(
        (TypedData)m_resultTable.Columns[1],
        PageKlassifizierung.DataChangeModes.Change);
    }

    private bool IsDisposed { get; set; }

    public override void Dispose()
    {
      // Set first so that pkl_FormatChanged ignores any format event arriving during or after
      // teardown.
      IsDisposed = true;
      if (this.m_resultTable != null) {
        this.m_resultTable.ListChanged -= this.m_resultTable_Changed;
        this.m_resultTable = null;
      }
      // Handlers are detached only from a page that has not itself been disposed.
      if (this.m_ppKlass != null && !this.m_ppKlass.IsDisposed) {
        this.m_ppKlass.DataColumnChanged -= pkl_ColorColumnChanged;
        this.m_ppKlass.FormatChanged -= pkl_FormatChanged;
      }
      base.Dispose();
    }

    ///<summary>
    /// Initialisiert die Analyse auf die ersten Werte
    ///</summary>
    protected override void InitializeAnalysisWithDefaults(
      IAnalysisEditingController oNav,
      InitializeAnalysisWithDefaultsReasons reason)
    {
      base.InitializeAnalysisWithDefaults(oNav, reason);

      // The data column is reset when it is unset or no longer present in the selected table.
      if (m_ra.DataColumnNames[0] == null ||
        !m_ra.GeoReferencableSelectedTable.Columns.Contains(m_ra.DataColumnNames[0])) {
        m_ra.DataColumnNames[0] = EditorPreselectionHelper.GetInitialDataColumn(m_ra.GeoReferencableSelectedTable); // ja relativ früh für klassifizieren schon später initialisieren
      }
      // An empty raster width means no cell size has been chosen yet. The default is one power of
      // ten below the order of the viewport width: a width of 25000 gives floor(log10 25000) = 4
      // and 10^(4-1) = 1000, so cells are 1000 x 1000. Without a map the size is 1.
      if (m_ra.RasteranalyseImplementation.Rasterizer.RasterWidth.IsEmpty) {
        float breitexpo = (m_ra.Map == null) ? 1.0f : (float)Math.Pow(10, Math.Floor(Math.Log10(this.m_ra.Map.DefaultIntendedViewport.Width)) - 1);
        m_ra.RasteranalyseImplementation.Rasterizer.RasterWidth = new Drawing.SizeF(breitexpo, breitexpo);
        m_ra.RasteranalyseImplementation.GridHeight = breitexpo;
        m_ra.RasteranalyseImplementation.GridWidth = breitexpo;
      }
    }

    // returns the property pages
    ///<summary>
    /// Erstellt die PropertyPages für die Analyse
    ///</summary>
    public override System.Collections.Generic.List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
    {
      System.Collections.Generic.List<UserControl> col = base.GetPropertyPages(oNav);
      // Editor-wide initialization bracket; while Initializing is true, the table and column
      // handlers skip their work.
      BeginInit();

      #region Page_Klassifizierung
      m_ppKlass = CreatePageKlassifizierung(EditedFeature.Color);
      m_ppKlass.BeginInit();
      SetPropertyPageText(m_ppKlass, RecordbasedAnalysisEditors_Resources.Rasterfaerbung);

      m_ppKlass.EditCtrl.EditedFeature = EditedFeature.Color;
      m_ppKlass.EditCtrl.FilterVerteilungen = AllowVerteilung;
      m_ppKlass.DataColumnName = m_ra.DataColumnNames[0];
      m_ppKlass.ShowAggregationMode = true;
      m_ppKlass.AggregationMode = m_ra.RasteranalyseImplementation.AggregationMode;
      m_ppKlass.Klassifizierung = m_ra.RasteranalyseImplementation.Klassifizierung;
      m_ppKlass.TypeConverter = m_ra.AggregationTypeConverter;
      m_ppKlass.FormatChanged += this.pkl_FormatChanged;
      m_ppKlass.TryDetectVerteilung = !m_ra.EnableDynamicKlassifizierung;
      // Initial data load for the page from the result table's column 1, the same column that is
      // later refreshed in Change mode.
      m_ppKlass.SetDaten(
        (TypedData)m_resultTable.Columns[1],
        PageKlassifizierung.DataChangeModes.Initialization);

      base.SetEditCtrlDescription(m_ppKlass, this.m_ra);

      m_ppKlass.AvailableColumns = this.m_ra.GeoReferencableSelectedTable.Columns;
      m_ppKlass.EditCtrl.AllowedBrushTypes = (BrushTypes.AlleTypen);

      m_ppKlass.EndInit();
      // The column-change handler is attached only after the page's EndInit, once all its settings
      // above are in place.
      m_ppKlass.DataColumnChanged += this.pkl_ColorColumnChanged;
      col.Add(m_ppKlass);

      #endregion

      InsertGenericPropertyPage(col, m_ra, RecordbasedAnalysisEditors_Resources.Details);

      EndInit();

      return col;
    }

    /// <summary>
    /// Filtermethode für die Klassifizierer
    /// </summary>
    private static bool AllowVerteilung(GenModes gm)
    {
      // NominalXCounter is the only generation mode hidden from the classification editor.
      if (gm == GenModes.NominalXCounter) return false;
      return true; // alle anderen sind zuläsisg
    }

    #region Eventhandler

    protected override void OnTableChanged()
    {
      base.OnTableChanged();
      // During initialization the page is still being built by GetPropertyPages, which sets the
      // available columns itself.
      if (Initializing)
        return;

      m_ppKlass.AvailableColumns = this.m_ra.GeoReferencableSelectedTable.Columns;
    }

    /// <summary>
    /// Wenn die DatenQuelle geändert wird, kann sich die Farbe ändern
    /// </summary>
    private void pkl_ColorColumnChanged(object sender, EventArgs e)
    {
      if (Initializing)
        return;
      PageKlassifizierung pkl = (PageKlassifizierung)sender;
      // The analysis receives the new column and aggregation mode before the page is re-fed from
      // result column 1.
      this.m_ra.DataColumnNames[0] = pkl.DataColumnName;
      this.m_ra.RasteranalyseImplementation.AggregationMode = pkl.AggregationMode;
      this.m_ppKlass.SetDaten(
        (TypedData)m_resultTable.Columns[1],
        PageKlassifizierung.DataChangeModes.Change);
    }

    #endregion

    private void pkl_FormatChanged(object sender, EventArgs e)
    {
      if (this.IsDisposed) return;
      // Format changes are accepted only from the current classification page, outside
      // initialization, while the editor is valid.
      if (Initializing || !Valid) return;
      PageKlassifizierung kl = sender as PageKlassifizierung;
      if (kl != this.m_ppKlass)
        return;
      this.m_ra.AggregationTypeConverter = kl.TypeConverter;
    }
  }
}
