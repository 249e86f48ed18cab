/*
 * Edits a Klassifizierung as a grid with one row per Werteklasse, an optional rest-class row in
 * row 0, and columns for color, size, custom tag, von/bis bounds, count, distribution bar, sum and
 * label. Each row's Tag holds its Werteklasse, so edits in CellValueChanged, user sorting and drag
 * moves write straight back into the classes and the Klassifizierung's order, then raise
 * ManuallyEditedKlassenliste through the Deferrer. UpdateKlassen rebuilds all rows and is
 * triggered by the Daten and ShowRestKlasse setters; setting Klassifizierung alone does not
 * rebuild. Counts and sums over Daten are filled in later at low priority, and SetCellErrors marks
 * faulty bounds after each bound edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using BriveVik.Common.Graphics;
using System.Collections;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Conversion;
using BriveVik.Common.Comparison;
using BriveVik.Common.Logging;
using System.Runtime.InteropServices;
using SortOrder = System.Windows.Forms.SortOrder;
using Brush = BriveVik.Drawing.Brush;

namespace BriveVik.Classify
{
    public partial class EditKlassenList : UserControl, BriveVik.Common.Controls.Containers.IMinimumSizeEx
    {
        // The list's grid without scrollbars (UniformKlassifizierungCtrlNewStyle keeps the space around it).
        Size BriveVik.Common.Controls.Containers.IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            // Measured on the grid alone, which is the only child control the designer adds to
            // this control.
            return BriveVik.Common.Controls.Containers.MinimumSizeExExtentions.GetScrollFreeMinimumSize(dataGridView1);
        }

        /// <summary>
        /// Starts as Color; the constructor also assigns the property so the feature columns'
        /// visibility matches this value.
        /// </summary>
        private EditedFeature m_editedFeature = EditedFeature.Color;
        /// <summary>
        /// Pick gives narrow 15-pixel row headers; see ShowRowHeaders.
        /// </summary>
        private RowHeaderMode m_rowHeaderMode = RowHeaderMode.Pick;
        /// <summary>
        /// When true, row 0 holds the Restklasse and every value class sits one row lower;
        /// UpdateBelegungen, InitDataGridRow and FirstWeteklasseRowIndex all apply this offset.
        /// </summary>
        private bool m_showRestKlasse = true;
        private bool m_showBezeichnung = true;
        private BriveVik.Classify.WinForms.UI.ShowBelegungModes m_showBelegung = BriveVik.Classify.WinForms.UI.ShowBelegungModes.ValueOnly;
        private bool m_allowEditColors = true;
        private bool m_allowGaps = true;
        private bool m_showVerteilung;
        private bool m_showFormattedVonBis;
        /// <summary>
        /// Grey background given to the von/bis cells of the rest-class row, which are also
        /// read-only.
        /// </summary>
        private DataGridViewCellStyle readOnlyCellStyle;
        /// <summary>
        /// One instance is shared by the Von and Bis columns, so the alignment UpdateKlassen sets
        /// on it changes both columns at once.
        /// </summary>
        private DataGridViewCellStyle vonBisCellStyle;
        private EditKlassenListDragDropSupport m_dragDropSupport;
        private Klassifizierung m_klassifizierung;
        /// <summary>
        /// Data values counted per class by UpdateBelegungen; while null, no counts or sums are
        /// computed.
        /// </summary>
        private IEnumerable m_daten;

        /// <summary>
        /// Replaced by a new list of every grid row at the end of each UpdateKlassen run.
        /// </summary>
        private List<DataGridViewRow> LastInsertedRows = new List<DataGridViewRow>();
        /// <summary>
        /// Text shown in a von or bis cell whose bound is null, i.e. open.
        /// </summary>
        string m_offeneKlassengrenze = "...";
        /// <summary>
        /// Entered text equal to any of these tokens, ignoring case, or empty text, is read as an
        /// open bound by IsOffen.
        /// </summary>
        string m_moreOffeneKlassengrenzeTokens = "...;*";    // Semikolon-separiert können auch mehrere Werte übergeben werden


        public EditWerteklasseHandler EditWerteklasseCallback;
        /// <summary>
        /// Raised after bound edits, user sorting and drag moves, always deferred through
        /// RaiseManuallyEditedKlassenlisteThreaded.
        /// </summary>
        public event EventHandler ManuallyEditedKlassenliste;

        public EditKlassenList()
        {
            InitializeComponent();

            // Assigned through the property, not the field, so the color, size and custom columns
            // are shown or hidden to match.
            EditedFeature = EditedFeature.Color;
            // With percentages on, a sum cell reads like the sum followed by its share in
            // parentheses; GetCompareValue depends on that shape.
            AddSumPercents = true;
            AllowShowSum = true;
            // One style object is shared by the Belegung and Summe columns: right-aligned on the
            // control background, marking them as computed.
            DataGridViewCellStyle style = new DataGridViewCellStyle();
            style.BackColor = SystemColors.Control;
            style.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.ColumnBelegung.DefaultCellStyle = style;
            this.ColumnSumme.DefaultCellStyle = style;

            DataGridViewCellStyle style2 = new DataGridViewCellStyle();
            style2.BackColor = SystemColors.Control;
            style2.Alignment = DataGridViewContentAlignment.MiddleCenter;

            DataGridViewCellStyle style3 = new DataGridViewCellStyle();
            style3.BackColor = SystemColors.Control;
            style3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            // The distribution bitmaps are drawn from the cell's left edge, hence left alignment.
            ColumnVerteilung.DefaultCellStyle = style3;

            this.readOnlyCellStyle = new DataGridViewCellStyle();
            readOnlyCellStyle.BackColor = SystemColors.Control;

            vonBisCellStyle = new DataGridViewCellStyle();
            this.ColumnBis.DefaultCellStyle = this.vonBisCellStyle;
            this.ColumnVon.DefaultCellStyle = this.vonBisCellStyle;

            // Labels wrap; with AutoSizeRowsMode AllCells from the designer the rows grow to fit
            // them.
            ColumnBezeichnung.DefaultCellStyle.WrapMode = DataGridViewTriState.True;

            // Several rows can be selected so deletion, drag and selection restore work on more
            // than one class.
            this.dataGridView1.MultiSelect = true;

            // The helper reorders rows by dragging and reports the old and new class index; the
            // handler moves the class in the Klassifizierung to match.
            m_dragDropSupport = new EditKlassenListDragDropSupport(this);
            m_dragDropSupport.WerteklasseMoved += new EventHandler<EditKlassenListDragDropSupport.WerteklasseMovedEventArgs>(m_dragDropSupport_WerteklasseMoved);
        }

        /// <summary>
        /// Lets the grid rescale its own sizes along with the control.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // The grid's ScaleControl(factor) runs only when the design-time scaling dimensions
            // differ from the current ones, so nothing is rescaled at a 1:1 factor.
            if (AutoScaleDimensions != CurrentAutoScaleDimensions)
            {
                dataGridView1.ScaleControl(factor);
            }
        }

        /// <summary>
        /// Setting this does not rebuild the rows; UpdateKlassen, or the Daten or ShowRestKlasse
        /// setter, must run afterwards.
        /// </summary>
        public Klassifizierung Klassifizierung
        {
            get { return m_klassifizierung; }
            set { m_klassifizierung = value; }
        }

        EditKlassenListModes m_mode;
        /// <summary>
        /// Diskret mode shows single values: the Bis and Summe columns are hidden and the Von
        /// header becomes the value header.
        /// </summary>
        public EditKlassenListModes Mode
        {
            get { return m_mode; }
            set
            {
                m_mode = value;

                if (m_mode == EditKlassenListModes.Diskret)
                {
                    ColumnBis.Visible = false;
                    ColumnSumme.Visible = false;
                    // The LocalizedText is assigned to the string HeaderText through its
                    // conversion to string.
                    this.ColumnVon.HeaderText = localizedTextWert;
                }
                else
                {
                    ColumnBis.Visible = true;
                    // Outside Diskret mode the sum column depends on ShowColumnSumme;
                    // UpdateBelegungen re-evaluates it on every recount.
                    ColumnSumme.Visible = this.ShowColumnSumme();
                    this.ColumnVon.HeaderText = localizedTextVon;
                }
            }
        }

        [Description("Select type of feature a class represents.")]
        public EditedFeature EditedFeature
        {
            get { return m_editedFeature; }
            set
            {
                m_editedFeature = value;
                // EditedFeature is tested as a set of bits, so a value with several bits set shows
                // several feature columns.
                ColumnFarbe.Visible = (m_editedFeature & EditedFeature.Color) != 0;
                ColumnSize.Visible = (m_editedFeature & EditedFeature.Size) != 0;
                ColumnBild.Visible = (m_editedFeature & EditedFeature.Custom) != 0;
            }
        }

        [Description("Darstellung für 'offene Grenze'")]
        public string OffeneKlassengrenze
        {
            get { return m_offeneKlassengrenze; }
            set { m_offeneKlassengrenze = value; }
        }

        [Description("Semikolon-separiert können auch mehrere Werte übergeben werden")]
        public string MoreOffeneKlassengrenzeTokens
        {
            get { return m_moreOffeneKlassengrenzeTokens; }
            set { m_moreOffeneKlassengrenzeTokens = value; }
        }

        private bool m_bAllowSortColumns;
        /// <summary>
        /// Turning sorting on makes every column sortable except the color and custom-tag columns,
        /// attaches the sort handlers and enables drop on the grid.
        /// </summary>
        public bool AllowSortColumns
        {
            get { return m_bAllowSortColumns; }
            set
            {
                // Setting the same value again changes nothing.
                if (m_bAllowSortColumns == value)
                    return;

                m_bAllowSortColumns = value;
                foreach (DataGridViewColumn col in dataGridView1.Columns)
                {
                    col.SortMode = m_bAllowSortColumns ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
                }
                this.ColumnFarbe.SortMode = DataGridViewColumnSortMode.NotSortable;
                this.ColumnBild.SortMode = DataGridViewColumnSortMode.NotSortable;

                dataGridView1.SortCompare += new DataGridViewSortCompareEventHandler(dataGridView1_SortCompare);
                dataGridView1.Sorted += new EventHandler(dataGridView1_Sorted);

                // Drop is switched on and off together with sorting.
                SetAllowDrop(m_bAllowSortColumns);
            }
        }

        /// <summary>
        /// Any exception from setting AllowDrop is swallowed, and DebuggerHidden keeps the debugger
        /// from stopping inside this method.
        /// </summary>
        [DebuggerHidden]
        private void SetAllowDrop(bool b)
        {
            try
            { dataGridView1.AllowDrop = b; }
            catch { }
        }

        /// <summary>
        /// After a user sort the Klassifizierung is refilled in the grid's new row order, reusing
        /// the same Werteklasse objects from the rows' Tags.
        /// </summary>
        void dataGridView1_Sorted(object sender, EventArgs e)
        {
            // Reihenfolge der Werteklassen beibehalten, was bei simplem ClearKlassen und nachfolgenden InsertKlassen nicht der Fall wäre.
            Klassifizierung.Clear();
            List<BriveVik.Drawing.Color> colors = new List<BriveVik.Drawing.Color>();
            List<double> sizes = new List<double>();

            // The value classes are copied back in the grid's order, the rest class left out
            // wherever it is (Mono's grid sorts without SortCompare, which keeps it in row 0).
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                Werteklasse wk = dataGridView1.Rows[i].Tag as Werteklasse;
                if (wk == Klassifizierung.Restklasse)
                    continue;
                // Each class is appended, so the Klassifizierung ends up in the order of the
                // sorted rows.
                Klassifizierung.InsertKlasse(Klassifizierung.Count, wk);

                // Colors are gathered only when the feature is exactly Color or Combi, one
                // representative color per class in the new order.
                if (EditedFeature == Classify.EditedFeature.Color || EditedFeature == Classify.EditedFeature.Combi)
                {
                    colors.Add(CommonBrush.GetRepresentativeColor((Brush)dataGridView1.Rows[i].Cells[ColumnFarbe.Index].Value));
                }
                if (EditedFeature == Classify.EditedFeature.Size || EditedFeature == Classify.EditedFeature.Combi)
                {
                    sizes.Add(Convert.ToDouble(dataGridView1.Rows[i].Cells[ColumnSize.Index].Value));
                }
            }

            // Colors and sizes are passed through SavedClassProps.CalcVerlauf and applied back
            // only when one was gathered for each class; otherwise the lists stay empty and are
            // skipped.
            if (colors.Count == Klassifizierung.Count)
                Klassifizierung.ApplyColors(SavedClassProps.CalcVerlauf<BriveVik.Drawing.Color>(colors.ToArray()));

            if (sizes.Count == Klassifizierung.Count)
                Klassifizierung.ApplySizes(SavedClassProps.CalcVerlauf<double>(sizes.ToArray()));

            // Als manuell bearbeitete Klassenliste kennzeichnen
            RaiseManuallyEditedKlassenlisteThreaded();
        }

        /// <summary>
        /// OldIndex and NewIndex are class indices in the Klassifizierung; the class is removed
        /// first, so NewIndex counts positions after the removal.
        /// </summary>
        void m_dragDropSupport_WerteklasseMoved(object sender, EditKlassenListDragDropSupport.WerteklasseMovedEventArgs e)
        {
            // Reihenfolge der Werteklassen anpassen
            var klasse = Klassifizierung.GetKlasse(e.OldIndex);
            Klassifizierung.DeleteKlasse(e.OldIndex);
            Klassifizierung.InsertKlasse(e.NewIndex, klasse);

            // Stores the class properties in their new order as the Klassifizierung's current
            // gradient setting.
            Helper.EffektiverVerlauf.SetCurrentSettingsAsVerlauf(Klassifizierung);

            // Als manuell bearbeitete Klassenliste kennzeichnen
            RaiseManuallyEditedKlassenlisteThreaded();
        }

        /// <summary>
        /// Turns a cell value into a sortable key; null, empty and "..." become null, which
        /// Comparer.Default places before every other value.
        /// </summary>
        private IComparable GetCompareValue(object value, DataGridViewColumn col)
        {
            if (value == null || value.Equals("") || value.Equals("..."))
                return null;

            // Von, Bis and Belegung hold text, so they are converted to the data type: with int
            // data, "9" sorts before "10", unlike string order; a failed conversion yields null.
            if (col == ColumnVon || col == ColumnBis || col == ColumnBelegung)
            {
                try
                {
                    return Convert.ChangeType(value, Klassifizierung.DataType) as IComparable;
                }
                catch
                {
                    return null;
                }
            }
            else if (col == ColumnSumme)
            {
                // Without percentages the sum cell holds a plain value and is compared as it is.
                if (!AddSumPercents)
                    return value as IComparable;

                double result = 0;
                // The sum cell reads like "12,5 (30,0%)"; the sort goes by the sum before " (". A
                // cell without " (" (total 0, placeholder) is parsed whole.
                LTConvert.TryToDouble(value.ToString().Split(new[] { " (" }, StringSplitOptions.None)[0], out result);
                return result;
            }
            else
            {
                return value as IComparable;
            }
        }

        /// <summary>
        /// Sorts every column by typed value while row 0, the rest class, stays on top.
        /// </summary>
        void dataGridView1_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            // Only when the rest class is shown is row 0 kept apart; otherwise the grid's default
            // comparison handles rows involving row 0.
            if (e.RowIndex1 == 0 || e.RowIndex2 == 0)
            {
                if (!ShowRestKlasse)
                    return;

                // Vergleich mit der Restklasse.
                // Hier ist die Richtung eine andere als im Default.
                // In der Reglarklasse kommen die offenen Klassengrenzen
                // bei der Sortierung jeweils ganz nach außen.

                if (e.RowIndex1 == e.RowIndex2)
                    return;

                // Row 0 is compared by row index; in descending order the result is flipped ahead
                // of time, so row 0 still sorts first after the grid applies the direction.
                e.SortResult = e.RowIndex1.CompareTo(e.RowIndex2);

                if (((DataGridView)sender).SortOrder == SortOrder.Descending)
                {
                    e.SortResult *= -1;
                }
                e.Handled = true;
                return;
            }

            IComparable v1 = GetCompareValue(e.CellValue1, e.Column);
            IComparable v2 = GetCompareValue(e.CellValue2, e.Column);
            e.SortResult = Comparer.Default.Compare(v1, v2);
            // An open bis (null) should sort last, but Comparer.Default puts null first, so the
            // result is negated when either value is null: null against 5 gives -1, flipped to 1;
            // two nulls stay 0.
            if (e.Column == ColumnBis)
            {
                if (v1 == null || v2 == null)
                    e.SortResult *= -1;
            }

            e.Handled = true;
        }

        // Ctrl+Enter and Alt+Enter are swallowed and replaced by Shift+Enter.
        const int WM_KEYDOWN = 0x100;
        /// <summary>
        /// Alt+Enter arrives as WM_SYSKEYDOWN, not WM_KEYDOWN, so both message codes are checked.
        /// </summary>
        const int WM_SYSKEYDOWN = 0x104;
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only KeyCode and the one modifier are masked in, so Ctrl+Shift+Enter also matches
            // here.
            bool controlEnter = (keyData & (Keys.KeyCode | Keys.Control)) == (Keys.Enter | Keys.Control);
            bool altEnter = (keyData & (Keys.KeyCode | Keys.Alt)) == (Keys.Enter | Keys.Alt);

            if (((msg.Msg == WM_KEYDOWN) && (controlEnter)) |
                ((msg.Msg == WM_SYSKEYDOWN) && (altEnter)))
            {
                // "+~" is SendKeys notation for Shift+Enter.
                SendKeys.Send("+~");
                return true;         // Swallow the keystroke.
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// True for null or empty text and for any token of MoreOffeneKlassengrenzeTokens: with the
        /// default "...;*", "*" is open but "x" is not.
        /// </summary>
        private bool IsOffen(string s)
        {
            if (string.IsNullOrEmpty(s))
                return true;

            // Without tokens only empty text counts as open.
            if (MoreOffeneKlassengrenzeTokens == null)
                return false;

            string[] delim = MoreOffeneKlassengrenzeTokens.Split(';');
            foreach (string z in delim)
            {
                if (s.Equals(z, StringComparison.CurrentCultureIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Hidden from designer serialization; the value lives on the color column.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BriveVik.Common.Graphics.BrushTypes AllowedBrushTypes
        {
            get { return ColumnFarbe.AllowedBrushTypes; }
            set { ColumnFarbe.AllowedBrushTypes = value; }
        }

        /// <summary>
        /// The custom-tag column's value type; InitDataGridRow fills that column only for tags of a
        /// matching type.
        /// </summary>
        public Type CustomTagType
        {
            get { return ColumnBild.ValueType; }
            set { ColumnBild.ValueType = value; }
        }

        /// <summary>
        /// Only Color, Custom and Size map to a column; any other value leaves every header
        /// unchanged.
        /// </summary>
        public void SetFeatureColumnHeader(EditedFeature ef, string text)
        {
            DataGridViewColumn col = null;
            switch (ef)
            {
                case EditedFeature.Color: col = ColumnFarbe; break;
                case EditedFeature.Custom: col = ColumnBild; break;
                case EditedFeature.Size: col = ColumnSize; break;
            }

            if (col != null)
                col.HeaderText = text;
        }

        /// <summary>
        /// Setzt den TypeConverter für Größe
        /// </summary>
        public void SetSizeTypeConverter(System.ComponentModel.TypeConverter tc)
        {
            // The converter turns typed text in the size column into sizes and back.
            ColumnSize.TypeConverter = tc;
        }

        [DefaultValue(RowHeaderMode.Pick)]
        [Description("Kind of display of the row headers.")]
        public RowHeaderMode ShowRowHeaders
        {
            get { return m_rowHeaderMode; }
            set
            {
                m_rowHeaderMode = value;
                dataGridView1.RowHeadersVisible = m_rowHeaderMode != RowHeaderMode.None;
                // Row numbers are written only in InitDataGridRow, so a switch to Numbering shows
                // on the next UpdateKlassen.
                dataGridView1.RowHeadersWidth = m_rowHeaderMode == RowHeaderMode.Pick ? 15 : 50;
            }
        }

        [Description("Display remaining ('RestKlasse') row.")]
        [DefaultValue(true)]
        public bool ShowRestKlasse
        {
            get { return m_showRestKlasse; }
            // Rebuilds the rows right away, since the row offset of every class changes.
            set { m_showRestKlasse = value; UpdateKlassen(); }
        }

        [Description("Display description column.")]
        [DefaultValue(true)]
        public bool ShowBezeichnung
        {
            get { return m_showBezeichnung; }
            // Only shows or hides the column; labels are written into the cells whether it is
            // visible or not.
            set { m_showBezeichnung = value; ColumnBezeichnung.Visible = m_showBezeichnung; }
        }

        [Description("Display distribution ('Verteilung') column.")]
        [DefaultValue(false)]
        public bool ShowVerteilung
        {
            get { return m_showVerteilung; }
            set { m_showVerteilung = value; ColumnVerteilung.Visible = m_showVerteilung; }
        }

        /// <summary>
        /// Which occupancy columns are shown: the number ('Belegung'), the bar ('Verteilung') or both.
        /// </summary>
        [Description("Display cases ('Belegung') column.")]
        [DefaultValue(BriveVik.Classify.WinForms.UI.ShowBelegungModes.ValueOnly)]
        public BriveVik.Classify.WinForms.UI.ShowBelegungModes ShowBelegung
        {
            get { return m_showBelegung; }
            set
            {
                m_showBelegung = value;
                // ValueOnly and both combined modes show the count column; BarOnly and both
                // combined modes show the bar; any other value hides both.
                bool showValue = value == BriveVik.Classify.WinForms.UI.ShowBelegungModes.ValueOnly
                    || value == BriveVik.Classify.WinForms.UI.ShowBelegungModes.BarAndValueCombined
                    || value == BriveVik.Classify.WinForms.UI.ShowBelegungModes.BarAndValueSeparated;
                bool showBar = value == BriveVik.Classify.WinForms.UI.ShowBelegungModes.BarOnly
                    || value == BriveVik.Classify.WinForms.UI.ShowBelegungModes.BarAndValueCombined
                    || value == BriveVik.Classify.WinForms.UI.ShowBelegungModes.BarAndValueSeparated;
                ColumnBelegung.Visible = showValue;
                // Set through ShowVerteilung so m_showVerteilung stays in step with the bar
                // column.
                ShowVerteilung = showBar;
            }
        }

        [Description("Allow editing colors by doubleclicking the box.")]
        [DefaultValue(true)]
        public bool AllowEditColors
        {
            get { return m_allowEditColors; }
            set { m_allowEditColors = value; }
        }

        [Description("Allow gaps between classes when editing manually.")]
        [DefaultValue(true)]
        public bool AllowGaps
        {
            get { return m_allowGaps; }
            // When false, CellValueChanged also moves the adjacent class's touching bound, so
            // edited classes stay contiguous.
            set { m_allowGaps = value; }
        }

        /// <summary>
        /// Controls whether the Von/Bis-Values will be shown formatted with FormatString from Klassifizierung or not.
        /// </summary>
        [Description("Zeigt die von/bis-Werte mit dem Format aus der Klassifizierung an, statt die vollständigen Werte anzuzeigen.")]
        [DefaultValue(false)]
        public bool ShowFormattedVonBis
        {
            get { return m_showFormattedVonBis; }
            set { m_showFormattedVonBis = value; }
        }

        /// <summary>
        /// Evaluated lazily; SaveSelectedRows fixes it into a list before the rows are cleared.
        /// </summary>
        private IEnumerable<int> SelectedRowIndices { get { return this.dataGridView1.SelectedRows.Cast<DataGridViewRow>().Select(_r => _r.Index); } }
        List<int> m_savedSelectedRows;
        System.Drawing.Point m_savedActiveCell = new System.Drawing.Point();
        
        /// <summary>
        /// Indices rather than rows are saved, because UpdateKlassen throws the old row objects
        /// away.
        /// </summary>
        private void SaveSelectedRows()
        {
            m_savedSelectedRows = SelectedRowIndices.ToList();
            m_savedActiveCell = this.dataGridView1.CurrentCellAddress;
        }

        /// <summary>
        /// Selects the saved indices again, each clamped to the last row: with row 7 saved and five
        /// rows left, row 4 is selected.
        /// </summary>
        private void RestoreSelectedRows()
        {
            if (m_savedSelectedRows == null)
                return;

            foreach (int i in m_savedSelectedRows)
            {
                dataGridView1.Rows[Math.Min(dataGridView1.RowCount - 1, i)].Selected = true;
            }

            // Cleared so a second call does nothing until the next save.
            m_savedSelectedRows = null;

            // The active cell is restored only if its column and row still exist.
            if (m_savedActiveCell.X >= 0 && m_savedActiveCell.X < dataGridView1.ColumnCount &&
                m_savedActiveCell.Y >= 0 && m_savedActiveCell.Y < dataGridView1.RowCount)
                dataGridView1.CurrentCell = dataGridView1.Rows[m_savedActiveCell.Y].Cells[m_savedActiveCell.X];
        }

        /// <summary>
        /// Adds one row through Rows.Add, so InitDataGridRow works on a row already in the grid;
        /// used for the rest class.
        /// </summary>
        protected void InsertKlasse(Werteklasse wk, bool isRestKlasse)
        {
            int row = dataGridView1.Rows.Add();
            DataGridViewRow r = dataGridView1.Rows[row];
            InitDataGridRow(r, row, wk, isRestKlasse);
        }

        /// <summary>
        /// Builds detached rows and adds them with one AddRange, which is cheaper than adding each
        /// row; n counts from 0 within this batch.
        /// </summary>
        protected void InsertKlassen(IEnumerable<Werteklasse> wks, bool isRestKlasse)
        {
            int row = 0;
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (Werteklasse wk in wks)
            {
                DataGridViewRow r = new DataGridViewRow();
                r.CreateCells(dataGridView1);
                InitDataGridRow(r, row++, wk, isRestKlasse);
                rows.Add(r);
            }
            dataGridView1.Rows.AddRange(rows.ToArray());
        }


        /// <summary>
        /// Fills one row from a Werteklasse; n is used only for the row number header.
        /// </summary>
        protected void InitDataGridRow(DataGridViewRow r, int n, Werteklasse wk, bool isRestKlasse)
        {
            if (m_rowHeaderMode == RowHeaderMode.Numbering)
            {
                if (!m_showRestKlasse)
                    n++;

                r.HeaderCell.Value = n.ToString();
            }

            // The tag is shown only if the column has a value type, CustomTagType is set, the
            // class has a tag and its type matches.
            bool customTagOkay = r.Cells[ColumnBild.Index].ValueType != null;
            customTagOkay &= CustomTagType != null && wk.Tag != null &&
                LTComponentHelper.MatchType(wk.Tag.GetType(), CustomTagType);

            if (customTagOkay)
            {
                r.Cells[ColumnBild.Index].Value = wk.Tag;
            }

            r.Cells[ColumnFarbe.Index].Value = wk.farbe;
            r.Cells[ColumnSize.Index].Value = wk.Symbolsize;
            // A null bound is shown as m_offeneKlassengrenze; other bounds go through
            // FormatVonBis.
            r.Cells[ColumnVon.Index].Value = 
                wk.von == null ? m_offeneKlassengrenze :
                FormatVonBis(wk.von);
            r.Cells[ColumnVon.Index].ReadOnly = isRestKlasse;
            r.Cells[ColumnBis.Index].Value = 
                wk.bis == null ? m_offeneKlassengrenze :
                FormatVonBis(wk.bis);
            r.Cells[ColumnBis.Index].ReadOnly = isRestKlasse;
            // Placeholder count and sum until the deferred UpdateBelegungen fills in real values.
            r.Cells[ColumnBelegung.Index].Value = "0";
            r.Cells[ColumnSumme.Index].Value = 0.0;
            r.Cells[ColumnBezeichnung.Index].Value = wk.bezeichnung;

            // The rest class's bounds cannot be edited, and the grey style marks that.
            if (isRestKlasse)
                r.Cells[ColumnVon.Index].Style = r.Cells[ColumnBis.Index].Style = readOnlyCellStyle;

            // Every other method finds a row's class through this Tag.
            r.Tag = wk;
            // A row not yet in the grid is unselected anyway (Mono refuses Selected on it).
            if (r.Index >= 0)
                r.Selected = false;
        }

        /// <summary>
        /// Nesting counter: while above zero, UpdateKlassen returns at once and CellValueChanged
        /// ignores changes.
        /// </summary>
        int m_nUpdating;
        /// <summary>
        /// While above zero, UserDeletingRow does not forward deletions; raised here while
        /// UpdateKlassen clears the rows.
        /// </summary>
        int m_nDeletingRows;
        /// <summary>
        /// Rebuilds all rows from the Klassifizierung, keeping selection, active cell and scroll
        /// position where possible.
        /// </summary>
        public void UpdateKlassen()
        {
            if (m_nUpdating > 0)
                return;
            m_nUpdating++;

            try
            {
                // The old selected rows are kept so their classes can be reselected later by
                // matching Tag references.
                var selectedRows = dataGridView1.SelectedRows;
                SaveSelectedRows();
                int firstVisible = dataGridView1.FirstDisplayedScrollingRowIndex;

                m_nDeletingRows++;
                try
                {
                    // Discards an edit in progress so it is not committed into a row that is about
                    // to be removed.
                    dataGridView1.CancelEdit();
                    dataGridView1.Rows.Clear();
                }
                finally
                {
                    m_nDeletingRows--;
                }

                if (m_klassifizierung == null)
                    return;
                if (m_klassifizierung.Count == int.MaxValue)
                    return;

                // String data is left-aligned, all other data right-aligned, in both bound
                // columns.
                vonBisCellStyle.Alignment = (m_klassifizierung.DataType == typeof(string))
                    ? DataGridViewContentAlignment.MiddleLeft : DataGridViewContentAlignment.MiddleRight;
                if (m_showRestKlasse)
                    InsertKlasse(m_klassifizierung.Restklasse, true);
                InsertKlassen(m_klassifizierung.Klassen, false);

                // Reselects new rows whose Tag is the same class object as an old selected row.
                foreach (DataGridViewRow or in selectedRows)
                {
                    foreach (DataGridViewRow nr in dataGridView1.Rows)
                    {
                        if (or.Tag == nr.Tag)
                            nr.Selected = true;
                    }
                }

                // Blanks the count and sum cells and queues the real counting.
                UpdateBelegungenDelayed();
                LastInsertedRows = new List<DataGridViewRow>();
                foreach (DataGridViewRow r in this.dataGridView1.Rows)
                {
                    LastInsertedRows.Add(r);
                }
                RestoreSelectedRows();

                // The scroll position is restored only when it was past row 0 and that row still
                // exists.
                if (firstVisible < dataGridView1.RowCount && firstVisible > 0)
                    this.dataGridView1.FirstDisplayedScrollingRowIndex = firstVisible;
            }
            finally
            {
                m_nUpdating--;
            }
        }

        public bool AddSumPercents {get;set;}
        public bool AllowShowSum {get;set;}

        /// <summary>
        /// The sum column appears only when allowed, outside Diskret mode, for a primitive data
        /// type, and when the feature set is at least Version201.
        /// </summary>
        private bool ShowColumnSumme()
        {
            bool b= AllowShowSum && m_mode != EditKlassenListModes.Diskret && m_klassifizierung != null && m_klassifizierung.DataType.IsPrimitive && m_klassifizierung.DataType != typeof(string);
            return b && Features.FeatureSet >= (FeatureSets)FeatureSet.Version201;
        }

        private void UpdateBelegungenDelayed()
        {
            // delayed call (falls das noch Zeit hat): das Aktualisieren der Tabelle hat wirkliche 
            // Auswirlung auf die Performance, wird ggf. unterdrückt bei der Entgegennahme von Ereignissen 
            // (z.Q: gedrücktgehaltene Pfeiltasten)

            if (m_daten == null || (m_klassifizierung.Count <= 0) || m_klassifizierung.Klassenlos)
                return;

            // Blanked at once so old counts are not shown while the recount waits in the queue.
            for (int i = dataGridView1.Rows.Count - 1; i >= 0; i--)
            {
                dataGridView1.Rows[i].Cells[ColumnBelegung.Index].Value = "";
                dataGridView1.Rows[i].Cells[ColumnSumme.Index].Value = "";
            }

            // The same method delegate is removed again in Dispose.
            Deferrer.EnqueueDeferredAction(UpdateBelegungen, Deferrer.Priority.Low);
        }

        /// <summary>
        /// Counts the data values per class, sums them, and draws each row's distribution bar.
        /// </summary>
        private void UpdateBelegungen()
        {
            if (m_daten == null || (m_klassifizierung.Count <= 0) || m_klassifizierung.Klassenlos)
                return;

            // Runs only when the grid holds one row per class plus the rest row; rows rebuilt to
            // another count in the meantime are left alone.
            if (dataGridView1.Rows.Count != m_klassifizierung.Count + 1)
                return;

            IEnumerator e = m_daten.GetEnumerator();
            int[] counts = new int[dataGridView1.Rows.Count];
            double[] sums = new double[dataGridView1.Rows.Count];
            double sum = 0;

            int numData = 0;
            ColumnSumme.Visible = ShowColumnSumme();
            bool summeVisible = ColumnSumme.Visible;

            while (e.MoveNext())
            {
                // With the rest row shown, indices shift by one, so an index of -1 lands in row 0,
                // the rest class; without it, -1 values are not counted.
                int r = m_klassifizierung.AnalyseIndex(e.Current);
                if (m_showRestKlasse)
                    r++;

                if (r > -1)
                {
                    counts[r]++;

                    double v;
                    // Values that do not convert to double are still counted, just not summed.
                    if (summeVisible && LTConvert.TryToDouble(e.Current, out v))
                    {
                        sums[r] += v; sum += v;
                    }
                }

                // Every value is counted here, including those in no row, so bars are shares of
                // all data.
                numData++;
            }

            ((ISupportInitialize)dataGridView1).BeginInit();
            try
            {
                for (int i = dataGridView1.Rows.Count - 1; i >= 0; i--)
                {
                    dataGridView1.Rows[i].Cells[ColumnBelegung.Index].Value = counts[i].ToString();
                    // With sums of 12.5 and 50 in total, a row reads like "12.5 (25.0%)" in the
                    // FormatString's format; with a total of 0 or no percentages only the sum is
                    // shown.
                    string sumTextContent =
                        AddSumPercents && sum != 0 ? string.Format("{0} ({1:0.0}%)", sums[i].ToString(this.Klassifizierung.FormatString), (sums[i]*100)/sum)
                        : string.Format("{0}", sums[i]);
                    dataGridView1.Rows[i].Cells[ColumnSumme.Index].Value = sumTextContent;

                    DataGridViewImageCell c = dataGridView1.Rows[i].Cells[ColumnVerteilung.Index] as DataGridViewImageCell;

                    // Bar width is the row's share of the cell width, rounded: a 100-pixel cell
                    // with 3 of 8 values gives 100 * 3 / 8 + 0.5, so 38 pixels, never below 1.
                    int width = (int)((float)c.Size.Width * counts[i] / (float)numData + 0.5);
                    int height = c.ContentBounds.Height - 1;
                    // Empty classes get a 1x1 bitmap in the control color, so no bar is visible.
                    c.Value = counts[i] > 0 ? CellBitmapCreator.CreateBitmap(Color.Blue, width > 0 ? width : 1,
                        height > 0 ? height : 1)
                    : CellBitmapCreator.CreateBitmap(SystemColors.Control, 1, 1);
                }
            }
            finally
            {
                ((ISupportInitialize)dataGridView1).EndInit();
            }
        }

        public bool HasSelection()
        {
            return dataGridView1.SelectedRows.Count > 0;
        }

        public int GetSelectedItem()
        {
            if (!HasSelection())
                return -1;

            // This is a grid row index, which counts the rest row when it is shown.
            return dataGridView1.SelectedRows[0].Index;
        }

        public int GetInsertedKlassen()
        {
            // Counts grid rows, including the rest row when it is shown.
            return dataGridView1.Rows.Count;
        }

        public DataGridView DataGridView { get { return dataGridView1; } }

        public IEnumerable Daten
        {
            get { return m_daten; }
            set
            {
                // Rebuilds the rows, which also queues a recount of the new data.
                m_daten = value;
                UpdateKlassen();
            }
        }

        private void timerForManualEditEvent_Tick(object sender, EventArgs e)
        {
            // Stops the designer's 200 ms timer first so it cannot raise the event a second time.
            timerForManualEditEvent.Stop();
            try
            {
                // Raised deferred (RaiseManuallyEditedKlassenlisteThreaded), so rapid edits raise the
                // event only once. Exceptions from handlers are swallowed.
                ManuallyEditedKlassenliste(this, EventArgs.Empty);
            }
            catch { }
        }

        private void RaiseManuallyEditedKlassenlisteThreaded()
        {
            // With no subscribers nothing is queued.
            if (ManuallyEditedKlassenliste == null)
                return;

            // Raised once the program is idle again, before the edit is recorded as a step on the
            // pages (which it joins); rapid edits raise it once.
            BriveVik.Common.Deferrer.EnqueueDeferredAction(() => timerForManualEditEvent_Tick(this, EventArgs.Empty));
        }

        /// <summary>
        /// 1 when the rest class occupies row 0, otherwise 0.
        /// </summary>
        private int FirstWeteklasseRowIndex
        {
            get
            {
                if (!m_showRestKlasse)
                    return 0;
                return 1;
            }
        }

        /// <summary>
        /// Linear search through the rows' Tags using Equals; -1 when no row holds the class.
        /// </summary>
        private int GetRow(Werteklasse wk)
        {
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                if (wk.Equals(dataGridView1.Rows[i].Tag))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Setzt eigene Fehlermeldungen
        /// </summary>
        private void SetCellErrors()
        {
            // Reset
            for (var i = 1; i < dataGridView1.RowCount; i++)
            {
                for (var j = 0; j < dataGridView1.Columns.Count; j++)
                {
                    dataGridView1.Rows[i].Cells[j].ErrorText = "";
                }
            }

            // Counters of classes with an open von and with an open bis; only the second and later
            // ones get a message.
            int nUpToNumberMoreOffen = 0;
            int nLowNumberMoreOffen = 0;

            // Von und bis Min/max
            for (var i = 1; i < dataGridView1.RowCount; i++)
            {
                var wk = (Werteklasse)dataGridView1.Rows[i].Tag;
                // A von greater than its bis marks both cells, e.g. von 20 and bis 10.
                if (wk.von != null && wk.bis != null && wk.von.CompareTo(wk.bis) > 0)
                {
                    string s = string.Format(localizedTextErrFormatMinMaxVertauscht.Value, ColumnVon.HeaderText, ColumnBis.HeaderText);
                    dataGridView1.Rows[i].Cells[ColumnVon.Index].ErrorText = s;
                    dataGridView1.Rows[i].Cells[ColumnBis.Index].ErrorText = s;
                }
                if (wk.von == null)
                    nUpToNumberMoreOffen++;
                if (wk.bis == null)
                    nLowNumberMoreOffen++;
                // With open von in rows 1 and 3, only row 3's von cell is marked.
                if (nUpToNumberMoreOffen > 1)
                    dataGridView1.Rows[i].Cells[ColumnVon.Index].ErrorText = localizedTextMehrereUntenOffene;
                if (nLowNumberMoreOffen > 1)
                    dataGridView1.Rows[i].Cells[ColumnBis.Index].ErrorText = localizedTextMehrereObenOffene;
            }

            // A sorted copy, so the Klassifizierung's own order is untouched.
            var al = new List<Werteklasse>(Klassifizierung.Klassen);
            al.Sort(delegate(Werteklasse a, Werteklasse b)
                        {
                            return LTGeneralKeyComparer.Instance.Compare(a.von, b.von);
                        });
            // last holds the furthest bis seen so far and last_bis_cell its cell: for [0,10],
            // [5,8], [9,12] last stays 10, so both later classes are marked as overlapping the
            // first.
            IComparable last = null;
            DataGridViewCell last_bis_cell = null;
            for (int i = 0; i < al.Count; i++)
            {
                try
                {
                    Werteklasse k = al[i];
                    if (last != null && last.CompareTo(k.von) > 0)
                    {
                        last_bis_cell.ErrorText = string.Format(localizedTextErrFormatUeberlapptKlasseX.Value, k.ToString());
                        dataGridView1.Rows[GetRow(k)].Cells[ColumnVon.Index].ErrorText =
                            string.Format(localizedTextErrFormatUeberlapptKlasseX.Value, dataGridView1.Rows[last_bis_cell.RowIndex].Tag.ToString());
                    }

                    if (last == null || last.CompareTo(k.bis) < 0)
                    {
                        last_bis_cell = dataGridView1.Rows[GetRow(k)].Cells[ColumnBis.Index];
                        last = k.bis;
                    }

                    // Neighbours in von order with equal von and equal bis are marked identical.
                    if (i > 0 && object.Equals(k.von, al[i - 1].von) && object.Equals(k.bis, al[i - 1].bis))
                    {
                        last_bis_cell.ErrorText = string.Format(localizedTextErrFormatIdentischZuKlasseX.Value, k.ToString());
                        dataGridView1.Rows[GetRow(k)].Cells[ColumnVon.Index].ErrorText =
                            string.Format(localizedTextErrFormatIdentischZuKlasseX.Value, al[i - 1].ToString());
                    }
                }
                catch (Exception e) { TraceHelper.TraceError(e, true); }
            }
        }

        /// <summary>
        /// Steps -1 when sorting is allowed and the grid is sorted descending by Von or Bis, so the
        /// next class by value is the row above; otherwise +1.
        /// </summary>
        private int GetSortInkrement()
        {
            int incr = 1;
            if (AllowSortColumns)
            {
                if (dataGridView1.SortOrder == SortOrder.Descending)
                {
                    if (dataGridView1.SortedColumn == ColumnVon || dataGridView1.SortedColumn == ColumnBis)
                    {
                        incr = -1;
                    }
                }
            }
            return incr;
        }

        /// <summary>
        /// A class with an open bis has no next class; row 0 is never returned as a neighbour.
        /// </summary>
        private Werteklasse GetNextKlasse(Werteklasse wk)
        {
            if (wk.bis == null)
                return null;

            int row = GetRow(wk);
            int next_row = row + GetSortInkrement();
            if (next_row <= 0 || next_row >= dataGridView1.RowCount)
                return null;

            Werteklasse n = (Werteklasse)dataGridView1.Rows[next_row].Tag;
            return n;
        }

        /// <summary>
        /// A class with an open von has no previous class; row 0 is never returned as a neighbour.
        /// </summary>
        private Werteklasse GetPrevKlasse(Werteklasse wk)
        {
            if (wk.von == null)
                return null;

            int row = GetRow(wk);
            int previous_row = row - GetSortInkrement();
            if (previous_row <= 0 || previous_row >= dataGridView1.RowCount)
                return null;

            Werteklasse n = (Werteklasse)dataGridView1.Rows[previous_row].Tag;
            return n;
        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dataGridView1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
        }

        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click on the row header switches to keystroke or F2 editing and ends any open
            // edit, so the click only selects rows.
            if (e.ColumnIndex == -1)
            {
                dataGridView1.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
                if (dataGridView1.IsCurrentCellInEditMode)
                {
                    dataGridView1.EndEdit();
                }
            }
            else
            {
                // edit the cell at once:
                dataGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
                // false opens the editor without selecting all of the cell text.
                dataGridView1.BeginEdit(false);
            }
        }

        /// <summary>
        /// Writes an edited cell back into its Werteklasse, then raises change events, recounts and
        /// revalidates as each column needs.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            DataGridViewCell cell = ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex];

            Werteklasse wk = (Werteklasse)dataGridView1.Rows[cell.RowIndex].Tag;
            // Only user edits pass; cells set by code, such as a neighbour's bound below, are not
            // in edit mode and stop here, which keeps this handler from recursing.
            if (!cell.IsInEditMode)
                return;
            if (wk == null)
                return;

            if (m_nUpdating > 0)
            {
                return;
            }

            if (cell.ColumnIndex == ColumnVon.Index)
            {
                try
                {
                    // Unchanged text is no change: "5" over a von of 5, or "..." over an open von.
                    if ((cell.Value != null && wk.von != null && cell.Value.ToString() == wk.von.ToString()) ||
                        (cell.Value != null && cell.Value.ToString() == "..." && wk.von == null))
                        return;

                    // Taken before von changes, so a class whose von was open has no neighbour to
                    // adjust.
                    var prev_wk = GetPrevKlasse(wk);

                    // An open token, empty text or null makes von open; other text is converted to
                    // the data type, and a failed conversion leaves von unchanged and sets the
                    // error text.
                    if (cell.Value == null || cell.Value is DBNull || IsOffen(cell.Value.ToString()))
                        wk.von = null;
                    else
                        wk.von = (IComparable)Convert.ChangeType(cell.Value, Klassifizierung.DataType);

                    cell.ErrorText = "";
                    // With gaps disallowed, the previous class's bis follows the new von, both in
                    // the class and in its cell.
                    if (!m_allowGaps && prev_wk != null)
                    {
                        prev_wk.bis = wk.von;
                        ((DataGridView)sender).Rows[GetRow(prev_wk)].Cells[ColumnBis.Index].Value = cell.Value;
                    }

                    RaiseManuallyEditedKlassenlisteThreaded();
                    UpdateBelegungenDelayed();
                    SetCellErrors();
                }
                catch
                {
                    cell.ErrorText = localizedTextErrVon;
                }
            }
            else if (cell.ColumnIndex == ColumnBis.Index)
            {
                try
                {
                    if ((cell.Value != null && wk.bis != null && cell.Value.ToString() == wk.bis.ToString()) ||
                        (cell.Value != null && cell.Value.ToString() == "..." && wk.bis == null))
                        return;

                    // Mirrors the von branch: the next class is looked up before bis changes, and
                    // its von follows when gaps are disallowed.
                    var next_wk = GetNextKlasse(wk);

                    if (cell.Value == null || cell.Value is DBNull || IsOffen(cell.Value.ToString()))
                        wk.bis = null;
                    else
                        wk.bis = (IComparable)Convert.ChangeType(cell.Value, Klassifizierung.DataType);

                    cell.ErrorText = "";
                    if (!m_allowGaps && next_wk != null)
                    {
                        next_wk.von = wk.bis;
                        ((DataGridView)sender).Rows[GetRow(next_wk)].Cells[ColumnVon.Index].Value = cell.Value;
                    }

                    RaiseManuallyEditedKlassenlisteThreaded();
                    UpdateBelegungenDelayed();
                    SetCellErrors();
                }
                catch
                {
                    cell.ErrorText = localizedTextErrBis;
                }
            }
            else if (cell.ColumnIndex == ColumnBezeichnung.Index)
            {
                // A null value always counts as a change and stores an empty label.
                if (cell.Value == null ||
                    wk.bezeichnung != cell.Value.ToString())
                {
                    wk.bezeichnung = cell.Value == null || cell.Value is DBNull ? "" : cell.Value.ToString();

                    // A label change raises Changed but not ManuallyEditedKlassenliste.
                    Klassifizierung.RaiseChanged();
                }
            }
            else if (cell.ColumnIndex == ColumnFarbe.Index && ColumnFarbe.Visible)
            {
                var bNew = cell.Value as Brush;

                // A brush that compares equal to the current one is no change.
                if (CommonBrushComparer.Instance.Compare(wk.farbe, bNew) == 0)
                    return;

                // The color and its FarbeExplizit flag are set inside BeginInit and EndInit, and
                // Changed is raised once after both.
                Klassifizierung.BeginInit();
                wk.farbe = (Brush)cell.Value;
                wk.FarbeExplizit = true;
                Klassifizierung.EndInit();
                Klassifizierung.RaiseChanged();
                RaiseExplizitFlagChanged();
            }
            else if (cell.ColumnIndex == ColumnBild.Index && ColumnBild.Visible)
            {
                // Stored without raising any change event.
                wk.Tag = cell.Value;
            }
            else if (cell.ColumnIndex == ColumnSize.Index && ColumnSize.Visible)
            {
                double valueNew;

                // An emptied cell stores size 0 and clears its error text.
                if (cell.Value == null || cell.Value is DBNull)
                {
                    valueNew = 0.0;
                    cell.ErrorText = "";
                }
                else
                    valueNew = Convert.ToDouble(cell.Value);

                // Mono's grid commits the cell also when nothing was typed (when the list is first
                // shown or left), parsed back from its text at float precision: that is no change.
                if (wk.Symbolsize == valueNew || (dataGridView1.EditingControl as IDataGridViewEditingControl)?.EditingControlValueChanged == false)
                    return;

                // As with color, the size and its SymbolsizeExplizit flag are set between
                // BeginInit and EndInit before Changed is raised.
                Klassifizierung.BeginInit();
                wk.Symbolsize = valueNew;
                wk.SymbolsizeExplizit = true;
                Klassifizierung.EndInit();
                Klassifizierung.RaiseChanged();
                RaiseExplizitFlagChanged();
            }
        }

        /// <summary>
        /// Having any handler keeps the grid from showing its default error dialog; the error is
        /// dropped.
        /// </summary>
        private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs evt)
        {
        }

        /// <summary>
        /// The grid never removes a row itself: the removal goes to RemoveSelectedWerteklassen and
        /// the grid's own deletion is cancelled.
        /// </summary>
        private void dataGridView1_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Calls made while rows are cleared in UpdateKlassen, or while the handler below runs,
            // are not forwarded.
            if (m_nDeletingRows > 0)
                return;
            m_nDeletingRows++;

            try
            {
                var handler = this.RemoveSelectedWerteklassen;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            finally
            {
                m_nDeletingRows--;
            }

            e.Cancel = true;
        }


        /// <summary>
        /// Carries no row data; handlers read the selection through HasSelection, GetSelectedItem
        /// or DataGridView.
        /// </summary>
        public event EventHandler RemoveSelectedWerteklassen;

        private void dataGridView1_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposes the designer's components, including the timer and the localized texts.
                if (components != null)
                {
                    components.Dispose();
                }
                m_dragDropSupport.Dispose();
                // A recount still queued would run on the disposed list, whose owner has taken its classes away.
                Deferrer.RemoveDeferredAction(UpdateBelegungen);
                // Dropping subscribers releases their references from this control.
                ManuallyEditedKlassenliste = null;
                RemoveSelectedWerteklassen = null;
            }
            base.Dispose(disposing);
        }
    }
}
