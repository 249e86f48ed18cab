/*
 * Keeps a CommandZuordnungslisteErfassen and the page's controls in step and shows a live preview
 * of what the command produces. Property setters and control handlers write settings into the
 * shared _command and then ask for a preview, which is queued through Deferrer unless it is
 * requested as immediate. The immediate preview runs the command into a fresh EMDataSource, shows
 * it in the output grid, feeds it to the match statistic, and flags input rows whose target value
 * appears in no output row. The selection handlers link the two grids, guarded by a counter
 * against re-entry, and _disposing stops all UI work once teardown starts.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Data.Common;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.ZuordnungslisteErfassen
{
    public partial class PageZuordnungslisteErfassen : Common.Controls.Wizard.WizardPage
    {
        /// <summary>
        /// Set at the start of Dispose. Setters still write into the command after that, but they
        /// skip control updates, and UpdatePreview returns at once.
        /// </summary>
        bool _disposing = false;
        /// <summary>
        /// Replaced through WorkingCommand. Everything the page edits or previews goes through this
        /// one instance.
        /// </summary>
        CommandZuordnungslisteErfassen _command;

        public PageZuordnungslisteErfassen()
        {
            // Created before InitializeComponent, so the handlers and property getters never meet
            // a null command.
            _command = new CommandZuordnungslisteErfassen();
            InitializeComponent();
            this.dataGridViewAusgabe.DefaultDataError();
            this.dataGridViewEingabe.DefaultDataError();

            // AvailableDelimiters is a '|'-separated list, as the designer value shows, so
            // StringBis is appended as one more choice.
            comboBoxIntervallDelimiter.AvailableDelimiters += "|"+ CommandZuordnungslisteErfassen.StringBis;
            // Union adds StringBis to the current choice without duplicating it if it is already
            // chosen.
            comboBoxIntervallDelimiter.ChoosenDelimiters = comboBoxIntervallDelimiter.ChoosenDelimiters.Union(new[] {CommandZuordnungslisteErfassen.StringBis}).ToArray();
            ApplyAutoScaleModeFont(typeof(PageZuordnungslisteErfassen));
        }

        protected override void Dispose(bool disposing)
        {
            // Set first so that no preview or control update starts during the teardown below.
            _disposing = true;

            // Drops a queued preview, so it cannot run against controls that are being disposed.
            Deferrer.RemoveDeferredAction(UpdatePreviewImediate);

            // Releases the last preview result, which the output grid holds.
            if (disposing)
                DisposeTempDs();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }


        protected override System.Windows.Forms.AutoScaleMode DefaultAutoScaleMode
        {
            get
            {
                return System.Windows.Forms.AutoScaleMode.Inherit;
            }
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            // Resizes over all cells, not just the displayed ones, for data that was assigned
            // before the page was loaded.
            if( this.dataGridViewEingabe?.DataSource != null )
                this.dataGridViewEingabe.AutoResizeColumns(System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells);
            if( this.dataGridViewAusgabe?.DataSource != null )
                this.dataGridViewAusgabe.AutoResizeColumns(System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells);

        }

        public override System.Drawing.Size MinimumSize
        {
            get
            {
                // Passes the fixed minimum of 504 x 442 to the shared size helper.
                return Common.Controls.Containers.PreferredSizeCalculations.CalcMinimumSizeFixed(this, new System.Drawing.Size(504, 442));
            }
        }

        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            // Passes the fixed preferred size of 800 x 506, together with the proposed size, to
            // the shared size helper.
            return Common.Controls.Containers.PreferredSizeCalculations.CalcPreferredSizeFixed( this, new System.Drawing.Size(800, 506), proposedSize );
        }

        #region Properties

        /// <summary>
        /// Holt oder setzt das verwendete Command/
        /// </summary>
        public CommandZuordnungslisteErfassen WorkingCommand
        {
            get { return _command; }
            set
            {
                // A null command is rejected before anything is replaced.
                if( value == null )
                    throw new ArgumentNullException();

                _command = value;
                if( _disposing )
                    return;

                // DataSource is set before the column names, because it fills the column combos
                // that ColFromName and ColToName search by name. Each of these setters also writes
                // its value back into the same command.
                DataSource = _command.DataSource;
                ColFromName = _command.ColFromName;
                ColToName = _command.ColToName;
                checkBoxAllowPrefixes.Checked = _command.AllowPrefixes;
                checkBoxLike.Checked = _command.AllowLikeSyntax;
                comboBoxIntervallDelimiter.ChoosenDelimiters = _command.IntervalDelimiters;
                comboBoxListDelimiter.ChoosenDelimiters = _command.ListDelimiters;
                // A null or empty ZuordnungListDelimiters counts as zero, so the box is ticked
                // only when at least one delimiter exists. If the check state changes, its handler
                // rewrites ZuordnungListDelimiters from the list-delimiter chooser.
                checkBoxAuchZuordnungSplitten.Checked = (_command.ZuordnungListDelimiters?.Length ?? 0) >= 1;

                matchStatistikZuordnung.TargetTable = _command.LogicalLayer;

                UpdatePreview();
            }
        }

        bool _allowEditColumns = true;
        /// <summary>
        /// The field's initial value matches this default, so the column panel starts out visible.
        /// </summary>
        [global::System.ComponentModel.DefaultValue(true)]
        public bool AllowEditColumns
        {
            get
            {
                return _allowEditColumns;
            }
            set
            {
                // An unchanged value returns early and causes no relayout.
                if (_allowEditColumns == value)
                    return;

                _allowEditColumns = value;

                panelSpalten.Visible = _allowEditColumns;
                // Hiding or showing the column panel changes how tall the options must be. The new
                // height is the preferred height at the current width.
                panelOptionen.Height = panelOptionen.GetPreferredSize(new System.Drawing.Size(Width, 20)).Height;
            }
        }
        /// <summary>
        /// Setzt oder holt die Zuordnung-Tabelle.
        /// </summary>
        public object DataSource
        {
            get { return _command.DataSource; }
            set
            {
                // The value is stored in the command even during disposal. Only the control
                // updates are skipped.
                _command.DataSource = value;
                if (_disposing)
                    return;

                dataGridViewEingabe.DataSource = DataSource;
                dataGridViewEingabe.AutoResizeColumns(System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells);

                // The raw value goes to the input grid, while its converted form supplies the
                // column list. Both combos get the same list, and a null conversion leaves them
                // with none.
                var ds = value.ToDataSource();
                comboVonSpalte.DataSource = ds?.Columns;
                comboNachSpalte.DataSource = ds?.Columns;
                UpdatePreview();
            }
        }

        public ILogicalLayer LogicalLayer
        {
            get { return _command.LogicalLayer; }
            set
            {
                // No _disposing check is needed here, because UpdatePreview returns during
                // disposal.
                _command.LogicalLayer = value;
                UpdatePreview();
            }
        }

        /// <summary>
        /// Setzt oder holt die Quell-Spalte.
        /// </summary>
        public string ColFromName
        {
            get { return _command.ColFromName; }
            set
            {
                _command.ColFromName = value;

                if (_disposing)
                    return;

                // Selects the item whose Name equals the stored name. If no item matches, the
                // selection stays as it is, and if several match, the last one wins.
                if (this.comboVonSpalte.DataSource != null)
                {
                    foreach (Column c in this.comboVonSpalte.DataSource)
                    {
                        if (c.Name == _command.ColFromName)
                            this.comboVonSpalte.SelectedItem = c;
                    }
                }
                UpdatePreview();
            }
        }

        /// <summary>
        /// Setzt oder holt die Ziel-Spalte.
        /// </summary>
        public string ColToName
        {
            get { return _command.ColToName; }
            set
            {
                _command.ColToName = value;
                if (_disposing)
                    return;

                // Finds the target column by name in the column list, in the same way as
                // ColFromName does.
                if (this.comboNachSpalte.DataSource != null)
                {
                    foreach (Column c in this.comboVonSpalte.DataSource)
                    {
                        if (c.Name == _command.ColToName)
                            this.comboNachSpalte.SelectedItem = c;
                    }
                }
                UpdatePreview();
            }
        }

        #endregion

        /// <summary>
        /// Detaches the grid before disposing its old source, so the grid never holds a disposed
        /// object. It does nothing when no result is shown.
        /// </summary>
        void DisposeTempDs()
        {
            var ds = this.dataGridViewAusgabe.DataSource;
            if (ds == null)
                return;

            this.dataGridViewAusgabe.DataSource = null;

            (ds as IDisposable)?.Dispose();
        }

        /// <summary>
        /// A parameterless method, so Deferrer can queue it and Dispose can remove it by the same
        /// delegate.
        /// </summary>
        void UpdatePreviewImediate()
        {
            UpdatePreview(false);
        }

        /// <summary>
        /// The default, delayed=true, only queues the work. Passing false builds the preview now,
        /// under a wait indicator.
        /// </summary>
        void UpdatePreview(bool delayed = true)
        {
            if (this._disposing)
                return;

            if (delayed)
            {
                Deferrer.EnqueueDeferredAction(UpdatePreviewImediate);
                return;
            }

            using (PleaseWait w = new PleaseWait(this))
            {
                _command.Update(null);

                EMDataSource emds = new EMDataSource();
                // A new result table for each run. The grid and the statistic switch to it below,
                // and the previous one is disposed.
                _command.ResultDataSource = emds;

                // Execution has to be finished here, because every step below reads emds.
                _command.ExecuteAsync(null).AssertCompleted();

                foreach (System.Windows.Forms.DataGridViewColumn gc in this.dataGridViewEingabe.Columns)
                {
                    if (gc.Name != ColFromName &&
                        gc.Name != ColToName)
                    {
                        // Columns other than the chosen source and target columns take the page's
                        // background colour. The two chosen columns keep the grid's normal cell
                        // colour, so they stand out.
                        gc.DefaultCellStyle.BackColor = BackColor;
                    }
                    else
                    {
                        gc.DefaultCellStyle.BackColor = this.dataGridViewEingabe.DefaultCellStyle.BackColor;
                    }
                }

                // The old result is disposed only now, just before the new one replaces it in the
                // grid.
                DisposeTempDs();

                this.dataGridViewAusgabe.DataSource = emds;
                this.dataGridViewAusgabe.AutoResizeColumns(System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells);

                matchStatistikZuordnung.SourceTable = emds;
                // The first output column is the key column. The selection handler also reads
                // Cells[0] of the output as the source value and Cells[1] as the target value.
                matchStatistikZuordnung.SourceKeyColumnName = emds.Columns[0].Name;

                matchStatistikZuordnung.CalcMatch();

                MarkErrors();
            }
        }

        /// <summary>
        /// Builds the set of non-empty target values found in the output. Each input row's target
        /// cell is split by ZuordnungListDelimiters when any are set, and the row gets the no-match
        /// error text unless at least one part is in the set. For example, with ";" as the
        /// delimiter, the cell "A;B" and an output containing "B", the row is not flagged. An empty
        /// cell is always flagged: split with RemoveEmptyEntries it gives no parts, and unsplit it
        /// gives "", which is never in the set.
        /// </summary>
        void MarkErrors()
        {

            var dgToCol = this.dataGridViewEingabe.Columns.Cast<System.Windows.Forms.DataGridViewColumn>().Where(_gc => _gc.Name == this.ColToName).FirstOrDefault();
            int dgToEColIdx = dgToCol == null ? -1 : this.dataGridViewEingabe.Columns.IndexOf(dgToCol);

            var dgToCol2 = this.dataGridViewAusgabe.Columns.Cast<System.Windows.Forms.DataGridViewColumn>().Where(_gc => _gc.Name == this.ColToName).FirstOrDefault();
            int dgToACol2Idx = dgToCol2 == null ? -1 : this.dataGridViewAusgabe.Columns.IndexOf(dgToCol2);


            if (dgToEColIdx < 0 || dgToACol2Idx < 0)
                return; // no column specified -> ok ;-)

            // Not to be shown
            this.dataGridViewEingabe.ShowEditingIcon = false;


            System.Collections.Generic.HashSet<string> treffer = new System.Collections.Generic.HashSet<string>();
            for (int rowidx = 0; rowidx < this.dataGridViewAusgabe.RowCount; rowidx++)
            {
                var val = this.dataGridViewAusgabe.Rows[rowidx].Cells[dgToACol2Idx].Value;
                if (val != null && val.ToString() != string.Empty)
                    treffer.Add(val.ToString());
            }

            for (int rowidx = 0; rowidx < this.dataGridViewEingabe.RowCount; rowidx++)
            {
                var val = this.dataGridViewEingabe.Rows[rowidx].Cells[dgToEColIdx].Value;
                string sval = val?.ToString() ?? string.Empty;
                string[] values = new string[] { sval };
                if( ( _command.ZuordnungListDelimiters?.Length ?? 0 ) >= 1 )
                    values = sval.Split( _command.ZuordnungListDelimiters, StringSplitOptions.RemoveEmptyEntries );

                if (!values.Any( _z=> treffer.Contains(_z)) )
                {
                    this.dataGridViewEingabe.Rows[rowidx].ErrorText = localizedTextHinweisKeinMatch.Value;
                }
                else
                {
                    this.dataGridViewEingabe.Rows[rowidx].ErrorText = string.Empty;
                }
            }
        }

        #region TypedEvents

        /// <summary>
        /// A null selection stores a null column name.
        /// </summary>
        private void comboVonSpalte_SelectedItemChanged(object sender, EventArgs e)
        {
            var c = this.comboVonSpalte.SelectedItem as Column;

            _command.ColFromName = c?.Name;

            UpdatePreview();
        }

        private void comboNachSpalte_SelectedItemChanged(object sender, EventArgs e)
        {
            var c = this.comboNachSpalte.SelectedItem as Column;

            _command.ColToName = c?.Name;

            UpdatePreview();
        }

        private void comboBoxListDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list delimiters are stored first, and SetZuordnungListDelimiters then copies the
            // same choice for splitting target cells.
            _command.ListDelimiters = comboBoxListDelimiter.ChoosenDelimiters.ToArray();
            SetZuordnungListDelimiters();
            UpdatePreview();
        }

        /// <summary>
        /// When the box is unticked, an empty array is stored. MarkErrors and the WorkingCommand
        /// setter treat a length of 0 as meaning no splitting.
        /// </summary>
        void SetZuordnungListDelimiters()
        {
            if( checkBoxAuchZuordnungSplitten.Checked )
                _command.ZuordnungListDelimiters = comboBoxListDelimiter.ChoosenDelimiters.ToArray();
            else
                _command.ZuordnungListDelimiters = new string[] { };
        }

        private void checkBoxAuchZuordnungSplitten_CheckStateChanged( object sender, EventArgs e )
        {
            SetZuordnungListDelimiters();
            UpdatePreview();
        }


        private void comboBoxIntervallDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            _command.IntervalDelimiters = comboBoxIntervallDelimiter.ChoosenDelimiters.ToArray();
            UpdatePreview();
        }

        private void checkBoxAllowPrefixes_CheckedChanged(object sender, EventArgs e)
        {
            _command.AllowPrefixes = checkBoxAllowPrefixes.Checked;
            UpdatePreview();
        }

        private void checkBoxLike_CheckedChanged(object sender, EventArgs e)
        {
            _command.AllowLikeSyntax = checkBoxLike.Checked;
            UpdatePreview();
        }

        #endregion

        #region Seltecion problems

        /// <summary>
        /// A re-entry counter. Clearing the selection in one grid raises SelectionChanged in the
        /// other, and this counter stops the two handlers from calling each other back and forth.
        /// </summary>
        int _preventUpdateSelection;

        private void dataGridViewAusgabe_SelectionChanged(object sender, EventArgs e)
        {
            if (_preventUpdateSelection > 0)
                return;
            _preventUpdateSelection++;
            try
            {
                this.dataGridViewEingabe.ClearSelection();
            }
            finally
            {
                _preventUpdateSelection--;
            }
        }

        /// <summary>
        /// Selects every output row whose target cell (Cells[1]) equals the input row's target
        /// value, as compared by object.Equals, and whose source cell (Cells[0]) is accepted by the
        /// parsed source pattern. It then scrolls to the first of these rows.
        /// </summary>
        private void dataGridViewEingabe_SelectionChanged(object sender, EventArgs e)
        {
            if (_preventUpdateSelection > 0)
                return;
            _preventUpdateSelection++;
            try
            {
                this.dataGridViewAusgabe.ClearSelection();

                if (this.dataGridViewEingabe.SelectedRows.Count == 0)
                    return;

                var selRow = this.dataGridViewEingabe.SelectedRows[0];
                var selRowIndex = selRow.Index;

                // The parser comes from the command, so the pattern is read with the command's
                // current settings.
                var parser = _command.CreateBausteinParser();
                var eingabeDs = DataSource.ToDataSource();
                // The output selection is already cleared, so when the conversion fails, nothing
                // ends up selected.
                if (eingabeDs == null)
                    return;

                var colVon = eingabeDs.Columns[ColFromName].PropertyDescriptor;
                var colTo = eingabeDs.Columns[ColToName].PropertyDescriptor;


                // The grid's row index is used directly as the data-source index, so this relies
                // on the grid showing rows in data-source order.
                var eingbeObj = eingabeDs[selRowIndex];
                var toVal = colTo.GetValue(eingbeObj);

                var sVon = colVon.GetValue(eingbeObj)?.ToString();
                // A null pattern cell matches no output row.
                if (sVon == null)
                    return;

                var tester = parser.Parse(sVon);
                int? idxToSelect = null;
                for (int rowidx = 0; rowidx < this.dataGridViewAusgabe.RowCount; rowidx++)
                {
                    var row = this.dataGridViewAusgabe.Rows[rowidx];

                    var colTo2 = row.Cells[1].Value;

                    if( object.Equals( colTo2, toVal ) )
                    {
                        var colVonVal = row.Cells[0].Value.ToString();

                        if(tester.Contains(colVonVal))
                        {
                            row.Selected = true;
                            if (!idxToSelect.HasValue)
                                idxToSelect = rowidx;
                        }
                    }
                }

                // An index of -1 means no rows are displayed, and scrolling is skipped in that
                // case.
                if( idxToSelect.HasValue && this.dataGridViewAusgabe.FirstDisplayedScrollingRowIndex != -1 )
                {
                    this.dataGridViewAusgabe.FirstDisplayedScrollingRowIndex = idxToSelect.Value;
                }
            }
            finally
            {
                _preventUpdateSelection--;
            }
        }
        #endregion
    }

}
