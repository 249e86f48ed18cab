/*
 * Compares a data source's key column with the elements of a geographic structure and shows the
 * result in two read-only grids. The first grid lists records with the area their key matched, and
 * the second lists areas with how many records carry their key. Property setters recalculate at
 * once only while the page is visible; otherwise loading or activating the page restarts a timer
 * whose tick feeds the FilteredMatchStatistik control and then rebuilds both grids through
 * CalcMatch. The two sets of filter buttons each behave as a radio group, guarded by a reentrancy
 * counter, and every change rebuilds the grids under a wait cursor.
 */
namespace BriveVik.Maps.Analysis.Common.UI;

using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Comparison;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.DataGridView;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Data;
using BriveVik.Data.Matching;
using BriveVik.Maps.Providers;

public class MatchViewPage : WizardPage
{
    private IContainer components;
    private SplitContainer splitContainer1;
    private Label lblHdrDatensaetze;
    private Label lblHdrGebiete;
    private DataGridView dataGridView1;
    private DataGridView dataGridView2;
    private DefaultSizeToolStrip toolStrip1;
    private DefaultSizeToolStrip toolStrip2;
    private XamlToolStripButton tbtnFilterAlleRecords;
    private XamlToolStripButton tbtnFilterMatchedRecords;
    private XamlToolStripButton tbtnFilterMismatchedRecords;
    private XamlToolStripButton tbtnFilterMismatchedAreas;
    private XamlToolStripButton tbtnFilterAlleAreas;
    /// <summary>
    /// Gets the same structure, table, column and option values in timer1_Tick; its MatchCalculator
    /// also serves as the storage behind this page's MatchCalculator property.
    /// </summary>
    private FilteredMatchStatistik matchStatistik;
    /// <summary>
    /// Used as a one-shot delay: RestartTimer starts it and timer1_Tick stops it before
    /// calculating.
    /// </summary>
    private Timer timer1;
    private XamlToolStripButton tbtnFilterMatchedAreas;
    private ToolStripLabel toolStripLabel1;
    private ToolStripLabel toolStripLabel2;
    private ToolStripSeparator toolStripSeparator1;
    private XamlToolStripButton toolStripButtonShowExpandedData;
    private Panel panel1;
    private LocalizedText localizedTextColumn1;
    private LocalizedText localizedTextColumn2;
    private LocalizedText localizedTextColumn3;
    private LocalizedText localizedTextColumn4;
    private DefaultSizeToolStrip toolStrip3;
    private DataGridViewContextMenu dataGridViewContextMenu1;

    /// <summary>
    ///     Create a new MatchViewPage
    /// </summary>
    public MatchViewPage()
    {
        this.InitializeComponent();
        this.CaptionXamlImageDefinition = Properties.Resources.ZuordnungsergebnisXaml;
        // The designer creates the mismatched-areas button checked, so the area header label takes
        // that button's text and names the active filter before any click.
        TraceHelper.Assert(this.tbtnFilterMismatchedAreas.Checked, false);
        this.lblHdrGebiete.Text = this.tbtnFilterMismatchedAreas.Text;

        this.ApplyAutoScaleModeFont(typeof(MatchViewPage));
    }

    protected override AutoScaleMode DefaultAutoScaleMode => AutoScaleMode.Inherit;

    protected static Color clrMatch = Color.FromArgb(192, 255, 192);
    protected static Color clrMismatch = Color.FromArgb(255, 192, 192);

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);

        // The grids get the same scale factor as the page.
        this.dataGridView1.ScaleControl(factor, false);
        this.dataGridView2.ScaleControl(factor, false);
    }

    /// <summary>
    ///     Get or set the structure used in the analysis
    /// </summary>
    public IGeographicStructure Struktur
    {
        get => m_struktur;
        set
        {
            // Assigning the same reference returns early, so no recalculation happens.
            if (m_struktur == value)
            {
                return;
            }

            m_struktur = value;

            // While hidden, the new value only takes effect when OnPageActivating restarts the
            // timer.
            if (this.Visible)
            {
                this.CalcMatch();
            }
        }
    }

    private IGeographicStructure m_struktur;

    /// <summary>
    ///     get or set whether only visible areas are used for calculation
    /// </summary>
    public bool VisibleAreasOnly
    {
        get => m_bVisibleAreasOnly;
        set
        {
            // Unlike Struktur, this setter has no equality check, so assigning the current value
            // still recalculates when visible.
            m_bVisibleAreasOnly = value;

            if (this.Visible)
            {
                this.CalcMatch();
            }
        }
    }

    private bool m_bVisibleAreasOnly;

    /// <summary>
    ///     get or set whether DBNull shoud be matched with records that have DBNull as an  area key
    /// </summary>
    public bool MatchDBNullKeys
    {
        get => m_bMatchDBNullKeys;
        set
        {
            // Also recalculates on an unchanged value; timer1_Tick passes the inverse of this flag
            // to the statistics control as IgnoreDBNullAreaKey.
            m_bMatchDBNullKeys = value;

            if (this.Visible)
            {
                this.CalcMatch();
            }
        }
    }

    private bool m_bMatchDBNullKeys;

    /// <summary>
    ///     Get + set the data table
    /// </summary>
    public IDataSource Table
    {
        get => m_table;
        set
        {
            if (m_table == value)
            {
                return;
            }

            m_table = value;
            if (this.Visible)
            {
                this.CalcMatch();
            }
        }
    }

    private IDataSource m_table;

    /// <summary>
    ///     Set the column containing the area key/area name
    /// </summary>
    public string Column
    {
        get => m_column;
        set
        {
            if (m_column == value)
            {
                return;
            }

            m_column = value;
            if (this.Visible)
            {
                this.CalcMatch();
            }
        }
    }

    private string m_column;

    /// <summary>
    ///     Get or set the calculator used to calc the match
    /// </summary>
    [DefaultValue(null)]
    public IMatchCalculator MatchCalculator
    {
        // There is no field of its own; the value lives only in matchStatistik.
        get => this.matchStatistik.MatchCalculator;
        set => this.matchStatistik.MatchCalculator = value;
    }

    /// <summary>
    ///     Get or set whether full records should be shown in the first data grid view
    /// </summary>
    public bool ShowFullRecords
    {
        get => m_bShowFullRecords;
        // The setter does not recalculate; toolStripButtonShowExpandedData_Click calls
        // CalcMatchWithHourglass itself, and CalcMatch can reset this to false when column
        // creation fails.
        set => m_bShowFullRecords = value;
    }

    private bool m_bShowFullRecords;

    /// <summary>
    ///     we must restart the calculation timer
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        this.RestartTimer();
    }

    /// <summary>
    ///     we must restart the calculation timer
    /// </summary>
    protected override void OnPageActivating()
    {
        base.OnPageActivating();

        this.RestartTimer();
    }

    /// <summary>
    ///     restarts a timer that will fire the timer to start calc the match
    /// </summary>
    private void RestartTimer()
    {
        // Stopping first restarts the interval, so several activations in quick succession lead to
        // a single calculation.
        this.timer1.Stop();
        this.timer1.Start();
    }

    /// <summary>
    ///     Calc the match statistics and the match tables
    /// </summary>
    private void timer1_Tick(object sender, EventArgs e)
    {
        // Stopping at once keeps the tick from repeating while the calculation runs.
        this.timer1.Stop();

        using (new PleaseWait(this))
        {
            this.matchStatistik.MatchCalculator = this.MatchCalculator;
            // A synchronous calculation finishes inside the PleaseWait scope, before the grids are
            // rebuilt.
            this.matchStatistik.ThreadedCalculation = false;
            this.matchStatistik.TargetTable = this.Struktur;
            this.matchStatistik.SourceTable = this.Table;
            this.matchStatistik.SourceKeyColumnName = this.Column;
            this.matchStatistik.VisibleAreasOnly = this.VisibleAreasOnly;
            this.matchStatistik.IgnoreDBNullAreaKey = !this.MatchDBNullKeys;
            this.matchStatistik.CalcMatch();
            this.CalcMatch();
        }
    }

    private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
        // Only the copied source columns, from grid index 2 on, are formatted; the key and match
        // columns keep default formatting.
        if (!this.ShowFullRecords || e.ColumnIndex < 2)
        {
            return;
        }

        // The grey background sets the copied record columns apart from the two match columns.
        if (e.CellStyle.BackColor != SystemColors.ControlLight)
        {
            e.CellStyle.BackColor = SystemColors.ControlLight;
        }

        // String columns, and bool columns holding real bool values, display correctly without a
        // converter.
        if (this.dataGridView1.Columns[e.ColumnIndex].ValueType == typeof(string))
        {
            return;
        }

        if (this.dataGridView1.Columns[e.ColumnIndex].ValueType == typeof(bool) && e.Value is bool)
        {
            return;
        }

        try
        {
            var nCol = e.ColumnIndex;
            // Grid column n shows source column n-2, so grid column 5 is formatted with the
            // converter of source column 3.
            var converter = this.m_table.Columns[nCol - 2].TypeConverter;

            if (converter != null && converter.CanConvertTo(typeof(string)))
            {
                e.Value = converter.ConvertToString(e.Value);
                e.FormattingApplied = true;
            }
        }
        catch
        {
            // ignore value, use default formatting
        }
    }

    private void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
        // Bad cell values are reported through TraceHelper instead of raising the grid's default
        // error dialog.
        e.Cancel = false;
        e.ThrowException = false;
        TraceHelper.TraceAndReportError(e.Exception, true, true);
    }

    /// <summary>
    ///     Calc the match, show hourglass
    /// </summary>
    public void CalcMatchWithHourglass()
    {
        this.UseWaitCursor = true;
        try
        {
            this.CalcMatch();
        }
        finally
        {
            // Running in finally clears the wait cursor even when CalcMatch throws.
            this.UseWaitCursor = false;
        }
    }

    /// <summary>
    ///     Calc the match
    /// </summary>
    public bool CalcMatch()
    {
        // Returns false without touching the grids when the structure, table or column is missing
        // or the column name is unknown; once the grid columns are cleared, a missing key column
        // still returns false.
        if (this.m_struktur == null)
        {
            return false;
        }

        if (this.m_table == null || this.m_column == null)
        {
            return false;
        }

        // does the column exist?
        Column keyColumn = null;
        if (!this.m_table.Columns.Contains(this.m_column))
        {
            return false;
        }

        // clear existing data
        this.dataGridView1.Columns.Clear();
        this.dataGridView2.Columns.Clear();

        // get the key column of the data source
        try
        {
            keyColumn = this.m_table.Columns[this.m_column];
        }
        catch
        {
        }

        if (keyColumn == null)
        {
            return false;
        }

        // create tables in which we collect the results
        var dt = new DataTable();
        // dt holds one row per shown record and dt2 one row per shown area.
        var dt2 = new DataTable();

        // GUID names cannot collide with the source column names added below; readable headers
        // come from Caption via UseCaptionAsHeader. Column 0 takes the key column's type and
        // column 1 holds the matched area's text.
        var colMatchCountstring = dt.Columns.Add(Guid.NewGuid().ToString(), keyColumn.DataType);
        colMatchCountstring.Caption = (string)this.localizedTextColumn1;
        var colMatchCount = dt.Columns.Add(Guid.NewGuid().ToString(), typeof(string));
        colMatchCount.Caption = (string)this.localizedTextColumn2;

        DataColumn colAreaKeys;
        DataColumn colAreaName;
        // Appends one read-only column per source column after the two match columns, which is the
        // offset of 2 used elsewhere.
        if (this.ShowFullRecords)
        {
            try
            {
                // create column for full records
                foreach (Column c in this.m_table.Columns)
                {
                    var tableColumn = dt.Columns.Add(c.Name, c.DataType);
                    tableColumn.Caption = c.Caption;
                    tableColumn.ReadOnly = true;
                    if (c.TypeConverter is IFormatSetting formattable)
                    {
                        // Keeps the converter's format string on the column as the "Format"
                        // extended property.
                        tableColumn.ExtendedProperties.Add("Format", formattable.FormatString);
                    }
                }
            }
            catch (Exception x)
            {
                TraceHelper.TraceError(x, true);
                // Turning the flag off stops the row loop from copying record values into columns
                // that may not exist.
                this.ShowFullRecords = false;
            }
        }

        // Area grid: column 0 holds "key name" text and column 1 holds the count of records with
        // that key.
        colAreaKeys = dt2.Columns.Add(Guid.NewGuid().ToString(), typeof(string));
        colAreaKeys.Caption = (string)this.localizedTextColumn3;
        colAreaName = dt2.Columns.Add(Guid.NewGuid().ToString(), typeof(int));
        colAreaName.Caption = (string)this.localizedTextColumn4;

        // create list and keeps all keys gathered from the match
        var values = new ArrayList();

        // determine type to convert values to:
        var convType = BriveVik.Data.Matching.MatchComparison.GetCompareType(keyColumn.DataType);

        values.Capacity = this.m_table.Count * 1;

        for (var i = 0; i != this.m_table.Count; ++i)
        {
            // gibt es einen match für den wert?
            var data = new object[dt.Columns.Count];
            // Every record is visited, whatever the filter, so the area counts always cover the
            // whole table.
            var nextValue = keyColumn.PropertyDescriptor.GetValue(this.m_table[i]);

            data[0] = nextValue;

            var bMatch = true;

            // A key is looked up when it is a usable value, or when it is DBNull and
            // MatchDBNullKeys is set; null or non-finite keys never match.
            var bIsConstrained =
                !nextValue.IsNullOrDBNullOrNonFinite();
            bIsConstrained |= this.MatchDBNullKeys &&
                              nextValue is DBNull;

            if (bIsConstrained)
            {
                var match = this.m_struktur.Elements[nextValue];

                // With VisibleAreasOnly, a found area that is not even partially visible counts as
                // no match.
                if (match != null && this.VisibleAreasOnly &&
                    match.PartiallyVisible == false)
                {
                    match = null;
                }

                if (match == null)
                {
                    data[1] = null;
                    bMatch = false;
                }
                else
                {
                    // An area without INameProperty gets an empty name, so the text is its key
                    // followed by a space.
                    var matchName = match is INameProperty match1 ? match1.Name : "";

                    data[1] = $"{match.Key} {matchName}";
                }
            }
            else
            {
                bMatch = false;
                data[1] = null;
            }

            if (this.ShowFullRecords)
            {
                // copy matching data record
                for (var j = 0; j < this.m_table.Columns.Count; ++j)
                {
                    data[2 + j] = this.m_table.Columns[j].PropertyDescriptor.GetValue(this.m_table[i]);
                }
            }

            // Matched rows need the all or matched filter, mismatched rows the all or mismatched
            // filter.
            if (bMatch && this.ShowMatchedRecords || bMatch == false && this.ShowMismatchedRecords)
            {
                dt.Rows.Add(data);
            }

            // Unusable keys are left out of the count list, but with MatchDBNullKeys a DBNull key
            // is kept unconverted so DBNull areas can find it.
            var wert = nextValue.IsNullOrDBNullOrNonFinite() ? null : Convert.ChangeType(nextValue, convType);

            if (this.MatchDBNullKeys && nextValue is DBNull)
            {
                wert = nextValue;
            }

            if (wert != null)
            {
                values.Add(wert);
            }
        }

        // sort for binary search
        values.Sort(LTGeneralKeyComparer.Instance);

        // now find matches in the regions to the records
        for (uint i = 0; i < this.m_struktur.Elements.Count; ++i)
        {
            var data = new object[2];

            // Elements are indexed by position here, while the record loop looks them up by key.
            var region = this.m_struktur.Elements[i];

            if (region != null)
            {
                if (this.VisibleAreasOnly == false || region.PartiallyVisible)
                {
                    var namedRegion = region as INameProperty;
                    var regionName = namedRegion is { Name: { } } ? namedRegion.Name : "";

                    data[0] = $"{region.Key} {regionName}";

                    object regionKey = null;

                    // If conversion throws, regionKey stays null and the area is treated as
                    // unmatched.
                    try
                    {
                        var objAreaKey = this.m_struktur.Elements[i].Key;

                        if (this.MatchDBNullKeys && objAreaKey is DBNull)
                        {
                            regionKey = objAreaKey;
                        }
                        else if (objAreaKey.IsNullOrDBNullOrNonFinite())
                        {
                            regionKey = null;
                        }
                        else
                        {
                            regionKey = Convert.ChangeType(objAreaKey, convType);
                        }
                    }
                    catch
                    {
                        ;
                    }

                    int index = -1;
                    if (regionKey != null)
                    {
                        // BinarySearch returns the index of any equal entry, not necessarily the
                        // first one.
                        index = values.BinarySearch(regionKey, LTGeneralKeyComparer.Instance);
                    }

                    if (index < 0)
                    {
                        data[1] = 0;
                    }
                    else
                    {
                        // Walks back to the first equal entry and then counts forward. For values
                        // [3,5,5,5,8], a hit at index 2 moves back to 1, counting covers 1, 2 and
                        // 3 and stops before 8, giving 3.
                        while (index > 0 && LTGeneralKeyComparer.Instance.Compare(values[index], values[index - 1]) == 0)
                        {
                            --index;
                        }

                        var lCount = 0;

                        for (; index < values.Count; ++index)
                        {
                            ++lCount;
                            if (index == values.Count - 1 ||
                                LTGeneralKeyComparer.Instance.Compare(values[index + 1], values[index]) != 0)
                            {
                                break;
                            }
                        }

                        data[1] = lCount;
                    }

                    // index stays negative only when the key was not found or was null, which
                    // marks the area as unmatched.
                    if (index < 0 && this.ShowMismatchedAreas ||
                        index >= 0 && this.ShowMatchedAreas)
                    {
                        dt2.Rows.Add(data);
                    }
                }
            }
        }

        if (this.ShowFullRecords)
        {
            // With many record columns each is sized to its content; with only the two match
            // columns they share the grid width.
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
        }
        else
        {
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }

        this.dataGridView1.DataSource = dt;
        // Headers are set after binding because the generated columns take the GUID column names.
        UseCaptionAsHeader(dt, this.dataGridView1);

        this.dataGridView2.DataSource = dt2;
        UseCaptionAsHeader(dt2, this.dataGridView2);

        if (this.ShowFullRecords)
        {
            for (var i = 0; i < this.m_table.Columns.Count; ++i)
            {
                if (this.m_table.Columns[i].Hidden)
                {
                    // Hidden source columns are hidden at their grid position, source index plus
                    // 2.
                    this.dataGridView1.Columns[i + 2].Visible = false;
                }
            }
        }

        return true;
    }

    /// <summary>
    ///     Copy the column captions of dt to the column headers of dgv
    /// </summary>
    private static void UseCaptionAsHeader(DataTable dt, DataGridView dgv)
    {
        for (var nCol = 0; nCol < dt.Columns.Count; ++nCol)
        {
            // Skips table columns for which the grid has no generated column.
            if (dgv.Columns.Count > nCol)
            {
                dgv.Columns[nCol].HeaderText = dt.Columns[nCol].Caption;
            }
        }
    }

    /// <summary>
    /// The all button switches on both matched and mismatched output, in the record and the area
    /// filters alike.
    /// </summary>
    private bool ShowMatchedRecords =>
        this.tbtnFilterAlleRecords.Checked ||
        this.tbtnFilterMatchedRecords.Checked;

    private bool ShowMismatchedRecords =>
        this.tbtnFilterAlleRecords.Checked ||
        this.tbtnFilterMismatchedRecords.Checked;

    private bool ShowMatchedAreas =>
        this.tbtnFilterAlleAreas.Checked || this.tbtnFilterMatchedAreas.Checked;

    private bool ShowMismatchedAreas =>
        this.tbtnFilterAlleAreas.Checked || this.tbtnFilterMismatchedAreas.Checked;

    /// <summary>
    /// Reentrancy counter: setting Checked on the sibling buttons raises CheckedChanged again, and
    /// those nested calls return at once while it is above zero.
    /// </summary>
    private int nIngnoreChanged;

    /// <summary>
    ///     Handle click of one of the filter buttons
    /// </summary>
    private void filterRecordsChanged(object sender, EventArgs e)
    {
        if (this.nIngnoreChanged > 0)
        {
            return;
        }

        // With CheckOnClick, clicking the active button unchecks it; the loop below checks the
        // sender again, so one button of the group stays checked.
        var btn = sender as ToolStripButton;

        ++this.nIngnoreChanged;
        this.lblHdrDatensaetze.Text = btn.Text;
        ToolStripButton[] btns =
        [
            this.tbtnFilterAlleRecords,
            this.tbtnFilterMatchedRecords,
            this.tbtnFilterMismatchedRecords
        ];

        foreach (var btn2 in btns)
        {
            btn2.Checked = btn2 != btn
                ? false
                : true;
        }

        // Rebuilds while the counter is still raised, so no button change during the rebuild
        // starts another one.
        this.CalcMatchWithHourglass();
        --this.nIngnoreChanged;
    }

    private void filterAreasChanged(object sender, EventArgs e)
    {
        if (this.nIngnoreChanged > 0)
        {
            return;
        }

        var btn = sender as ToolStripButton;

        ++this.nIngnoreChanged;
        // Same radio behaviour as filterRecordsChanged, applied to the area buttons and area
        // header label.
        this.lblHdrGebiete.Text = btn.Text;
        ToolStripButton[] btns =
        [
            this.tbtnFilterAlleAreas,
            this.tbtnFilterMatchedAreas,
            this.tbtnFilterMismatchedAreas
        ];

        foreach (var btn2 in btns)
        {
            btn2.Checked = btn2 != btn
                ? false
                : true;
        }

        this.CalcMatchWithHourglass();
        --this.nIngnoreChanged;
    }

    private void toolStripButtonShowExpandedData_Click(object sender, EventArgs e)
    {
        // The button's toggle state becomes the full-record setting, and the grids are rebuilt
        // with or without the extra columns.
        this.ShowFullRecords = this.toolStripButtonShowExpandedData.Checked;
        this.CalcMatchWithHourglass();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            // The container owns the timer, the context menu and the localized captions, which
            // were created with it.
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout and wires the events; both mismatched filter buttons start checked, so the
    /// first view lists unmatched records and unmatched areas.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        var resources = new ComponentResourceManager(typeof(MatchViewPage));
        this.splitContainer1 = new SplitContainer();
        this.dataGridView1 = new DataGridView();
        this.dataGridViewContextMenu1 = new DataGridViewContextMenu(this.components);
        this.lblHdrDatensaetze = new Label();
        this.dataGridView2 = new DataGridView();
        this.lblHdrGebiete = new Label();
        this.toolStrip1 = new DefaultSizeToolStrip();
        this.toolStripLabel1 = new ToolStripLabel();
        this.tbtnFilterAlleRecords = new XamlToolStripButton();
        this.tbtnFilterMatchedRecords = new XamlToolStripButton();
        this.tbtnFilterMismatchedRecords = new XamlToolStripButton();
        this.toolStripSeparator1 = new ToolStripSeparator();
        this.toolStripButtonShowExpandedData = new XamlToolStripButton();
        this.toolStrip2 = new DefaultSizeToolStrip();
        this.toolStripLabel2 = new ToolStripLabel();
        this.tbtnFilterAlleAreas = new XamlToolStripButton();
        this.tbtnFilterMatchedAreas = new XamlToolStripButton();
        this.tbtnFilterMismatchedAreas = new XamlToolStripButton();
        this.timer1 = new Timer(this.components);
        this.panel1 = new Panel();
        this.toolStrip3 = new DefaultSizeToolStrip();
        this.localizedTextColumn1 = new LocalizedText(this.components);
        this.localizedTextColumn2 = new LocalizedText(this.components);
        this.localizedTextColumn3 = new LocalizedText(this.components);
        this.localizedTextColumn4 = new LocalizedText(this.components);
        this.matchStatistik = new FilteredMatchStatistik();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        ((ISupportInitialize)this.dataGridView1).BeginInit();
        ((ISupportInitialize)this.dataGridView2).BeginInit();
        this.toolStrip1.SuspendLayout();
        this.toolStrip2.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        //
        // splitContainer1
        //
        resources.ApplyResources(this.splitContainer1, "splitContainer1");
        this.splitContainer1.Name = "splitContainer1";
        this.splitContainer1.Panel1.Controls.Add(this.dataGridView1);
        this.splitContainer1.Panel1.Controls.Add(this.lblHdrDatensaetze);
        this.splitContainer1.Panel2.Controls.Add(this.dataGridView2);
        this.splitContainer1.Panel2.Controls.Add(this.lblHdrGebiete);
        //
        // dataGridView1
        //
        this.dataGridView1.AllowUserToAddRows = false;
        this.dataGridView1.AllowUserToDeleteRows = false;
        this.dataGridView1.AllowUserToResizeRows = false;
        this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        this.dataGridView1.BorderStyle = BorderStyle.Fixed3D;
        this.dataGridView1.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
        this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        this.dataGridView1.ContextMenuStrip = this.dataGridViewContextMenu1;
        resources.ApplyResources(this.dataGridView1, "dataGridView1");
        this.dataGridView1.Name = "dataGridView1";
        this.dataGridView1.ReadOnly = true;
        this.dataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        this.dataGridView1.CellFormatting += this.dataGridView1_CellFormatting;
        this.dataGridView1.DataError += this.dataGridView_DataError;
        //
        // dataGridViewContextMenu1
        //
        this.dataGridViewContextMenu1.Name = "dataGridViewContextMenu1";
        this.dataGridViewContextMenu1.ShowCutPaste = true;
        resources.ApplyResources(this.dataGridViewContextMenu1, "dataGridViewContextMenu1");
        //
        // lblHdrDatensaetze
        //
        this.lblHdrDatensaetze.AutoEllipsis = true;
        resources.ApplyResources(this.lblHdrDatensaetze, "lblHdrDatensaetze");
        this.lblHdrDatensaetze.Name = "lblHdrDatensaetze";
        //
        // dataGridView2
        //
        this.dataGridView2.AllowUserToAddRows = false;
        this.dataGridView2.AllowUserToDeleteRows = false;
        this.dataGridView2.AllowUserToResizeRows = false;
        this.dataGridView2.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        this.dataGridView2.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
        this.dataGridView2.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        this.dataGridView2.ContextMenuStrip = this.dataGridViewContextMenu1;
        resources.ApplyResources(this.dataGridView2, "dataGridView2");
        this.dataGridView2.Name = "dataGridView2";
        this.dataGridView2.ReadOnly = true;
        this.dataGridView2.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        this.dataGridView2.DataError += this.dataGridView_DataError;
        //
        // lblHdrGebiete
        //
        this.lblHdrGebiete.AutoEllipsis = true;
        resources.ApplyResources(this.lblHdrGebiete, "lblHdrGebiete");
        this.lblHdrGebiete.Name = "lblHdrGebiete";
        //
        // toolStrip1
        //
        resources.ApplyResources(this.toolStrip1, "toolStrip1");
        this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
        this.toolStrip1.Items.AddRange(new ToolStripItem[]
        {
            this.toolStripLabel1,
            this.tbtnFilterAlleRecords,
            this.tbtnFilterMatchedRecords,
            this.tbtnFilterMismatchedRecords,
            this.toolStripSeparator1,
            this.toolStripButtonShowExpandedData
        });
        this.toolStrip1.LayoutStyle = ToolStripLayoutStyle.Flow;
        this.toolStrip1.Name = "toolStrip1";
        this.toolStrip1.RenderMode = ToolStripRenderMode.System;
        //
        // toolStripLabel1
        //
        this.toolStripLabel1.Name = "toolStripLabel1";
        resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
        //
        // tbtnFilterAlleRecords
        //
        this.tbtnFilterAlleRecords.CheckOnClick = true;
        this.tbtnFilterAlleRecords.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.tbtnFilterAlleRecords.XamlImageDefinition = BriveVik.Common.Resources.RemoveFilter;
        resources.ApplyResources(this.tbtnFilterAlleRecords, "tbtnFilterAlleRecords");
        this.tbtnFilterAlleRecords.Name = "tbtnFilterAlleRecords";
        this.tbtnFilterAlleRecords.CheckedChanged += this.filterRecordsChanged;
        //
        // tbtnFilterMatchedRecords
        //
        this.tbtnFilterMatchedRecords.CheckOnClick = true;
        this.tbtnFilterMatchedRecords.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.tbtnFilterMatchedRecords.XamlImageDefinition = Properties.Resources.AmpelFilter_gruen;
        resources.ApplyResources(this.tbtnFilterMatchedRecords, "tbtnFilterMatchedRecords");
        this.tbtnFilterMatchedRecords.Name = "tbtnFilterMatchedRecords";
        this.tbtnFilterMatchedRecords.CheckedChanged += this.filterRecordsChanged;
        //
        // tbtnFilterMismatchedRecords
        //
        this.tbtnFilterMismatchedRecords.Checked = true;
        this.tbtnFilterMismatchedRecords.CheckOnClick = true;
        this.tbtnFilterMismatchedRecords.CheckState = CheckState.Checked;
        this.tbtnFilterMismatchedRecords.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.tbtnFilterMismatchedRecords.XamlImageDefinition = Properties.Resources.AmpelFilter_rot;
        resources.ApplyResources(this.tbtnFilterMismatchedRecords, "tbtnFilterMismatchedRecords");
        this.tbtnFilterMismatchedRecords.Name = "tbtnFilterMismatchedRecords";
        this.tbtnFilterMismatchedRecords.CheckedChanged += this.filterRecordsChanged;
        //
        // toolStripSeparator1
        //
        this.toolStripSeparator1.Name = "toolStripSeparator1";
        resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
        //
        // toolStripButtonShowExpandedData
        //
        this.toolStripButtonShowExpandedData.CheckOnClick = true;
        this.toolStripButtonShowExpandedData.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolStripButtonShowExpandedData.XamlImageDefinition = BriveVik.Common.Resources.Zoom;
        resources.ApplyResources(this.toolStripButtonShowExpandedData, "toolStripButtonShowExpandedData");
        this.toolStripButtonShowExpandedData.Name = "toolStripButtonShowExpandedData";
        this.toolStripButtonShowExpandedData.Click += this.toolStripButtonShowExpandedData_Click;
        //
        // toolStrip2
        //
        this.toolStrip2.CanOverflow = false;
        resources.ApplyResources(this.toolStrip2, "toolStrip2");
        this.toolStrip2.GripStyle = ToolStripGripStyle.Hidden;
        this.toolStrip2.Items.AddRange(new ToolStripItem[]
        {
            this.toolStripLabel2,
            this.tbtnFilterAlleAreas,
            this.tbtnFilterMatchedAreas,
            this.tbtnFilterMismatchedAreas
        });
        this.toolStrip2.LayoutStyle = ToolStripLayoutStyle.Flow;
        this.toolStrip2.Name = "toolStrip2";
        this.toolStrip2.RenderMode = ToolStripRenderMode.System;
        //
        // toolStripLabel2
        //
        this.toolStripLabel2.Name = "toolStripLabel2";
        resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
        //
        // tbtnFilterAlleAreas
        //
        this.tbtnFilterAlleAreas.CheckOnClick = true;
        this.tbtnFilterAlleAreas.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.tbtnFilterAlleAreas.XamlImageDefinition = BriveVik.Common.Resources.RemoveFilter;
        resources.ApplyResources(this.tbtnFilterAlleAreas, "tbtnFilterAlleAreas");
        this.tbtnFilterAlleAreas.Name = "tbtnFilterAlleAreas";
        this.tbtnFilterAlleAreas.CheckedChanged += this.filterAreasChanged;
        //
        // tbtnFilterMatchedAreas
        //
        this.tbtnFilterMatchedAreas.CheckOnClick = true;
        this.tbtnFilterMatchedAreas.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.tbtnFilterMatchedAreas.XamlImageDefinition = Properties.Resources.AmpelFilter_gruen;
        resources.ApplyResources(this.tbtnFilterMatchedAreas, "tbtnFilterMatchedAreas");
        this.tbtnFilterMatchedAreas.Name = "tbtnFilterMatchedAreas";
        this.tbtnFilterMatchedAreas.CheckedChanged += this.filterAreasChanged;
        //
        // tbtnFilterMismatchedAreas
        //
        this.tbtnFilterMismatchedAreas.Checked = true;
        this.tbtnFilterMismatchedAreas.CheckOnClick = true;
        this.tbtnFilterMismatchedAreas.CheckState = CheckState.Checked;
        this.tbtnFilterMismatchedAreas.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.tbtnFilterMismatchedAreas.XamlImageDefinition = Properties.Resources.AmpelFilter_rot;
        resources.ApplyResources(this.tbtnFilterMismatchedAreas, "tbtnFilterMismatchedAreas");
        this.tbtnFilterMismatchedAreas.Name = "tbtnFilterMismatchedAreas";
        this.tbtnFilterMismatchedAreas.CheckedChanged += this.filterAreasChanged;
        //
        // timer1
        //
        this.timer1.Tick += this.timer1_Tick;
        //
        // panel1
        //
        this.panel1.Controls.Add(this.toolStrip3);
        this.panel1.Controls.Add(this.toolStrip1);
        this.panel1.Controls.Add(this.toolStrip2);
        resources.ApplyResources(this.panel1, "panel1");
        this.panel1.Name = "panel1";
        //
        // toolStrip3
        //
        resources.ApplyResources(this.toolStrip3, "toolStrip3");
        this.toolStrip3.GripStyle = ToolStripGripStyle.Hidden;
        this.toolStrip3.Name = "toolStrip3";
        this.toolStrip3.RenderMode = ToolStripRenderMode.System;
        //
        // localizedTextColumn1 .. localizedTextColumn4
        //
        resources.ApplyResources(this.localizedTextColumn1, "localizedTextColumn1");
        resources.ApplyResources(this.localizedTextColumn2, "localizedTextColumn2");
        resources.ApplyResources(this.localizedTextColumn3, "localizedTextColumn3");
        resources.ApplyResources(this.localizedTextColumn4, "localizedTextColumn4");
        //
        // matchStatistik
        //
        this.matchStatistik.AutoSizeAmpel = false;
        resources.ApplyResources(this.matchStatistik, "matchStatistik");
        this.matchStatistik.Name = "matchStatistik";
        this.matchStatistik.QuickTest = false;
        this.matchStatistik.TargetKeyColumnName = null;
        this.matchStatistik.ThreadedCalculation = false;
        this.matchStatistik.VisibleAreasOnly = false;
        this.matchStatistik.VisualMode = true;
        //
        // MatchViewPage
        //
        resources.ApplyResources(this, "$this");
        this.Controls.Add(this.splitContainer1);
        this.Controls.Add(this.matchStatistik);
        this.Controls.Add(this.panel1);
        this.MinimumSize = new Size(424, 268);
        this.Name = "MatchViewPage";
        this.ShowBack = false;
        this.ShowCancel = true;
        this.ShowNext = false;
        this.ShowApply = false;
        this.ShowFinish = false;
        this.splitContainer1.Panel1.ResumeLayout(false);
        this.splitContainer1.Panel2.ResumeLayout(false);
        this.splitContainer1.ResumeLayout(false);
        ((ISupportInitialize)this.dataGridView1).EndInit();
        ((ISupportInitialize)this.dataGridView2).EndInit();
        this.toolStrip1.ResumeLayout(false);
        this.toolStrip1.PerformLayout();
        this.toolStrip2.ResumeLayout(false);
        this.toolStrip2.PerformLayout();
        this.panel1.ResumeLayout(false);
        this.panel1.PerformLayout();
        this.ResumeLayout(false);
    }
}
