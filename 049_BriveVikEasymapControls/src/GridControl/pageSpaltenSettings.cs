/*
 * Shows the grid columns of the parent settings wizard in a checked list and lets the user toggle
 * visibility, reorder, rename, switch display handler, edit number formats and open extended
 * column settings. When the page is activated, UpdateColumns rebuilds the list from
 * GridControl.GridColumns and then calls lstSpalten_SelectedIndexChanged by hand. That handler
 * enables buttons, fills cmbDarstellung and requests statistics for a single selected column.
 * Statistics are computed in a deferred action and handed back through Invoke to SetStatistik,
 * which fills the labels. The flags m_SelectedIndexChanging and m_DarstellungChanging stop
 * handlers from reacting while the list or combobox is being refilled. Every page member casts
 * ParentWizard to frmSettings, so the page only works inside that form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using BriveVik.Common;
using System.Drawing;
using C1.Win.C1FlexGrid.Util;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Statistik;
using System.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Data.FormatSettings;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.Controls.GridControl
{
    public partial class PageSpaltenSettings : WizardPage
    {
        /// <summary>
        /// Static, so once Shift is held while any instance is constructed, it stays true for all
        /// later instances in the process.
        /// </summary>
        private static bool _ShowHiddenFeatures;
        /// <summary>
        /// InitializeComponent must run first because it creates imageList1, which InitImageList
        /// fills.
        /// </summary>
        public PageSpaltenSettings()
        {
            InitializeComponent();
            if (!_ShowHiddenFeatures && Control.ModifierKeys==Keys.Shift)
            {
                _ShowHiddenFeatures = true;
            }
            CaptionXamlImageDefinition = Common.Resources.Optionen;
            InitImageList();
        }

        /// <summary>
        /// Replaces the designer images with one fallback icon keyed by typeof(string).Name
        /// ("String"), which UpdateColumns uses when a data type has no icon. The 16x16 size is
        /// scaled by the form's auto-scale factor, so a factor of 1.5 gives 24x24 images.
        /// </summary>
        private void InitImageList()
        {
            this.imageList1.Images.Clear();
            SizeF fac = this.GetAutoScaleFactor();
            this.imageList1.ImageSize = new Size(16, 16).Scale(fac);

            var ia = new IconProviderArgs(imageList1.ImageSize.FromGDI(), BackColor.FromGDI(), WinformsFactory.Default);
            this.imageList1.Images.Add(typeof(string).Name, typeof(string).ColumnTypeImage(ia, true).ToGDI());
        }
        /// <summary>
        /// Handed to DlgExtendedColumnSettings in btnColumnSettings_Click and cleared in Dispose.
        /// </summary>
        public Undo.UndoManager UndoManager { get; set; }

        /// <summary>
        /// Rebuilds the column list on every activation, so changes made on other wizard pages show
        /// up here.
        /// </summary>
        private void PageSpaltenSettings_PageActivating(object sender, EventArgs e)
        {
            frmSettings fs = (frmSettings)ParentWizard;
            fs.GridControl.Grid.Redraw = true;
            UpdateColumns();
        }

        private void PageSpaltenSettings_PageDeactivating(object sender, EventArgs e)
        {
            frmSettings fs = (frmSettings)ParentWizard;
            fs.GridControl.Grid.Redraw = true;
        }

        /// <summary>
        /// Wired to Next, Back, Cancel, Finish and Apply alike; it never sets e.Cancel, so it never
        /// blocks navigation and only writes the column order back through UpdateColumnSortIndex.
        /// </summary>
        private void PageSpaltenSettings_FinishPressed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            frmSettings fs = (frmSettings)ParentWizard;
            fs.GridControl.Grid.Redraw = true;
            UpdateColumnSortIndex();
        }
        /// <summary>
        /// Row to select in the next UpdateColumns when the list has no selection; set through
        /// CurrentColumnIndex and reset to 0 once it has been applied.
        /// </summary>
        int m_SelectIndex = 0;
        private void UpdateColumns()
        {
            frmSettings fs = (frmSettings)ParentWizard;
            // Makes the ItemChecked and SelectedIndexChanged handlers return at once while the
            // items are cleared and re-added, so intermediate states change no column; the finally
            // block resets the flag even if the rebuild throws.
            m_SelectedIndexChanging = true;
            try
            {
                // Prefers the live selection over the stored m_SelectIndex, so a refresh keeps the
                // user's current row.
                int SelectedIndex = m_SelectIndex;
                if (lstSpalten.SelectedIndices.Count > 0) SelectedIndex = lstSpalten.SelectedIndices[0];

                var ia = new IconProviderArgs(imageList1.ImageSize.FromGDI(), BackColor.FromGDI(), WinformsFactory.Default);

                lstSpalten.Items.Clear();
                for (int i = 0; i < fs.GridControl.GridColumns.Count; i++)
                {
                    GridColumn st = fs.GridControl.GridColumns[i];
                    // Columns with an empty grid caption or marked Hidden get no row, so a list
                    // index is not the same as a GridColumns index.
                    if (st.FlexGridColumn.Caption == "" || st.Hidden)
                    {
                        continue;
                    }

                    ListViewItem lvi = new ListViewItem();
                    lvi.Name = st.Name;
                    lvi.Text = st.Caption;
                    lvi.Checked = st.Visible;
                    lvi.Tag = st;
                    // Keeps the C1FlexGrid header caption in step with the GridColumn caption, for
                    // example after btnRename_Click changed it.
                    if (st.FlexGridColumn != null && st.FlexGridColumn.Caption != st.Caption) st.FlexGridColumn.Caption = st.Caption;

                    // Icons are cached in imageList1 under the data type's name and built at most
                    // once per name; a type whose ColumnTypeImage returns null shows the "String"
                    // icon instead.
                    if (this.imageList1.Images.ContainsKey(st.DataType.Name))
                    {
                        lvi.ImageKey = st.DataType.Name;
                    }
                    else
                    {
                        var im = st.DataType.ColumnTypeImage(ia, true);
                        if (im == null)
                        {
                            lvi.ImageKey = typeof(string).Name;
                        }
                        else
                        {
                            this.imageList1.Images.Add(st.DataType.Name, im.ToGDI());
                            lvi.ImageKey = st.DataType.Name;
                        }
                    }
                    lstSpalten.Items.Add(lvi);
                }
                // Restores the selection only if the index is still in range; with 5 rows and a
                // stored index of 7 nothing is selected.
                if (SelectedIndex >= 0 && lstSpalten.Items.Count>SelectedIndex)
                {
                    lstSpalten.SelectedIndices.Add(SelectedIndex);
                    lstSpalten.EnsureVisible(SelectedIndex);
                    m_SelectIndex = 0;
                }
            }
            finally
            {
                m_SelectedIndexChanging = false;
            }

            // Called by hand after the flag is cleared, because the events raised during the
            // rebuild were ignored and the buttons, combobox and statistics must still match the
            // new list.
            lstSpalten_SelectedIndexChanged(null, EventArgs.Empty);
        }
        /// <summary>
        /// Lets __StatistikThread pass the result and column name through Control.Invoke.
        /// </summary>
        private delegate void SetStatistikDelegate(Statistik s ,string ColName);
        /// <summary>
        /// Fills the statistics labels on the page's UI thread. A column without a TypeConverter is
        /// formatted with StringConverter, and a DoubleConverter is replaced by
        /// FliesskommazahllFormatSetting for number display.
        /// </summary>
        private void SetStatistik(Statistik s, string ColName)
        {
            frmSettings fs = (frmSettings)ParentWizard;
            GridColumn gc = fs.GridControl.GridColumns[ColName];
            TypeConverter tc = gc.TypeConverter;
            if (tc == null) tc = new StringConverter();
            if (tc is DoubleConverter)
            {
                tc = new FliesskommazahllFormatSetting();
            }

            lblAnzahlDatenwerte.Text = s.AnzahlDatenwerte.ToString();
            // Double data shows mean, maximum, minimum and sum and hides the most frequent value;
            // any other type shows only the count and the most frequent value.
            if (s.DataType == typeof(double))
            {
                lblMittelwertText.Visible = true;
                lblMittelwert.Visible = true;
                lblMaximumText.Visible = true;
                lblMaximum.Visible = true;
                lblMinimumText.Visible = true;
                lblMinimum.Visible = true;
                lblSummeText.Visible = true;
                lblSumme.Visible = true;
                lblHaeufigsterText.Visible = false;
                lblHaeufigster.Visible = false;
                lblMittelwert.Text = tc.ConvertToString(s.Mittelwert);
                lblMaximum.Text = tc.ConvertToString(s.Maximum);
                lblMinimum.Text = tc.ConvertToString(s.Minimum);
                lblSumme.Text = tc.ConvertToString(s.Summe);
            }
            else
            {
                lblMittelwertText.Visible = false;
                lblMittelwert.Visible = false;
                lblMaximumText.Visible = false;
                lblMaximum.Visible = false;
                lblMinimumText.Visible = false;
                lblMinimum.Visible = false;
                lblSummeText.Visible = false;
                lblSumme.Visible = false;
                lblHaeufigsterText.Visible = true;
                lblHaeufigster.Visible = true;
                lblHaeufigster.Text = tc.ConvertToString(s.HaeufigsterWert);
            }
        }

        /// <summary>
        /// The getter returns the first selected row or -1. The setter selects nothing now: it
        /// stores value - 1, clamped to 0, for the next UpdateColumns, so 3 gives row 2 and 0 gives
        /// row 0.
        /// </summary>
        public int CurrentColumnIndex
        {
            get
            {
                if (lstSpalten.SelectedIndices.Count <= 0) return -1;
                return lstSpalten.SelectedIndices[0];
            }
            set
            {
                m_SelectIndex = value - 1;
                if (m_SelectIndex < 0) m_SelectIndex = 0;
            }
        }

        /// <summary>
        /// Returns without effect unless given a column name, so the null queued after
        /// UpdateStatistik(null) does nothing. The data source is used as an ITypedList directly or
        /// through IListSource.GetList, and the IListSource check runs second, so it wins when both
        /// apply. The result goes to the labels only if the page still has a window handle.
        /// </summary>
        private void __StatistikThread(object o)
        {
            if (!(o is string)) return;
            string ColName = (string)o;
            frmSettings fs = (frmSettings)ParentWizard;
            System.ComponentModel.ITypedList tl = null;
            if (fs.GridControl.DataSource is System.ComponentModel.ITypedList)
            {
                tl = (System.ComponentModel.ITypedList)fs.GridControl.DataSource;
            }
            if (fs.GridControl.DataSource is System.ComponentModel.IListSource)
            {
                tl = ((System.ComponentModel.IListSource)fs.GridControl.DataSource).GetList() as System.ComponentModel.ITypedList;
            }
            if (tl == null) return;
            Statistik s = Statistik.Create(tl, ColName);

            if (this.IsHandleCreated)
            {
                Invoke(new SetStatistikDelegate(SetStatistik), s, ColName);
            }
        }
        /// <summary>
        /// Read by the queued lambda when it runs, not when it is queued, so if the selection
        /// changes first, the latest column name (or null) is the one evaluated.
        /// </summary>
        string _NextStatistikColName;
        /// <summary>
        /// Clears every statistics label first, so values from the previous column never remain
        /// while the new result is pending or when no single column is selected.
        /// </summary>
        private void UpdateStatistik(GridColumn col)
        {
            lblAnzahlDatenwerte.Text = "";
            lblMittelwert.Text = "";
            lblMaximum.Text = "";
            lblMinimum.Text = "";
            lblSumme.Text = "";
            lblHaeufigster.Text = "";
            _NextStatistikColName = null;
            if (col == null) return;

            _NextStatistikColName = col.Name;

            // The work goes through Deferrer instead of running inline, so a selection change does
            // not wait for Statistik.Create.
            Common.Deferrer.EnqueueDeferredAction(() => this.__StatistikThread(_NextStatistikColName), default(Common.Deferrer.Priority));

        }

        /// <summary>
        /// Keeps the only list column 30 pixels narrower than the ListView as it resizes.
        /// </summary>
        private void listView1_SizeChanged(object sender, EventArgs e)
        {
            lstSpalten.Columns[0].Width = lstSpalten.Width - 30;
        }
        bool m_SelectedIndexChanging = false;
        bool m_DarstellungChanging = false;
        /// <summary>
        /// Works out what the current selection allows. Everything is disabled and cleared first,
        /// and later steps enable only what applies; the early return still runs the finally block,
        /// which resets m_DarstellungChanging.
        /// </summary>
        private void lstSpalten_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_SelectedIndexChanging) return;
            frmSettings fs = (frmSettings)ParentWizard;
            // Keeps cmbDarstellung_SelectedIndexChanged from assigning handlers while the combobox
            // is cleared and refilled below.
            m_DarstellungChanging = true;
            try
            {
                cmbDarstellung.Items.Clear();
                btnRename.Enabled = false;
                btnFormat.Enabled = false;
                btnMoveUp.Enabled = false;
                btnMoveDown.Enabled = false;
                btnColumnSettings.Enabled = false;

                groupBox2.Enabled = (lstSpalten.SelectedIndices.Count == 1);

                UpdateStatistik(null);

                if (lstSpalten.SelectedIndices.Count <= 0) return;

                // Only the first selected index is checked, so with rows 0 and 3 selected, Up
                // stays disabled even though row 3 could move.
                btnMoveUp.Enabled = (lstSpalten.SelectedIndices.Count >= 1) && lstSpalten.SelectedIndices[0] > 0;
                btnMoveDown.Enabled = (lstSpalten.SelectedIndices.Count >= 1) && lstSpalten.SelectedIndices[0] < lstSpalten.Items.Count - 1;

                btnRename.Enabled = (lstSpalten.SelectedIndices.Count == 1) && fs.GridControl.CanRenameColumn;
                btnColumnSettings.Enabled = (lstSpalten.SelectedIndices.Count > 0) && fs.GridControl.CanRenameColumn;

                // b stays true only if every selected column has a text, bar, bar-without-text or
                // color handler that is not a TypeEditorColumnHandler. A text handler must not use
                // standard values, all columns must be the same kind (value or reference type),
                // and no column type may carry PreventChangeSettingsAttribute. The loop stops at
                // the first failure.
                bool b = true;
                bool? first = default(bool?);
                foreach (ListViewItem lvi in lstSpalten.SelectedItems)
                {
                    GridColumn col = lvi.Tag as GridColumn;
                    if (col == null) continue;

                    var rgclh = col.ColumnHandler is TextColumnHandler;
                    var balken = col.ColumnHandler is BalkenColumnHandler;
                    var balkenOT = col.ColumnHandler is BalkenColumnWithoutTextHandler;
                    var farb = (col.ColumnHandler is FarbColumnHandler);
                    var custom = (col.ColumnHandler is TypeEditorColumnHandler);
                    var isdisplaysupported = rgclh || balken || balkenOT || farb;
                    isdisplaysupported = isdisplaysupported && !custom;
                    if (!isdisplaysupported) b = isdisplaysupported;

                    if (col.ColumnHandler is TextColumnHandler && ((TextColumnHandler)col.ColumnHandler).UsingStandardValues)
                        b = false;

                    // The first column's IsValueType is the reference, so selecting an int column
                    // together with a string column sets b to false.
                    if (!first.HasValue) first = col.DataType.IsValueType;

                    if (col.DataType.IsValueType != first.Value) b = false;

                    if (col.GetType().IsDefined(typeof(PreventChangeSettingsAttribute), true)) b = false;

                    if (!b) break;
                }

                // Builds the choices from the first selected column: a new text handler if it has
                // none, its current handler (selected), both bar handlers for value types and the
                // color handler for reference types. For a double column with a text handler this
                // gives Text, bar, bar-without-text.
                if (b)
                {
                    GridColumn col = lstSpalten.SelectedItems[0].Tag as GridColumn;
                    if (col != null)
                    {
                        if (b && !(col.ColumnHandler is TextColumnHandler))
                            this.cmbDarstellung.Items.Add(new TextColumnHandler());
                        this.cmbDarstellung.Items.Add(col.ColumnHandler);
                        this.cmbDarstellung.SelectedItem = col.ColumnHandler;
                        if (b && col.DataType.IsValueType && !(col.ColumnHandler is BalkenColumnHandler))
                            this.cmbDarstellung.Items.Add(new BalkenColumnHandler());
                        if (b && col.DataType.IsValueType && !(col.ColumnHandler is BalkenColumnWithoutTextHandler))
                            this.cmbDarstellung.Items.Add(new BalkenColumnWithoutTextHandler());
                        if (b && !col.DataType.IsValueType && !(col.ColumnHandler is FarbColumnHandler))
                            cmbDarstellung.Items.Add(new FarbColumnHandler());

                        groupBox2.Enabled = true;
                    }
                }
                else
                {
                    GridColumn col = lstSpalten.SelectedItems[0].Tag as GridColumn;
                    if (col != null)
                    {
                        cmbDarstellung.Items.Add(col.ColumnHandler);
                        cmbDarstellung.SelectedItem = col.ColumnHandler;
                    }
                }

                // Statistics are computed only for one selected column; with several, the labels
                // stay empty from the earlier UpdateStatistik(null).
                if (lstSpalten.SelectedIndices.Count == 1)
                {
                    GridColumn col = lstSpalten.SelectedItems[0].Tag as GridColumn;
                    if (col != null)
                    {
                        UpdateStatistik(col);
                    }
                }

                // Format is enabled only if every selected column has a TypeConverter of the same
                // type as the first, which must implement IFormatSetting. No selected column may
                // use BalkenColumnWithoutTextHandler, and the provider must be able to show a
                // dialog for that setting.
                bool btnformatenabled = false;
                GridColumn st = (GridColumn)lstSpalten.SelectedItems[0].Tag;
                if (st != null)
                {
                    IFormatSetting te = st.TypeConverter as IFormatSetting;
                    for (int i = 0; i < lstSpalten.SelectedIndices.Count; i++)
                    {
                        st = (BriveVik.Easymap.Controls.GridControl.GridColumn)lstSpalten.SelectedItems[i].Tag;
                        if (te == null || st.TypeConverter == null || te.GetType() != st.TypeConverter.GetType())
                        {
                            te = null;
                        }
                        if (st.ColumnHandler is BalkenColumnWithoutTextHandler) te = null;
                    }

                    if (te != null && BriveVik.Data.FormatSettingsProvider.Current.CanDisplaySettingsDialog(te))
                    {
                        btnformatenabled = true;
                    }
                }
                btnFormat.Enabled = btnformatenabled;
            }
            finally
            {
                m_DarstellungChanging = false;
            }
        }

        /// <summary>
        /// Goes through the selection in ascending order, so the upper rows move first and selected
        /// rows keep their order; a row already at 0 is skipped.
        /// </summary>
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            frmSettings fs = (frmSettings)ParentWizard;

            if (lstSpalten.SelectedIndices.Count <= 0) return;

            List<int> sels = new List<int>(lstSpalten.SelectedIndices.Cast<int>().OrderBy(i => i));
            int sel0 = -1;
            
            foreach (int index in sels)
            {
                if (index == 0) continue;
                if (sel0 == -1) sel0 = index;
                ListViewItem lvi = lstSpalten.Items[index];
                GridColumn st = lvi.Tag as GridColumn;
                int SrcPos = fs.GridControl.Grid.Cols[st.Name].Index;

                lstSpalten.Items.Remove(lvi);
                lstSpalten.Items.Insert(index - 1, lvi);

                // Searches upward from the column just above, past GridColumns marked Hidden, and
                // stops at the first visible or non-GridColumn one. With SrcPos 5, column 4 hidden
                // and column 3 visible, the column moves to 3. If the search reaches 0, the grid
                // stays as it is and only the list changes.
                int DestPos = SrcPos - 1;
                for (; DestPos > 0; DestPos--)
                {
                    if (!(fs.GridControl.Grid.Cols[DestPos].UserData is GridColumn)) break;
                    if (!((GridColumn)fs.GridControl.Grid.Cols[DestPos].UserData).Hidden) break;
                }

                if (DestPos > 0)
                {
                    fs.GridControl.Grid.Cols.Move(SrcPos, DestPos);
                }
                // Selects the moved row again at its new index, so the selection follows the moved
                // rows.
                lstSpalten.Items[index - 1].Selected = true;
            }
            if (sel0 > -1)
            {
                this.lstSpalten.Items[sel0 - 1].EnsureVisible();
            }
            // Updates the Up/Down state for the new positions.
            lstSpalten_SelectedIndexChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Mirror of btnMoveUp_Click: descending order, so the lowest row moves first. The last row
        /// is skipped, and the search runs past hidden columns up to Cols.Count, with no grid move
        /// if it runs off the end.
        /// </summary>
        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            frmSettings fs = (frmSettings)ParentWizard;

            if (lstSpalten.SelectedIndices.Count <= 0) return;

            List<int> sels = new List<int>(lstSpalten.SelectedIndices.Cast<int>().OrderByDescending(i => i));
            int sel0=-1;
            foreach (int index in sels)
            {
                if (index + 1 >= lstSpalten.Items.Count) continue;
                if (sel0 == -1) sel0 = index;
                ListViewItem lvi = lstSpalten.Items[index];
                GridColumn st = lvi.Tag as GridColumn;
                int SrcPos = fs.GridControl.Grid.Cols[st.Name].Index;

                lstSpalten.Items.Remove(lvi);
                lstSpalten.Items.Insert(index + 1, lvi);

                int DestPos = SrcPos + 1;
                for (; DestPos < fs.GridControl.Grid.Cols.Count; DestPos++)
                {
                    if (!(fs.GridControl.Grid.Cols[DestPos].UserData is GridColumn)) break;
                    if (!((GridColumn)fs.GridControl.Grid.Cols[DestPos].UserData).Hidden) break;
                }

                if (DestPos < fs.GridControl.Grid.Cols.Count)
                {
                    fs.GridControl.Grid.Cols.Move(SrcPos, DestPos);
                }
                lstSpalten.Items[index + 1].Selected = true;
            }
            if (sel0 >= -1)
            {
                this.lstSpalten.Items[sel0 + 1].EnsureVisible();
            }
            lstSpalten_SelectedIndexChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// The column order is written back only here, on a wizard button press; moving columns on
        /// this page only rearranges the grid and the list.
        /// </summary>
        private void UpdateColumnSortIndex()
        {
            frmSettings fs = (frmSettings)ParentWizard;
            fs.GridControl.UpdateColumnSortIndex();
        }

        /// <summary>
        /// If the clicked checkbox's row is not selected, the selection is reduced to that row. The
        /// new check state is then written to Visible of every selected column, so one click
        /// switches all selected columns, stopping at the first row without a GridColumn.
        /// </summary>
        private void lstSpalten_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (m_SelectedIndexChanging) return;
            if (!e.Item.Selected)
            {
                lstSpalten.SelectedItems.Clear();
                e.Item.Selected = true;
            }
            for (int i = 0; i < lstSpalten.SelectedItems.Count; i++)
            {
                GridColumn st = lstSpalten.SelectedItems[i].Tag as GridColumn;
                if (st == null) return;
                st.Visible = e.Item.Checked;
            }
        }

        /// <summary>
        /// Ignored while lstSpalten_SelectedIndexChanged fills the combobox. Every selected column
        /// whose handler is not the chosen object gets a new instance of the chosen handler type;
        /// choosing the current handler changes nothing. UpdateColumns then rebuilds the list and
        /// the combobox.
        /// </summary>
        private void cmbDarstellung_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_DarstellungChanging) return;
            frmSettings fs = (frmSettings)ParentWizard;

            if (lstSpalten.SelectedIndices.Count <= 0) return;

            GridColumnHandler h = this.cmbDarstellung.SelectedItem as GridColumnHandler;
            if (h == null) return;

            foreach (ListViewItem lvi in this.lstSpalten.SelectedItems)
            {
                GridColumn sp = lvi.Tag as GridColumn;
                if (sp.ColumnHandler != this.cmbDarstellung.SelectedItem)
                {
                    if (h is TextColumnHandler)
                        sp.ColumnHandler = new TextColumnHandler();
                    else if (h is BalkenColumnHandler)
                        sp.ColumnHandler = new BalkenColumnHandler();
                    else if (h is BalkenColumnWithoutTextHandler)
                        sp.ColumnHandler = new BalkenColumnWithoutTextHandler();
                    else if (h is FarbColumnHandler)
                        sp.ColumnHandler = new FarbColumnHandler();
                }
            }
            UpdateColumns();
        }

        /// <summary>
        /// Edits a clone of the first selected column's format setting, so cancelling leaves it
        /// unchanged. On Ok each selected column gets its own clone of the result through
        /// ColumnVerify. The statistics are refreshed with the new format for one column and
        /// cleared for several.
        /// </summary>
        private void btnFormat_Click(object sender, EventArgs e)
        {
            if (lstSpalten.SelectedIndices.Count <= 0) return;
            GridColumn st = (GridColumn)lstSpalten.SelectedItems[0].Tag;

            IFormatSetting te = st.TypeConverter as IFormatSetting;
            if (te == null) return;

            if (FormatSettingsProvider.Current.CanDisplaySettingsDialog(te))
            {
                te = (IFormatSetting)te.Clone();
                if (te is IFormatPreview)
                {
                    // A failure while reading the preview value is ignored, so the dialog still
                    // opens, just without a preview value.
                    try
                    {
                        ((IFormatPreview)te).PreviewValue = GetPreviewValue(st);
                    }
                    catch { }
                }
                var fp = FormatSettingsProvider.Current as BriveVik.Data.Common.Winforms.IFormatSettingsProviderUI;
                if (fp == null) return;
                if (fp.DisplaySettingsDialog(this.ToIWindow(), te) == Common.UIElements.DlgResult.Ok)
                {
                    for (int i = 0; i < lstSpalten.SelectedItems.Count; i++)
                    {
                        st = (GridColumn)lstSpalten.SelectedItems[i].Tag;
                        st.ColumnVerify.TypeConverter = (TypeConverter)te.Clone();
                    }
                }
                UpdateStatistik(lstSpalten.SelectedItems.Count > 1 ? null : st);
            }
        }

        /// <summary>
        /// Checks at most the first 10 rows after the fixed rows and returns the first value that
        /// is not null or DBNull, as a double. With Fixed = 1 and 5 rows it reads rows 1 to 4. If
        /// nothing is found, or a conversion throws (which ends the search), it returns
        /// 123456.123456.
        /// </summary>
        private double GetPreviewValue(GridColumn st)
        {
            try
            {
                if (st != null && st.FlexGrid != null && st.FlexGrid.Rows.Count >= st.FlexGrid.Rows.Fixed)
                {
                    for (int i = st.FlexGrid.Rows.Fixed; i < st.FlexGrid.Rows.Fixed + 10 && i < st.FlexGrid.Rows.Count; i++)
                    {
                        object val = st.FlexGridColumn[i];
                        if (val != null && val != DBNull.Value)
                        {
                            return Convert.ToDouble(val);
                        }
                    }
                }
            }
            catch { }
            return 123456.123456;
        }

        /// <summary>
        /// Loads the dialog with the first selected column's caption. On OK that column gets the
        /// new name and the others get numbered suffixes in selection order, such as "Preis",
        /// "Preis (1)", "Preis (2)", so captions stay distinct.
        /// </summary>
        private void btnRename_Click(object sender, EventArgs e)
        {
            if (lstSpalten.SelectedIndices.Count <= 0) return;

            SimpleDialog dlg = new SimpleDialog();
            dlg.AutoFillCaption = true;
            var pg = new pageRenameColumn();
            dlg.Size= pg.Size;
            dlg.AddPage(pg);

            GridColumn st = (GridColumn)lstSpalten.SelectedItems[0].Tag;
            pg.ColumnName = st.Caption;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                int i = 0;
                foreach (ListViewItem lvi in this.lstSpalten.SelectedItems)
                {
                    st = (GridColumn)lvi.Tag;
                    st.ColumnVerify.Caption = pg.ColumnName;
                    if (i > 0) st.ColumnVerify.Caption += " (" + i.ToString() + ")";
                    i++;
                }
                UpdateColumns();
            }
        }

        /// <summary>
        /// The dialog is set up from the first selected column; on OK its settings go to the Column
        /// of every selected row that has a GridColumn, through the shared UndoManager.
        /// </summary>
        private void btnColumnSettings_Click(object sender, EventArgs e)
        {
            if (lstSpalten.SelectedIndices.Count <= 0) return;

            GridColumn st = (GridColumn)lstSpalten.SelectedItems[0].Tag;
            if (st.Column == null) return;

            DlgExtendedColumnSettings dlg = new DlgExtendedColumnSettings();
            dlg.UndoManager = UndoManager;
            dlg.SelectedColumn = st.Column;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                foreach (ListViewItem lvi in this.lstSpalten.SelectedItems)
                {
                    if (lvi.Tag is GridColumn)
                    {
                        dlg.ApplyToColumn(((GridColumn)lvi.Tag).Column);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the UndoManager reference before disposing the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.UndoManager = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
