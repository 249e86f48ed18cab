/*
 * Edits the parts of a BaseOneDimChart through a grid with one row per part, holding a Brush, a
 * data Column and a label, plus a count item and a property grid bound to a
 * SizingPropertiesSurrogate. Assigning OneDimChart fills the grid from the chart's parts and
 * builds the surrogate; Table supplies the columns offered, and DataColumnNames maps rows to
 * column names. Edits in the grid, the toolbar buttons and the count item change rows, and
 * SegmentDefChanged then rebuilds a ChartPartCollection from the rows, assigns it to the chart if
 * it differs, raises DataColumnNamesChanged and recomputes the surrogate's sums. The flags
 * m_bSettingNewPie, m_bIgnoreRowValidated and m_bIgnoreNumericUpDown1ValueChanged mute the
 * handlers while code changes rows or the count itself, so a bulk change rebuilds the chart once.
 * Options must be set before OneDimChart, whose presence makes the Options setter throw.
 */
namespace BriveVik.Charts;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EditorHelper;
using BriveVik.Charts.Winforms;
using BriveVik.Classify;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.DataGridView;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Drawing.Winforms;
using BriveVik.WinApi;
using Brush = BriveVik.Drawing.Brush;
using Color = BriveVik.Drawing.Color;
using SolidBrush = BriveVik.Drawing.SolidBrush;
using ErrorProvider = BriveVik.Common.Controls.HighDPI.ErrorProvider;
using CommitablePropertyGrid = BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid;
using PropertyGridHelper = BriveVik.Common.Controls.PropertyEditors.PropertyGridHelper;
using DataGridView = BriveVik.Common.Controls.DataGridView.MultiSelectDataGridView;
using DataGridViewExtensions = BriveVik.Common.Controls.DataGridView.DataGridViewExtensions;
using DataGridViewRowInfoRequestedArgs = BriveVik.Common.Controls.DataGridView.DataGridViewRowInfoRequestedArgs;
using DataGridViewRowInfoRequestedHandler = BriveVik.Common.Controls.DataGridView.DataGridViewRowInfoRequestedHandler;
using DataGridViewRowMovedEventArgs = BriveVik.Common.Controls.DataGridView.DataGridViewRowMovedEventArgs;
using DataGridViewRowMovedHandler = BriveVik.Common.Controls.DataGridView.DataGridViewRowMovedHandler;
using DataGridViewRowMovingEventArgs = BriveVik.Common.Controls.DataGridView.DataGridViewRowMovingEventArgs;
using DataGridViewRowMovingHandler = BriveVik.Common.Controls.DataGridView.DataGridViewRowMovingHandler;
using DataTypeHelper = EditorHelper.DataTypeHelper;
using DragDropRowsSupport = BriveVik.Common.Controls.DataGridView.DragDropRowsSupport;
using NonBreakTextColumn = BriveVik.Common.Controls.DataGridView.NonBreakTextColumn;
using SettingsGrid = BriveVik.Common.Controls.PropertyEditors.SettingsGrid;
using SettingsGridCategoryItem = BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem;
using SettingsGridCountItem = BriveVik.Common.Controls.PropertyEditors.SettingsGridCountItem;
using SettingsGridItem = BriveVik.Common.Controls.PropertyEditors.SettingsGridItem;

/// <summary>
/// IPropertyPageValidator.Validate, OnValidating and the Validating handler all reject a null chart
/// or one with zero parts, so the control cannot be left in a valid state with an empty chart.
/// </summary>
[ToolboxItem(false)]
public class BaseOneDimChartEditor : UserControl, IMultiChartEditor, IContainerControl, IPropertyPageValidator,
    ISizeColumnNameProperty, IMinimumSizeEx {
    /// <summary>
    /// ProcessCmdKey pairs Ctrl+Enter with WM_KEYDOWN and Alt+Enter with WM_SYSKEYDOWN, because
    /// Windows reports keys pressed together with Alt as system key messages.
    /// </summary>
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_SYSKEYDOWN = 0x0104;
    /// <summary>
    /// The chart subscribes through this listener's EventHandlerUntyped instead of a direct
    /// delegate; RaisedEvent is wired to OnChartSizingChanged in the constructor.
    /// </summary>
    private readonly GenericWeakEventListener<EventArgs> m_chartSizingChanged = new();

    private bool m_bSingleChartMode;
    private BaseOneDimChartPanel _VorschauPanel;
    /// <summary>
    /// Set by CellValueChanged and consumed and cleared by RowValidated; code that writes cells
    /// itself clears it afterwards, so the next RowValidated does not rebuild again.
    /// </summary>
    private bool m_bCellValueChanged;
    /// <summary>
    /// True only while the DataColumnNames getter reads cells, so that DataError cancels quietly
    /// instead of rethrowing.
    /// </summary>
    private bool m_bIgnoreDataError;
    /// <summary>
    /// Guards both count item handlers while code writes the row count into the item, so that
    /// keeping the number in step does not add or remove rows.
    /// </summary>
    private bool m_bIgnoreNumericUpDown1ValueChanged;
    /// <summary>
    /// Blocks RowValidated during construction and while DataColumnNames or a new chart write cells
    /// in bulk.
    /// </summary>
    private bool m_bIgnoreRowValidated;

    /// <summary>
    /// While true, SegmentDefChanged and RowsRemoved return at once, so a bulk change of rows
    /// reaches the chart only in the single rebuild that follows.
    /// </summary>
    private bool m_bSettingNewPie;
    private ColorDialog colorDialog1;
    private CommitablePropertyGrid propertyGridSizing;
    private DataGridView dataGridView1;
    private BrushColumn ColFarbe;
    private UITypeDescriptorColumn ColDaten;
    private NonBreakTextColumn ColBezeichnung;
    private ErrorProvider errorProvider1;

    private System.ComponentModel.IContainer components;
    private EditorOptions m_editOption;
    private LocalizedText localizedTextFmt_0_einfuegen;
    private LocalizedText localizedTextErrKeineNumSpalten;
    private LocalizedText localizedTextPALFilefilter;
    /// <summary>
    /// Sum hash of the column names last seen; SegmentDefChanged compares it with the current names
    /// to notice newly loaded data and run AutoUpdateChartSettings only then.
    /// </summary>
    private int m_nLastDataHash;
    private LocalizedText localizedTextFmtAlle_0_einfuegen;
    private LocalizedText localizedTextFmt_0_loeschen;

    /// <summary>
    /// The edited chart; the toolbar, count and DataColumnNames code dereference it directly, so
    /// OneDimChart must be set before they run.
    /// </summary>
    protected BaseOneDimChart m_pie;

    /// <summary>
    /// Name of the column read as size value; DataColumnNames appends it as the last entry when the
    /// chart's ChartSizeDataInputMode is FromDataSource.
    /// </summary>
    private string m_sizeValueDataColumn;
    protected IDataSource m_dt;
    private ToolTip toolTip1;

    /// <summary>
    /// Created anew on each chart assignment, shown in propertyGridSizing and disposed in Dispose.
    /// </summary>
    protected SizingPropertiesSurrogate m_sizingProps;

    /// <summary>
    /// Counter fed into GetNextBrush; a new chart resets it to PartCount + 1, so added rows
    /// continue the hue sequence after the existing parts.
    /// </summary>
    private int nBrush = 1;
    private LocalizedText localizedTextErrFmtAnzahlIst0;
    private Panel panelRechteSeite;
    private Panel panelOben;
    private SettingsGrid settingsGridSegmente;
    private SettingsGridCategoryItem settingsGridCategoryItemSegmente;
    private SettingsGridCountItem settingsGridItemAnzahlSegmente;
    private Panel panelSegmentdefinition;
    private DialogControlsToolStrip toolStripSegmentdefinition;
    private XamlToolStripDropDownButton toolStripDropDownButtonFarben;
    private XamlToolStripMenuItem toolStripMenuItemFarbenLaden;
    private XamlToolStripMenuItem toolStripMenuItemFarbenSpeichern;
    private XamlToolStripMenuItem farbverlaufToolStripMenuItemFarbverlauf;
    private XamlToolStripDropDownButton toolStripDropDownButtonVorschau;
    private XamlToolStripButton toolStripButtonAddSegment;
    private XamlToolStripButton toolStripButtonAddAllSegments;
    private XamlToolStripButton toolStripButtonDeleteSegment;
    private DragDropRowsSupport dragDropRowsSupport1;

    public BaseOneDimChartEditor() {
        // Set before InitializeComponent so that grid events raised while columns are built do not
        // reach RowValidated; the finally resets it even when initialization throws.
        m_bIgnoreRowValidated = true;

        try {
            InitializeComponent();
            dataGridView1.MultiSelect = true;

            ColBezeichnung.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
        } finally {
            m_bIgnoreRowValidated = false;
        }

        m_bCellValueChanged = false;

        // Default text for error messages until a chart supplies its plural segment name.
        SegmentDescription = settingsGridCategoryItemSegmente.PropertyName;

        m_chartSizingChanged.RaisedEvent += OnChartSizingChanged;

        toolStripDropDownButtonFarben.XamlImageDefinition = Common.Resources.Analysefarben;
        farbverlaufToolStripMenuItemFarbverlauf.XamlImageDefinition = Common.Resources.Analysefarben;

        // Runs while m_pie is still null; the preview panel gets its chart later in the
        // OneDimChart setter.
        InitVorschau();
    }

    protected override void Dispose(bool disposing) {
        // Disposed whatever the value of disposing, unlike the designer components below.
        if (m_sizingProps != null) {
            m_sizingProps.Dispose();
        }

        if (disposing && components != null) {
            components.Dispose();
        }

        if (disposing) {
            // Clearing the event drops all subscribers so that the disposed editor does not keep
            // them referenced.
            DataColumnNamesChanged = null;
        }

        base.Dispose(disposing);
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
        base.ScaleControl(factor, specified);
        // The grid gets the factor through its own ScaleControl call in addition to the base
        // scaling of this control.
        dataGridView1.ScaleControl(factor, false);
    }

    protected override void OnLoad(EventArgs e) {
        base.OnLoad(e);
        AdaptPanelSizes();
    }

    protected override void OnFontChanged(EventArgs e) {
        base.OnFontChanged(e);
        AdaptPanelSizes();
    }

    /// <summary>
    /// Called on load, on font change, when Options hide panels and when a chart is set; the right
    /// panel gets 20 DPI-scaled pixels beyond what its children need.
    /// </summary>
    private void AdaptPanelSizes() {
        panelOben.Height = PreferredSizeCalculations.CalcPreferredSizeFromChilds(panelOben, panelOben.Size).Height;
        panelRechteSeite.Height = PreferredSizeCalculations.CalcPreferredSizeFromChilds(panelRechteSeite, panelRechteSeite.Size).Height + this.GetDpiAware(20);
    }

    public override Size GetPreferredSize(Size proposedSize) {
        if (AutoSize) {
            return this.GetPreferredAutoSize();
        }
        // Without AutoSize the preferred size derives from a fixed 700 by 370 base and the
        // proposed size.
        return this.CalcPreferredSizeFixed(700, 370, proposedSize);
    }

    /// <summary>
    /// Computed from the children each time; the empty setter discards values set by the designer
    /// or a host.
    /// </summary>
    public override Size MinimumSize {
        get => PreferredSizeCalculations.CalcMinimumSizeFromChilds(this);
        set {
        }
    }

    Size IMinimumSizeEx.GetScrollFreeMinimumSize() {
        var size = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);
        return size;
    }

    protected override void OnResize(EventArgs e) {
        base.OnResize(e);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
        // Masking keeps only key code and Control, so Ctrl+Enter (Enter|Control) matches and
        // Ctrl+Shift+Enter matches too, because Shift is masked out.
        bool copyDataKeys = (keyData & (Keys.KeyCode | Keys.Control)) ==
                            (Keys.Enter | Keys.Control);
        bool copyDownKeys = (keyData & (Keys.KeyCode | Keys.Alt)) ==
                            (Keys.Enter | Keys.Alt);
        // A matching key is swallowed and replaced by SendKeys "+~", which in SendKeys syntax is
        // Shift+Enter.
        if ((msg.Msg == WM_KEYDOWN) & copyDataKeys || (msg.Msg == WM_SYSKEYDOWN) & copyDownKeys) {
            SendKeys.Send("+~");
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Subscribed to Validating in InitializeComponent and raised from within base.OnValidating;
    /// beyond cancelling, it marks the count item with a formatted error and beeps, and a valid
    /// state clears that error.
    /// </summary>
    private void BaseOneDimChartEditor_Validating(object sender, CancelEventArgs e) {
        if ((OneDimChart == null) || (OneDimChart.ChartParts.Count == 0))
       {
            settingsGridItemAnzahlSegmente.SetError(string.Format(localizedTextErrFmtAnzahlIst0.Value,
                SegmentDescription));
            Win32.MessageBeep(Win32.MessageBeepStyle.IconError);
            e.Cancel = true;
        } else {
            settingsGridItemAnzahlSegmente.SetError(null);
        }
    }

    /// <summary>
    /// These accessors read cells with as, so a cell holding another type or no value reads as
    /// null; the column indices come from the column objects, not from fixed numbers.
    /// </summary>
    private string GridGetBezeichnung(int row)
        => dataGridView1.Rows[row].Cells[ColBezeichnung.Index].Value as string;

    private void GridSetBezeichnung(int row, string bezeichnung)
        => dataGridView1.Rows[row].Cells[ColBezeichnung.Index].Value = bezeichnung;

    private Brush GridGetFarbe(int row) => dataGridView1.Rows[row].Cells[ColFarbe.Index].Value as Brush;

    private void GridSetFarbe(int row, Brush b) => dataGridView1.Rows[row].Cells[ColFarbe.Index].Value = b;

    private Column GridGetDaten(int row) => dataGridView1.Rows[row].Cells[ColDaten.Index].Value as Column;

    private void GridSetDaten(int row, Column dc) => dataGridView1.Rows[row].Cells[ColDaten.Index].Value = dc;

    public bool SingleChartMode {
        get => m_bSingleChartMode;
        // The OneDimChart setter also copies this value into each new surrogate, so it may be set
        // before or after the chart.
        set {
            m_bSingleChartMode = value;

            if (m_sizingProps != null) {
                m_sizingProps.SingleChartMode = SingleChartMode;
            }
        }
    }

    public EditorOptions Options {
        get => m_editOption;
        set {
            // Options may only change while no chart is set; the hidden panels and sizes set here
            // are not recomputed when a chart arrives.
            switch (OneDimChart) {
                case not null:
                    throw new NotSupportedException("Ändern der Optionen nach dem Setzen eines Charts ist nicht erlaubt");

                default:
                    m_editOption = value;
                    // NoDataTable hides the right panel with the sizing grid; NoSettings hides the
                    // top panel and the segment panel; both flags may apply together, and each
                    // hidden part recalculates sizes and notifies the host.
                    switch (Options & EditorOptions.NoDataTable) {
                        case EditorOptions.NoDataTable:
                            panelRechteSeite.Visible = false;
                            AdaptPanelSizes();

                            this.NotifyPreferredSizeChanged();
                            break;
                    }

                    switch (Options & EditorOptions.NoSettings) {
                        case EditorOptions.NoSettings:
                            panelOben.Visible = false;
                            panelSegmentdefinition.Visible = false;
                            AdaptPanelSizes();

                            this.NotifyPreferredSizeChanged();
                            break;
                    }

                    break;
            }
        }
    }

    public BaseOneDimChart OneDimChart {
        get => m_pie;
        set {
            if (m_pie != null) {
                // The old chart is unhooked first so it no longer triggers sum recalculation for
                // this editor.
                m_pie.SizeRelevantValueCalcChanged -= m_chartSizingChanged.EventHandlerUntyped;
            }

            m_pie = value;
            // A null chart leaves grid and surrogate unchanged.
            if (m_pie == null) {
                return;
            }

            m_bSettingNewPie = true;
            m_bIgnoreRowValidated = true;
            dataGridView1.Rows.Clear();

            // Rows get only brush and label; the data column cells stay empty until
            // DataColumnNames is set.
            for (int i = 0; i < m_pie.PartCount; i++) {
                int index = dataGridView1.Rows.Add();
                dataGridView1.Rows[index].Height = 18;

                ChartPart s = m_pie.ChartParts[i];
                GridSetFarbe(index, s.Brush);
                GridSetBezeichnung(index, s.Label);
            }

            m_bIgnoreNumericUpDown1ValueChanged = true;
            // The maximum is raised to at least the row count, so a chart with more parts than the
            // designer maximum of 100 can still be shown.
            settingsGridItemAnzahlSegmente.MaximumValue = Math.Max(settingsGridItemAnzahlSegmente.MaximumValue,
                dataGridView1.Rows.Count);
            settingsGridItemAnzahlSegmente.PropertyValue = dataGridView1.Rows.Count;
            m_bIgnoreNumericUpDown1ValueChanged = false;

            m_bSettingNewPie = false;
            m_bIgnoreRowValidated = false;

            m_bCellValueChanged = false;

            // Runs with the bulk flags already reset, so the chart receives the parts as read back
            // from the grid.
            SegmentDefChanged();

            m_sizingProps = new SizingPropertiesSurrogate(m_pie);
            m_sizingProps.SizeColumnNameProperty = this;
            m_sizingProps.RecalcSums(m_dt, DataColumnNames);

            m_sizingProps.AllowUserChangeSizingModel = m_pie.AllowUserChangeSizingModel();
            m_sizingProps.AllowUserSizeValueCalculation = m_pie.AllowUserSizeValueCalculation();
            m_sizingProps.AllowedSizingModels.Add(ChartSizingModel.AreaPresentationOptionsInherited);
            m_sizingProps.AllowedSizingModels.Add(ChartSizingModel.Fixed);
            m_sizingProps.AllowedSizingModels.Add(ChartSizingModel.AvgWidthOfAllAvailableCharts);
            m_sizingProps.SingleChartMode = SingleChartMode;

            // The extended property defaults to 0 and only a non-zero value is copied, so 0 counts
            // as not set; m_sizingProps_PropertyChanged writes edits back under the same key.
            if (m_pie.ExtendedProperties["UserDefinedReferenceValue", 0d] != 0d) {
                m_sizingProps.UserDefinedValue = m_pie.ExtendedProperties["UserDefinedReferenceValue", 0d];
            }

            m_sizingProps.PropertyChanged += m_sizingProps_PropertyChanged;

            propertyGridSizing.SelectedObject = m_sizingProps;
            propertyGridSizing.ExpandAllGridItems();

            SegmentDescription = m_pie.GetSegmentName(BaseOneDimChart.SegmentNameArgs.PluralName);
            toolStripButtonAddSegment.ToolTipText = string.Format(localizedTextFmt_0_einfuegen,
                m_pie.GetSegmentName(BaseOneDimChart.SegmentNameArgs.SingularName));
            toolStripButtonAddAllSegments.ToolTipText = string.Format(localizedTextFmtAlle_0_einfuegen,
                m_pie.GetSegmentName(BaseOneDimChart.SegmentNameArgs.PluralName));
            toolStripButtonDeleteSegment.ToolTipText = string.Format(localizedTextFmt_0_loeschen,
                m_pie.GetSegmentName(BaseOneDimChart.SegmentNameArgs.SingularName));

            m_pie.SizeRelevantValueCalcChanged += m_chartSizingChanged.EventHandlerUntyped;

            nBrush = m_pie.PartCount + 1;

            if (_VorschauPanel != null) {
                _VorschauPanel.Chart = m_pie;
            }

            // Once parts exist the user can no longer set the count to 0; code here never lowers
            // this minimum again.
            if (m_pie.ChartParts.Count > 0) {
                settingsGridItemAnzahlSegmente.MinimumValue = 1;
            }

            AdaptPanelSizes();
            this.NotifyPreferredSizeChanged();
        }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string SegmentDescription { get; set; }

    #region IMultiChartEditor Members

    /// <summary>
    /// DataColumnNames is null whenever Table is null, so this check also covers a missing table.
    /// </summary>
    private void OnChartSizingChanged(object sender, EventArgs e) {
        if ((m_dt == null) || (DataColumnNames == null)) {
            return;
        }

        // Jetzt den QSum und den IntModAvgVal neu errechnen.
        // Hierfür wird der übergebene DataSource-Container benötigt.
        m_sizingProps.RecalcSums(m_dt, DataColumnNames);
    }

    private void m_sizingProps_PropertyChanged(object sender, PropertyChangedEventArgs e) {
        // Refreshed on every surrogate change, but the value is written to the chart only when the
        // user edited it and a chart is set.
        propertyGridSizing.Refresh();

        // Änderungen des UserDefinedValue setzen.
        if (m_sizingProps.IsUserDefinedValueEdited && m_pie != null) {
            m_pie.ExtendedProperties["UserDefinedReferenceValue", 0d] = m_sizingProps.UserDefinedValue;
        }
    }

    /// <summary>
    /// Hook for derived editors, called by the Table setter after m_dt is assigned and before sums
    /// are recomputed.
    /// </summary>
    protected virtual void OnNewTable() {
    }

    /// <summary>
    /// A missing table yields an empty sequence; otherwise the source is cast to IColumnCollection,
    /// which it must implement, and filtered with DataTypeHelper.CanUseForCharts.
    /// </summary>
    public IEnumerable<Column> AvailableColumns => Table != null
        ? ((IColumnCollection)m_dt).Columns.Where(_c => DataTypeHelper.CanUseForCharts(_c))
        : [];

    public IEnumerable<Column> AvailableVisibleColumns {
        get {
            foreach (var c in AvailableColumns) {
                if (c.Visible) {
                    yield return c;
                }
            }
        }
    }

    /// <summary>
    /// Supplies the drop-down list of the data column in GetOrdered order; with no table the data
    /// source is left unset.
    /// </summary>
    private void ColDaten_DataSourceRequested(object sender,
        UITypeDescriptorColumn.DataSourceRequestedEventArgs e) {
        if (Table != null) {
            e.DataSource = AvailableColumns.GetOrdered().ToArray();
        }
    }

    private void ColDaten_UITypeDescriptorRequested(object sender,
        UITypeDescriptorColumn.UITypeDescriptorRequestedEventArgs e) {
        e.Descriptor = DataColumnUITypeDescriptor.Instance;
    }

    public IDataSource Table {
        get => m_dt;
        set {
            // Assigning the same reference returns early, so OnNewTable and the recalculation run
            // only for a different source.
            if (m_dt == value) {
                return;
            }

            m_dt = value;

            OnNewTable();

            if (m_sizingProps != null) {
                // MaintainAvgVal is off during the recalculation and turned back on afterwards,
                // the same pattern as in the DataColumnNames setter.
                m_sizingProps.MaintainAvgVal = false;
                m_sizingProps.RecalcSums(m_dt, DataColumnNames);
                m_sizingProps.MaintainAvgVal = true;
            }


            // With no size column chosen, the first visible usable column becomes the default; the
            // raw setter avoids a rebuild here.
            if ((SizeValueDataColumn == null) && (m_dt != null)) {
                SetSizeValueDataColumnRaw(AvailableVisibleColumns.Select(_c => _c.Name).FirstOrDefault());
            }

            if (m_sizingProps != null) {
                // Reassigning the selected object makes the grid show values recomputed for the
                // new table.
                propertyGridSizing.SelectedObject = m_sizingProps;
            }
        }
    }

    /// <summary>
    /// Passes straight through to the chart, so a chart must be set before use.
    /// </summary>
    public float PointToCoordScale {
        get => m_pie.PointToCoordScale;
        set => m_pie.PointToCoordScale = value;
    }

    public event EventHandler DataColumnNamesChanged;

    #endregion

    /// <summary>
    /// Sums the strings' hash codes, counting null names as 0, so a null array, an empty array and
    /// ["a", null] minus "a" all compare by sum alone; order does not matter, and ["a","b"] and
    /// ["b","a"] hash alike, with overflow wrapping in the default unchecked context.
    /// </summary>
    private static int GetDataHash(string[] dataColumnNames) {
        var n = 0;
        if (dataColumnNames == null) {
            return n;
        }

        for (int i = 0; i < dataColumnNames.Length; i++) {
            n += dataColumnNames[i]?.GetHashCode() ?? 0;
        }

        return n;
    }

    /// <summary>
    /// Recording the hash of names set from outside means the following SegmentDefChanged sees no
    /// new data and skips AutoUpdateChartSettings.
    /// </summary>
    protected void OnBeforeSetDataColumnNames(string[] newDataColumnNames) {
        m_nLastDataHash = GetDataHash(newDataColumnNames);
    }

    public string[] DataColumnNames {
        get {
            // A missing table yields null rather than an empty array, which OnChartSizingChanged
            // relies on.
            if (Table == null) {
                return null;
            }

            var list = new List<string>();
            m_bIgnoreDataError = true;
            // Rows without a column are skipped, so entries need not line up with rows: rows [A,
            // empty, B] give ["A","B"], then the size column in FromDataSource mode.
            for (int i = 0; i < dataGridView1.Rows.Count; i++) {
                if (!dataGridView1.Rows[i].IsNewRow) {
                    Column dc = GridGetDaten(i);
                    if (dc != null) {
                        list.Add(dc.Name);
                    }
                }
            }

            // wenn die Größenwerte aus der Datenquelle kommen, wird zusätzlich die Spalte
            // angehängt, die als Größenwert für das Diagramm interpretiert wird.
            if (m_pie.ChartSizeDataInputMode == ChartSizeDataInputModes.FromDataSource) {
                // The size column is appended even when it is null.
                list.Add(SizeValueDataColumn);
            }

            m_bIgnoreDataError = false;
            return list.ToArray();
        }
        set {
            // A null array is ignored and leaves grid and size column unchanged.
            if (value == null) {
                return;
            }

            OnBeforeSetDataColumnNames(value);
            m_bIgnoreRowValidated = true;

            int l = value.Length;

            // wenn die Größenwerte aus der Datenquelle kommen, ist der letzte Wert die Spalte,
            // die als Größenwert für das Diagramm interpretiert wird.
            if (m_pie.ChartSizeDataInputMode == ChartSizeDataInputModes.FromDataSource) {
                // Example in FromDataSource mode: ["X","Y","S"] gives l = 2, so "X" and "Y" go to
                // the first two rows and value[2] = "S" becomes the size column.
                l--;
            }

            // Only the first min(rows, l) rows are written; a name missing from the table leaves
            // that row's cell unchanged, and no rows are added for extra names.
            for (int i = 0; i < Math.Min(dataGridView1.Rows.Count, l); i++) {
                if (((IColumnCollection)Table).Columns.Contains(value[i])) {
                    GridSetDaten(i, ((IColumnCollection)Table).Columns[value[i]]);
                }
            }

            // With l = 0, as for a one-element array in FromDataSource mode, the size column keeps
            // its value.
            if ((m_pie.ChartSizeDataInputMode == ChartSizeDataInputModes.FromDataSource) && l > 0) {
                // Das Property wird hier nicht direkt gesetzt, weil ansonsten DataColumnNames erneut gesetzt wird.
                SetSizeValueDataColumnRaw(value[l]);
            }

            m_bIgnoreRowValidated = false;
            if (m_sizingProps != null) {
                m_sizingProps.MaintainAvgVal = false;
            }

            // Runs with MaintainAvgVal off; the sums are then recomputed from the new names before
            // it is switched back on.
            SegmentDefChanged();

            if (m_sizingProps != null) {
                m_sizingProps.RecalcSums(m_dt, DataColumnNames);
                m_sizingProps.MaintainAvgVal = true;
            }
        }
    }

    /// <summary>
    /// Fügt einen Datencolumn hinzu, falls noch kein Datacolumn hinzugefügt ist, um der GUI
    /// anzuzeigen, daß ein Datencolumn benötigt wird.
    /// </summary>
    public void EnsureValidSettings() {
        // Does nothing without a chart or when it already has parts.
        if (m_pie == null || m_pie.ChartParts.Count > 0) {
            return;
        }

        AddOneSegment();

        // The minimum is raised only if the chart has parts after the insert; InsertRow adds
        // nothing when the table offers no usable column.
        if (m_pie.ChartParts.Count > 0) {
            settingsGridItemAnzahlSegmente.MinimumValue = 1;
        }
    }

    public string SizeValueDataColumn {
        get => m_sizeValueDataColumn;
        set {
            // Setting the current value does nothing; a new value is stored and the parts rebuilt.
            if (value == m_sizeValueDataColumn) {
                return;
            }

            SetSizeValueDataColumnRaw(value);
            SegmentDefChanged();
        }
    }

    /// <summary>
    /// Stores the name without a rebuild, for callers that are inside a rebuild or about to run
    /// one.
    /// </summary>
    private void SetSizeValueDataColumnRaw(string s) {
        m_sizeValueDataColumn = s;
    }

    private void BaseOneDimChartEditor_Load(object sender, EventArgs e) {
        PropertyGridHelper.RemoveSelectedGridItem(propertyGridSizing);
        m_bCellValueChanged = false;
    }

    /// <summary>
    /// Post-increment: the current counter value is used, then the counter advances.
    /// </summary>
    protected Brush GetNextBrush() => GetNextBrush(nBrush++);

    /// <summary>
    /// The hue step is 70 degrees for n up to 5 and 78 beyond; n = 1 gives 70, n = 5 gives 350 and
    /// n = 6 gives 468 % 360 = 108, with both other components at 0.5.
    /// </summary>
    public static Brush GetNextBrush(int n) {
        int e = n <= 5 ? 70 : 78;
        float i = n * e % 360;
        Color color = Color.FromHLS(i, 0.5f, 0.5f);
        return new SolidBrush(color);
    }

    private void dataGridView1_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e) {
    }

    private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e) {
        // Formatting and display errors are cancelled without a trace; only other contexts reach
        // the tracing below.
        if ((e.Context & DataGridViewDataErrorContexts.Formatting) == DataGridViewDataErrorContexts.Formatting) {
            e.Cancel = true;
            return;
        }

        if ((e.Context & DataGridViewDataErrorContexts.Display) == DataGridViewDataErrorContexts.Display) {
            e.Cancel = true;
            return;
        }

        // During the DataColumnNames read errors are cancelled; otherwise the grid rethrows them,
        // and both cases are traced.
        if (m_bIgnoreDataError) {
            e.Cancel = true;
        } else {
            e.ThrowException = true;
        }

        TraceHelper.TraceAndReportError(e.Exception, true, true);
    }

    private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e) {
        // Committing on the dirty state makes CellValueChanged fire as soon as a value is picked,
        // not only when the cell is left.
        dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
        m_bCellValueChanged = true;

        // Indices 0 and 1 are ColFarbe and ColDaten by the AddRange order in InitializeComponent;
        // label edits wait for the grid's own RowValidated.
        if (e.ColumnIndex <= 1) {
            dataGridView1_RowValidated(sender, e);
        }
    }

    private void dataGridView1_RowValidated(object sender, DataGridViewCellEventArgs e) {
        if (m_bIgnoreRowValidated) {
            return;
        }

        if (!m_bCellValueChanged) {
            return;
        }

        // A new data column clears the label so that SegmentDefChanged refills it from that
        // column's Caption.
        if ((e.ColumnIndex == ColDaten.Index) && (e.RowIndex >= 0)) {
            GridSetBezeichnung(e.RowIndex, null);
        }

        SegmentDefChanged();
        m_bCellValueChanged = false;
    }

    private void comboBox1_SelectedIndexChanged(object sender, EventArgs e) {
    }

    protected virtual void SegmentDefChanged() {
        // Skipped while no chart is set or while rows are changed in bulk; the bulk code calls it
        // once afterwards.
        if ((m_pie == null) || m_bSettingNewPie) {
            return;
        }

        var parts = new ChartPartCollection();
        for (int i = 0; i < dataGridView1.Rows.Count; i++) {
            if (!dataGridView1.Rows[i].IsNewRow) {
                Brush farbe = GridGetFarbe(i);

                // A row without a brush becomes a transparent part instead of a null brush.
                farbe ??= PredefinedBrushes.Transparent;

                // Label:
                Column dc = GridGetDaten(i);

                string label = GridGetBezeichnung(i);
                // An empty label is replaced by the column's Caption and written back into the
                // grid, so the row shows the label the chart receives.
                if (string.IsNullOrEmpty(label)) {
                    label = dc?.Caption;
                    GridSetBezeichnung(i, label);
                }

                var s = new ChartPart(farbe, label);
                parts.Add(s);
            }
        }

        // Parts are assigned only when the sequence differs, but the event, the control states and
        // the sums below are updated on every call.
        bool segmentsChanged = m_pie.ChartParts == null ||
                               !parts.SequenceEqual(m_pie.ChartParts);

        int nOldParts = m_pie.ChartParts.Count;
        if (segmentsChanged) {
            m_pie.ChartParts = parts;
        }

        if (DataColumnNamesChanged != null) {
            DataColumnNamesChanged(this, EventArgs.Empty);
        }

        CheckEnableControls();

        if (m_sizingProps?.Chart != null) {
            m_sizingProps.RecalcSums(m_dt, DataColumnNames);

            // A new hash means other columns were loaded; the chart may adapt the surrogate, and
            // the sums are recomputed after that call so the grid shows values matching the
            // changed settings.
            int n = GetDataHash(DataColumnNames);
            if (m_nLastDataHash != n) {
                m_nLastDataHash = n;

                // es wurden geänderte Daten geladen. Prüfen, ob der Chart andere
                // Einstellungen benötigt, um die Daten anzuzeigen
                if (OneDimChart is IAutoUpdateChartSettings au) {
                    au.AutoUpdateChartSettings(m_sizingProps);
                }

                m_sizingProps.RecalcSums(m_dt, DataColumnNames);
            }

            propertyGridSizing.Refresh();
        }

        // nOldParts was read before the assignment, so the host is told about a new preferred size
        // only when the part count changed.
        if (nOldParts != m_pie.ChartParts.Count) {
            this.NotifyPreferredSizeChanged();
        }
    }

    private void dataGridView1_UserAddedRow(object sender, DataGridViewRowEventArgs e) {
        // New rows get the same height of 18 that code-inserted rows get.
        dataGridView1.Rows[dataGridView1.RowCount - 1].Height = 18;
    }

    private bool InsertRow() {
        // Visible columns are preferred; hidden usable ones are the fallback, and with neither the
        // method returns false without inserting.
        var arDispcols = AvailableVisibleColumns.GetOrdered().Cast<Column>().ToList();
        if (arDispcols.Count == 0) {
            arDispcols = AvailableColumns.GetOrdered().Cast<Column>().ToList();
        }

        if (arDispcols.Count == 0) {
            return false;
        }

        int col = dataGridView1.Rows.Count % arDispcols.Count;

        // The new row goes after the first selected row, or at the end when none is selected.
        int row = dataGridView1.SelectedRows.Count == 0
            ? dataGridView1.Rows.Count
            : dataGridView1.SelectedRows[0].Index + 1;

        // The arithmetic reduces to col = oldPosition + 1 modulo the column count, so the new row
        // takes the column after the previous row's: with [A,B,C] and A above, col becomes 1 (B);
        // a previous column not in the list (-1) gives 0; a first row keeps Rows.Count modulo the
        // count.
        if (row > 0) {
            Column de = GridGetDaten(row - 1);
            int oldPosition = arDispcols.IndexOf(de);
            int wishedPosition = ((col + arDispcols.Count) - 1) % arDispcols.Count;
            if (oldPosition != wishedPosition) {
                col = (col + oldPosition - wishedPosition + arDispcols.Count) % arDispcols.Count;
            }
        }

        Column dynCol = arDispcols[col];

        var rowNew = new DataGridViewRow();
        dataGridView1.Rows.Insert(row, rowNew);

        dataGridView1.Rows[row].Height = 18;

        GridSetFarbe(row, GetNextBrush());
        GridSetDaten(row, dynCol);
        GridSetBezeichnung(row, dynCol?.Caption);

        this.NotifyPreferredSizeChanged();
        return true;
    }

    private void CheckEnableControls() {
        // The color menu items are enabled only while the chart has at least one part.
        bool b = m_pie.ChartParts.Count > 0;

        toolStripMenuItemFarbenLaden.Enabled = b;
        toolStripMenuItemFarbenSpeichern.Enabled = b;
        farbverlaufToolStripMenuItemFarbverlauf.Enabled = b;
        toolStripDropDownButtonFarben.Enabled = b;
    }

    private void dataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e) {
        // During bulk changes the caller syncs the count and rebuilds itself.
        if (m_bSettingNewPie) {
            return;
        }

        // The count item follows the remaining rows, with its handlers muted so the write does not
        // add or remove rows.
        m_bIgnoreNumericUpDown1ValueChanged = true;
        settingsGridItemAnzahlSegmente.PropertyValue = dataGridView1.Rows.Count;
        m_bIgnoreNumericUpDown1ValueChanged = false;
        SegmentDefChanged();
    }

    private void dataGridView1_SelectionChanged(object sender, EventArgs e) {
        toolStripButtonDeleteSegment.Enabled = dataGridView1.SelectedRows.Count > 0;
    }

    protected override void OnValidating(CancelEventArgs e) {
        base.OnValidating(e);

        // Cancels silently here; the message and beep come from BaseOneDimChartEditor_Validating,
        // which base.OnValidating has already run.
        if ((OneDimChart == null) || (OneDimChart.ChartParts.Count == 0)) {
            e.Cancel = true;
        }
    }

    bool IPropertyPageValidator.Validate() {
        if ((OneDimChart == null) || (OneDimChart.ChartParts.Count == 0)) {
            return false;
        }

        return true;
    }

    private void toolStripMenuItemFarbenLaden_Click(object sender, EventArgs e) {
        // The classification gets one equal-width class per grid row before the palette file is
        // applied to it.
        if (m_pie.ChartParts.Count == 0) {
            return;
        }

        var klassifizierung = new Klassifizierung();
        var dlg = new PalFileBrowserDialog {
            Filter = localizedTextPALFilefilter,
            Folder = GarlaRio.CommonPaths.PalettePath
        };

        DialogResult dr = dlg.ShowDialog(this);
        if ((dr != DialogResult.OK) || string.IsNullOrEmpty(dlg.SelectedFile)) {
            return;
        }

        klassifizierung.GenAequidistant(dataGridView1.RowCount, 0, 1);

        if (!klassifizierung.LoadPalFile(dlg.SelectedFile)) {
            return;
        }

        // Colors are written into the grid by class index; the loop bound comes from the
        // classification after loading.
        for (int i = 0; i < klassifizierung.GetAnzahlKlassen(); i++) {
            GridSetFarbe(i, klassifizierung[i].farbe);
        }
    }

    private void toolStripMenuItemFarbenSpeichern_Click(object sender, EventArgs e) {
        if (m_pie.ChartParts.Count == 0) {
            return;
        }

        var klassifizierung = new Klassifizierung();

        // One class per grid row, each carrying that row's brush, so the saved palette follows row
        // order.
        klassifizierung.GenAequidistant(dataGridView1.RowCount, 0, 1);
        for (int i = 0; i < klassifizierung.GetAnzahlKlassen(); i++) {
            Brush s = GridGetFarbe(i);
            klassifizierung[i].farbe = s;
        }

        var sd = new SaveFileDialog();
        sd.Filter = localizedTextPALFilefilter;

        // Cancelling the dialog returns before anything is written.
        if (sd.ShowDialog(this) == DialogResult.Cancel) {
            return;
        }

        klassifizierung.SavePalFile(sd.FileName);
    }

    private void farbverlaufToolStripMenuItemFarbverlauf_Click(object sender, EventArgs e) {
        if (m_pie.ChartParts.Count == 0) {
            return;
        }

        using var dlg = new DlgFarbverlauf();

        // The dialog starts from the current parts, with one representative color per part brush
        // and the part count as number of colors.
        var prevVerlauf = new Verlauf<Color>(m_pie.ChartParts.Select(_cp =>
            CommonBrush.GetRepresentativeColor(_cp.Brush)));
        dlg.Farbverlauf = prevVerlauf;
        dlg.AnzahlFarben = m_pie.ChartParts.Count;

        if (dlg.ShowDialog(this) == DialogResult.Cancel) {
            return;
        }

        var kl = new Klassifizierung();
        // The chosen gradient is spread over equal classes, one per part, and written into the
        // first ChartParts.Count grid rows.
        kl.GenAequidistant(m_pie.ChartParts.Count, 0.0, 1.0);
        kl.ApplyColors(dlg.Farbverlauf);

        for (int i = 0; i < m_pie.ChartParts.Count; i++) {
            GridSetFarbe(i, kl[i].farbe);
        }
    }

    private void toolStripButtonAddSegment_Click(object sender, EventArgs e) {
        AddOneSegment();
    }

    /// <summary>
    /// Raises the count maximum if needed and syncs the count item, muted so the write does not
    /// trigger further inserts.
    /// </summary>
    private void AddOneSegment() {
        InsertRow();
        m_bIgnoreNumericUpDown1ValueChanged = true;
        settingsGridItemAnzahlSegmente.MaximumValue = Math.Max(settingsGridItemAnzahlSegmente.MaximumValue,
            dataGridView1.Rows.Count);
        settingsGridItemAnzahlSegmente.PropertyValue = dataGridView1.Rows.Count;
        m_bIgnoreNumericUpDown1ValueChanged = false;
    }

    private void toolStripButtonDeleteSegment_Click(object sender, EventArgs e) {
        if (dataGridView1.SelectedRows.Count == 0) {
            return;
        }
        // With the bulk flag set, RowsRemoved does not rebuild once per removed row; count sync
        // and rebuild follow once.
        m_bSettingNewPie = true;
        dataGridView1.RemoveSelectedRows();

        m_bSettingNewPie = false;

        m_bIgnoreNumericUpDown1ValueChanged = true;
        settingsGridItemAnzahlSegmente.PropertyValue = dataGridView1.Rows.Count;
        m_bIgnoreNumericUpDown1ValueChanged = false;

        SegmentDefChanged();
        m_bCellValueChanged = false;
    }

    private void toolStripButtonAddAllSegments_Click(object sender, EventArgs e) {
        // New rows are appended after the existing ones; every usable column is added, hidden ones
        // included, even if a row already uses it.
        int i = dataGridView1.Rows.Count;
        dataGridView1.SuspendLayout();
        ((ISupportInitialize)dataGridView1).BeginInit();
        m_pie.BeginInit();
        m_bSettingNewPie = true;

        try {
            // alle Column-Captions einfügen:
            foreach (Column dc in AvailableColumns.GetOrdered()) {
                if (dc != null) {
                    var rowNew = new DataGridViewRow();
                    dataGridView1.Rows.Insert(i, rowNew);
                    rowNew = dataGridView1.Rows[i];
                    rowNew.Height = 18;

                    GridSetFarbe(i, GetNextBrush());
                    GridSetDaten(i, dc);
                    GridSetBezeichnung(i, dc.Caption);

                    i++;
                }
            }
        } finally {
            m_bSettingNewPie = false;
            ((ISupportInitialize)dataGridView1).EndInit();
            dataGridView1.ResumeLayout();
            m_pie.EndInit();
        }

        SegmentDefChanged();

        m_bCellValueChanged = false;

        m_bIgnoreNumericUpDown1ValueChanged = true;
        settingsGridItemAnzahlSegmente.MaximumValue = Math.Max(settingsGridItemAnzahlSegmente.MaximumValue,
            dataGridView1.Rows.Count);
        settingsGridItemAnzahlSegmente.PropertyValue = dataGridView1.Rows.Count;
        m_bIgnoreNumericUpDown1ValueChanged = false;
    }

    /// <summary>
    /// Blocks any user change of the count, up or down, when no visible usable column exists.
    /// </summary>
    private void settingsGridItemAnzahlSegmente_PropertyValueChanging(object sender, CancelEventArgs e) {
        if (m_bIgnoreNumericUpDown1ValueChanged) {
            return;
        }

        if (AvailableVisibleColumns.FirstOrDefault() == null) {
            e.Cancel = true;
        }
    }

    private void settingsGridItemAnzahlSegmente_PropertyValueChanged(object sender, EventArgs e) {
        if (m_bIgnoreNumericUpDown1ValueChanged) {
            return;
        }

        dataGridView1.SuspendLayout();
        ((ISupportInitialize)dataGridView1).BeginInit();
        m_pie.BeginInit();
        m_bSettingNewPie = true;

        try {
            int newValue = settingsGridItemAnzahlSegmente.IntegerPropertyValue;

            // Rows are trimmed from the end, or added through InsertRow until the count matches; a
            // failed insert stops the loop.
            while (dataGridView1.Rows.Count > newValue) {
                dataGridView1.Rows.RemoveAt(dataGridView1.Rows.Count - 1);
            }

            while (dataGridView1.Rows.Count < newValue) {
                if (!InsertRow()) {
                    break;
                }
            }
        } finally {
            ((ISupportInitialize)dataGridView1).EndInit();
            dataGridView1.ResumeLayout();
            m_bSettingNewPie = false;
            SegmentDefChanged();
            m_pie.EndInit();
        }

        // If inserts stopped early, the count item is set back to the number of rows actually
        // present.
        if (dataGridView1.Rows.Count != settingsGridItemAnzahlSegmente.IntegerPropertyValue) {
            settingsGridItemAnzahlSegmente.IntegerPropertyValue = dataGridView1.Rows.Count;
        }
    }

    private void InitVorschau() {
        // The preview is a 200 by 200 panel hosted in the preview drop-down; its chart follows the
        // OneDimChart setter.
        _VorschauPanel = new BaseOneDimChartPanel {
            Chart = m_pie,
            Size = new Size(200, 200),
            MinimumSize = new Size(200, 200)
        };

        var tsitem = new ToolStripControlHost(_VorschauPanel);
        toolStripDropDownButtonVorschau.DropDownItems.Clear();
        toolStripDropDownButtonVorschau.DropDownItems.Add(tsitem);
    }

    private void dragDropRowsSupport1_DataGridViewRowMove(object sender, DataGridViewRowMovedEventArgs e) {
        // After a drag move the parts are rebuilt so their order follows the new row order.
        SegmentDefChanged();
    }

    private void dragDropRowsSupport1_DataGridViewRowMoving(object sender, DataGridViewRowMovingEventArgs e) {
    }

    private void dragDropRowsSupport1_RowInfoRequested(object sender, DataGridViewRowInfoRequestedArgs e) {
        try {
            // Column 0, the brush column, provides the row image; a row with a null label throws
            // inside the try and leaves the caption unset.
            e.RowContentBitmapColumn = 0;
            e.InfoCaption = m_pie.GetSegmentName(BaseOneDimChart.SegmentNameArgs.SingularName) + " " + dataGridView1.Rows[e.RowIndex].Cells[ColBezeichnung.Index].Value.ToString();
        } catch {
        }
    }

    #region Designer

    /// <summary>
    /// Column order brush, data, label is what dataGridView1_CellValueChanged relies on;
    /// AllowUserToAddRows is off, so rows come only from code, and the count item starts with the
    /// range 0 to 100.
    /// </summary>
    private void InitializeComponent() {
        components = new System.ComponentModel.Container();
        var dataGridViewCellStyle1 = new DataGridViewCellStyle();
        var resources = new ComponentResourceManager(typeof(BaseOneDimChartEditor));
        colorDialog1 = new ColorDialog();
        errorProvider1 = new ErrorProvider(components);
        propertyGridSizing = new CommitablePropertyGrid(components);
        dataGridView1 = new DataGridView();
        ColFarbe = new BrushColumn();
        ColDaten = new UITypeDescriptorColumn();
        ColBezeichnung = new NonBreakTextColumn();
        toolTip1 = new ToolTip(components);
        localizedTextFmt_0_einfuegen = new LocalizedText(components);
        localizedTextErrKeineNumSpalten = new LocalizedText(components);
        localizedTextPALFilefilter = new LocalizedText(components);
        localizedTextFmtAlle_0_einfuegen = new LocalizedText(components);
        localizedTextFmt_0_loeschen = new LocalizedText(components);
        localizedTextErrFmtAnzahlIst0 = new LocalizedText(components);
        panelSegmentdefinition = new Panel();
        toolStripSegmentdefinition = new DialogControlsToolStrip();
        toolStripDropDownButtonFarben = new XamlToolStripDropDownButton();
        toolStripMenuItemFarbenLaden = new XamlToolStripMenuItem();
        toolStripMenuItemFarbenSpeichern = new XamlToolStripMenuItem();
        farbverlaufToolStripMenuItemFarbverlauf = new XamlToolStripMenuItem();
        toolStripDropDownButtonVorschau = new XamlToolStripDropDownButton();
        toolStripButtonAddSegment = new XamlToolStripButton();
        toolStripButtonAddAllSegments = new XamlToolStripButton();
        toolStripButtonDeleteSegment = new XamlToolStripButton();
        panelOben = new Panel();
        settingsGridSegmente = new SettingsGrid();
        settingsGridCategoryItemSegmente = new SettingsGridCategoryItem();
        settingsGridItemAnzahlSegmente = new SettingsGridCountItem();
        panelRechteSeite = new Panel();
        dragDropRowsSupport1 = new DragDropRowsSupport();
        ((ISupportInitialize)errorProvider1).BeginInit();
        ((ISupportInitialize)propertyGridSizing).BeginInit();
        ((ISupportInitialize)dataGridView1).BeginInit();
        panelSegmentdefinition.SuspendLayout();
        toolStripSegmentdefinition.SuspendLayout();
        panelOben.SuspendLayout();
        ((ISupportInitialize)settingsGridSegmente).BeginInit();
        panelRechteSeite.SuspendLayout();
        SuspendLayout();
        //
        // colorDialog1
        //
        colorDialog1.FullOpen = true;
        //
        // errorProvider1
        //
        errorProvider1.ContainerControl = this;
        errorProvider1.XamlImageDefinition = resources.GetString("errorProvider1.XamlImageDefinition");
        //
        // propertyGridSizing
        //
        propertyGridSizing.CategoryForeColor = SystemColors.InactiveCaptionText;
        propertyGridSizing.CommandsForeColor = System.Drawing.Color.Empty;
        resources.ApplyResources(propertyGridSizing, "propertyGridSizing");
        propertyGridSizing.Name = "propertyGridSizing";
        propertyGridSizing.SelectedObject = null;
        propertyGridSizing.SelectedObjects = null;
        //
        // dataGridView1
        //
        dataGridView1.AllowUserToAddRows = false;
        dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
        dataGridView1.Columns.AddRange(new DataGridViewColumn[] { ColFarbe, ColDaten, ColBezeichnung });
        resources.ApplyResources(dataGridView1, "dataGridView1");
        dataGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
        dataGridView1.MultiSelectEditCell = null;
        dataGridView1.Name = "dataGridView1";
        dataGridView1.CellValueChanged += dataGridView1_CellValueChanged;
        dataGridView1.CurrentCellDirtyStateChanged += dataGridView1_CurrentCellDirtyStateChanged;
        dataGridView1.DataError += dataGridView1_DataError;
        dataGridView1.DefaultValuesNeeded += dataGridView1_DefaultValuesNeeded;
        dataGridView1.RowsRemoved += dataGridView1_RowsRemoved;
        dataGridView1.RowValidated += dataGridView1_RowValidated;
        dataGridView1.SelectionChanged += dataGridView1_SelectionChanged;
        dataGridView1.UserAddedRow += dataGridView1_UserAddedRow;
        dataGridView1.DeleteRowOnDeleteKey = true;
        //
        // ColFarbe
        //
        ColFarbe.FillWeight = 35f;
        resources.ApplyResources(ColFarbe, "ColFarbe");
        ColFarbe.Name = "ColFarbe";
        //
        // ColDaten
        //
        ColDaten.DefaultCellStyle = dataGridViewCellStyle1;
        resources.ApplyResources(ColDaten, "ColDaten");
        ColDaten.Name = "ColDaten";
        ColDaten.DataSourceRequested += ColDaten_DataSourceRequested;
        ColDaten.UITypeDescriptorRequested += ColDaten_UITypeDescriptorRequested;
        //
        // ColBezeichnung
        //
        resources.ApplyResources(ColBezeichnung, "ColBezeichnung");
        ColBezeichnung.Name = "ColBezeichnung";
        //
        // localized texts
        //
        resources.ApplyResources(localizedTextFmt_0_einfuegen, "localizedTextFmt_0_einfuegen");
        resources.ApplyResources(localizedTextErrKeineNumSpalten, "localizedTextErrKeineNumSpalten");
        resources.ApplyResources(localizedTextPALFilefilter, "localizedTextPALFilefilter");
        resources.ApplyResources(localizedTextFmtAlle_0_einfuegen, "localizedTextFmtAlle_0_einfuegen");
        resources.ApplyResources(localizedTextFmt_0_loeschen, "localizedTextFmt_0_loeschen");
        resources.ApplyResources(localizedTextErrFmtAnzahlIst0, "localizedTextErrFmtAnzahlIst0");
        //
        // panelSegmentdefinition
        //
        panelSegmentdefinition.Controls.Add(dataGridView1);
        panelSegmentdefinition.Controls.Add(toolStripSegmentdefinition);
        resources.ApplyResources(panelSegmentdefinition, "panelSegmentdefinition");
        panelSegmentdefinition.Name = "panelSegmentdefinition";
        //
        // toolStripSegmentdefinition
        //
        toolStripSegmentdefinition.ImageScalingSize = new Size(24, 24);
        toolStripSegmentdefinition.ImageSizingMode = ImageSizingModes.Scaled;
        toolStripSegmentdefinition.Items.AddRange(new ToolStripItem[] {
            toolStripDropDownButtonFarben,
            toolStripDropDownButtonVorschau,
            toolStripButtonAddSegment,
            toolStripButtonAddAllSegments,
            toolStripButtonDeleteSegment
        });
        resources.ApplyResources(toolStripSegmentdefinition, "toolStripSegmentdefinition");
        toolStripSegmentdefinition.Name = "toolStripSegmentdefinition";
        //
        // toolStripDropDownButtonFarben
        //
        toolStripDropDownButtonFarben.DropDownItems.AddRange(new ToolStripItem[] {
            toolStripMenuItemFarbenLaden,
            toolStripMenuItemFarbenSpeichern,
            farbverlaufToolStripMenuItemFarbverlauf
        });
        resources.ApplyResources(toolStripDropDownButtonFarben, "toolStripDropDownButtonFarben");
        toolStripDropDownButtonFarben.Margin = new Padding(0, 0, 16, 2);
        toolStripDropDownButtonFarben.Name = "toolStripDropDownButtonFarben";
        toolStripDropDownButtonFarben.Padding = new Padding(1);
        toolStripDropDownButtonFarben.XamlImageDefinition = null;
        //
        // toolStripMenuItemFarbenLaden
        //
        resources.ApplyResources(toolStripMenuItemFarbenLaden, "toolStripMenuItemFarbenLaden");
        toolStripMenuItemFarbenLaden.Name = "toolStripMenuItemFarbenLaden";
        toolStripMenuItemFarbenLaden.XamlImageDefinition = Common.Resources.OpenFile;
        toolStripMenuItemFarbenLaden.Click += toolStripMenuItemFarbenLaden_Click;
        //
        // toolStripMenuItemFarbenSpeichern
        //
        resources.ApplyResources(toolStripMenuItemFarbenSpeichern, "toolStripMenuItemFarbenSpeichern");
        toolStripMenuItemFarbenSpeichern.Name = "toolStripMenuItemFarbenSpeichern";
        toolStripMenuItemFarbenSpeichern.XamlImageDefinition = Common.Resources.speichern;
        toolStripMenuItemFarbenSpeichern.Click += toolStripMenuItemFarbenSpeichern_Click;
        //
        // farbverlaufToolStripMenuItemFarbverlauf
        //
        resources.ApplyResources(farbverlaufToolStripMenuItemFarbverlauf, "farbverlaufToolStripMenuItemFarbverlauf");
        farbverlaufToolStripMenuItemFarbverlauf.Name = "farbverlaufToolStripMenuItemFarbverlauf";
        farbverlaufToolStripMenuItemFarbverlauf.Click += farbverlaufToolStripMenuItemFarbverlauf_Click;
        //
        // toolStripDropDownButtonVorschau
        //
        toolStripDropDownButtonVorschau.DisplayStyle = ToolStripItemDisplayStyle.Text;
        resources.ApplyResources(toolStripDropDownButtonVorschau, "toolStripDropDownButtonVorschau");
        toolStripDropDownButtonVorschau.Margin = new Padding(0, 0, 16, 2);
        toolStripDropDownButtonVorschau.Name = "toolStripDropDownButtonVorschau";
        toolStripDropDownButtonVorschau.Padding = new Padding(1);
        toolStripDropDownButtonVorschau.XamlImageDefinition = null;
        //
        // toolStripButtonAddSegment
        //
        toolStripButtonAddSegment.Alignment = ToolStripItemAlignment.Right;
        toolStripButtonAddSegment.DisplayStyle = ToolStripItemDisplayStyle.Image;
        resources.ApplyResources(toolStripButtonAddSegment, "toolStripButtonAddSegment");
        toolStripButtonAddSegment.Margin = new Padding(4, 0, 0, 2);
        toolStripButtonAddSegment.Name = "toolStripButtonAddSegment";
        toolStripButtonAddSegment.Padding = new Padding(1);
        toolStripButtonAddSegment.XamlImageDefinition = Common.Resources.Hinzufuegen_16x;
        toolStripButtonAddSegment.Click += toolStripButtonAddSegment_Click;
        //
        // toolStripButtonAddAllSegments
        //
        toolStripButtonAddAllSegments.Alignment = ToolStripItemAlignment.Right;
        toolStripButtonAddAllSegments.DisplayStyle = ToolStripItemDisplayStyle.Image;
        resources.ApplyResources(toolStripButtonAddAllSegments, "toolStripButtonAddAllSegments");
        toolStripButtonAddAllSegments.Margin = new Padding(4, 0, 0, 2);
        toolStripButtonAddAllSegments.Name = "toolStripButtonAddAllSegments";
        toolStripButtonAddAllSegments.Padding = new Padding(1);
        toolStripButtonAddAllSegments.XamlImageDefinition = Common.Resources.HinzufuegenMehrere_16x;
        toolStripButtonAddAllSegments.Click += toolStripButtonAddAllSegments_Click;
        //
        // toolStripButtonDeleteSegment
        //
        toolStripButtonDeleteSegment.Alignment = ToolStripItemAlignment.Right;
        toolStripButtonDeleteSegment.DisplayStyle = ToolStripItemDisplayStyle.Image;
        resources.ApplyResources(toolStripButtonDeleteSegment, "toolStripButtonDeleteSegment");
        toolStripButtonDeleteSegment.Margin = new Padding(0, 0, 0, 2);
        toolStripButtonDeleteSegment.Name = "toolStripButtonDeleteSegment";
        toolStripButtonDeleteSegment.Padding = new Padding(1);
        toolStripButtonDeleteSegment.XamlImageDefinition = Common.Resources.Delete;
        toolStripButtonDeleteSegment.Click += toolStripButtonDeleteSegment_Click;
        //
        // panelOben
        //
        panelOben.Controls.Add(settingsGridSegmente);
        resources.ApplyResources(panelOben, "panelOben");
        panelOben.Name = "panelOben";
        //
        // settingsGridSegmente
        //
        resources.ApplyResources(settingsGridSegmente, "settingsGridSegmente");
        settingsGridSegmente.GridItems.AddRange(new SettingsGridItem[] {
            settingsGridCategoryItemSegmente,
            settingsGridItemAnzahlSegmente
        });
        settingsGridSegmente.Name = "settingsGridSegmente";
        //
        // settingsGridCategoryItemSegmente
        //
        resources.ApplyResources(settingsGridCategoryItemSegmente, "settingsGridCategoryItemSegmente");
        settingsGridCategoryItemSegmente.ReadOnly = true;
        //
        // settingsGridItemAnzahlSegmente
        //
        settingsGridItemAnzahlSegmente.MaximumValue = 100;
        settingsGridItemAnzahlSegmente.MinimumValue = 0;
        resources.ApplyResources(settingsGridItemAnzahlSegmente, "settingsGridItemAnzahlSegmente");
        settingsGridItemAnzahlSegmente.PropertyValueChanging += settingsGridItemAnzahlSegmente_PropertyValueChanging;
        settingsGridItemAnzahlSegmente.PropertyValueChanged += settingsGridItemAnzahlSegmente_PropertyValueChanged;
        //
        // panelRechteSeite
        //
        panelRechteSeite.Controls.Add(propertyGridSizing);
        resources.ApplyResources(panelRechteSeite, "panelRechteSeite");
        panelRechteSeite.Name = "panelRechteSeite";
        //
        // dragDropRowsSupport1
        //
        dragDropRowsSupport1.DataGridView = dataGridView1;
        dragDropRowsSupport1.AutoEnableAllowDrop = true;
        dragDropRowsSupport1.RowInfoRequested += dragDropRowsSupport1_RowInfoRequested;
        dragDropRowsSupport1.DataGridViewRowMoving += dragDropRowsSupport1_DataGridViewRowMoving;
        dragDropRowsSupport1.DataGridViewRowMove += dragDropRowsSupport1_DataGridViewRowMove;
        //
        // BaseOneDimChartEditor
        //
        resources.ApplyResources(this, "$this");
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(panelSegmentdefinition);
        Controls.Add(panelRechteSeite);
        Controls.Add(panelOben);
        Name = "BaseOneDimChartEditor";
        Load += BaseOneDimChartEditor_Load;
        Validating += BaseOneDimChartEditor_Validating;
        ((ISupportInitialize)errorProvider1).EndInit();
        ((ISupportInitialize)propertyGridSizing).EndInit();
        ((ISupportInitialize)dataGridView1).EndInit();
        panelSegmentdefinition.ResumeLayout(false);
        panelSegmentdefinition.PerformLayout();
        toolStripSegmentdefinition.ResumeLayout(false);
        toolStripSegmentdefinition.PerformLayout();
        panelOben.ResumeLayout(false);
        ((ISupportInitialize)settingsGridSegmente).EndInit();
        panelRechteSeite.ResumeLayout(false);
        ResumeLayout(false);
    }

    #endregion
}
