/*
 * Shows one grid row per selected aggregation structure and lets the user set how many districts
 * each level should have after optimization. FillList builds the rows from the wizard options and
 * tags each row with its structure. Editing the target count or the released count recomputes the
 * other one through the locked count. Validation writes ErrorText into the target cells, and
 * ValidatingPage blocks Next and Finish while any cell still holds an error. OnExitPage writes the
 * targets back to the options before the dropped-district pages are added.
 */
using System;
using System.Data;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.List;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Common.Conversion;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation;
using BriveVik.Easymap.Aggregation.UI.TypeConverters;

#pragma warning disable CS0108 // rechts überlagert offenbar ein Element, noch dazu ein geerbtes.

using drawing = System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Lt;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard {
    /// <summary>
    /// Fragt die Anzahl der zu aggregierenden Ebenen ab.
    /// </summary>
    public partial class PageAskAggregatesCount : BasicPage {

        /// <summary>
        /// Static lock-state filter shared by all instances; GetVollGesperrte uses it to count
        /// districts that are locked against every change.
        /// </summary>
        static DistrictLockStates s_lockStatePreventAll = DistrictLockStates.NewPreventAll();


        /// <summary>
        /// Non-zero means CellValueChanged returns at once. It is raised both while FillList adds
        /// rows and while the handler writes the partner cell, which would otherwise fire the
        /// handler again.
        /// </summary>
        private int m_nInCellValueChanged = 0; // nicht von InCellValueChanged abhängig, da die Zelle zeitversetzt validiert wird oO

        /// <summary>
        /// Static, yet assigned by every constructor, so the most recently created page supplies
        /// the text that the static GetCellInt32 writes.
        /// </summary>
        private static string ErrorKeineZahl;

        public PageAskAggregatesCount() { 
            InitializeComponent();
            dgvAnzahlAggregate.DefaultDataError();
            ErrorKeineZahl = locTextErrKeineZahl.Value;
        }

        /// <summary>
        /// Counts the store's keys whose lock state matches the prevent-all filter, with a
        /// predicate that drops DBNull keys.
        /// </summary>
        private int GetVollGesperrte(AggregationStructure ast) {
            int nVollGesperrt = ast.DistrictPropertyStore.GetWithLockState(s_lockStatePreventAll, k => !(k is DBNull)).Count();
            return nVollGesperrt;
        }

        private void FillList() {
            dgvAnzahlAggregate.Rows.Clear();
            bool nAnyLocked = false;
            foreach (AggregationStructure ast in Optimierungswizard.SelectedStructures) {
                int nVorher = ast.DistrictPropertyStore.StoredKeys.Cast<object>().Count() - 1; // minus Null-Gebiet
                uint nNachher = Optimierungswizard.Optionen.EbenenOptionen[ast].AnzahlGebiete;
                string sEbene = ast.GetDisplayCaption();
                int nVollGesperrt = GetVollGesperrte(ast);
                nAnyLocked |= nVollGesperrt>0;
                // Values follow the designer's column order. With 12 before, target 10 and 3
                // locked, the row reads 12, 10, 3, 9, 7.
                // Mono's Rows.Add raises CellValueChanged while it fills the row: the handler would read its still empty locked cell as no number.
                m_nInCellValueChanged++;
                int nRow = dgvAnzahlAggregate.Rows.Add(nVorher, nNachher, nVollGesperrt, nVorher-nVollGesperrt, nNachher - nVollGesperrt, sEbene, "");
                m_nInCellValueChanged--;
                DataGridViewRow row = dgvAnzahlAggregate.Rows[nRow];
                row.Tag = ast;
            }
            // The two released columns are shown only if at least one structure has fully locked
            // districts; without locks they would just repeat the totals.
            ColFreigegebenNachher.Visible = nAnyLocked;
            ColFreigegebenVorher.Visible = nAnyLocked;
        }


        /// <summary>
        /// Parses the cell value as a double and marks the cell with the no-number error if parsing
        /// fails, the value has a fraction, or it is negative. It still returns the truncated
        /// value: "2.5" sets the error and returns 2. It never clears ErrorText itself.
        /// </summary>
        private static int GetCellInt32( DataGridViewCell zelle) {
            double v = 0;
            if (!LTConvert.TryToDouble(zelle.Value, out v) || v!= Math.Ceiling(v) || v <0) {
                zelle.ErrorText = ErrorKeineZahl;
            }
            return (int)v;
        }

        private void dgvAnzahlAggregate_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            // Header row or header column; there is no data cell to sync.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) { return; }
            if (m_nInCellValueChanged > 0) { return; }
            m_nInCellValueChanged++;
            try {

                // With 3 locked, typing 10 as the target sets released-after to 7; typing 9 as
                // released-after sets the target to 12. The counter blocks the CellValueChanged
                // raised by that write.
                if (e.ColumnIndex == ColAnzahlAggregate.Index) { // Gesamt geändert   
                    int nGesamt = GetCellInt32(dgvAnzahlAggregate[ColAnzahlAggregate.Index, e.RowIndex]);
                    int nGesperrt = GetCellInt32(dgvAnzahlAggregate[ColVollGesperrt.Index, e.RowIndex]);
                    dgvAnzahlAggregate[ColFreigegebenNachher.Index, e.RowIndex].Value = nGesamt - nGesperrt;
                } else if (e.ColumnIndex == ColFreigegebenNachher.Index) {
                    int nFrei = GetCellInt32(dgvAnzahlAggregate[ColFreigegebenNachher.Index, e.RowIndex]);
                    int nGesperrt = GetCellInt32(dgvAnzahlAggregate[ColVollGesperrt.Index, e.RowIndex]);
                    dgvAnzahlAggregate[ColAnzahlAggregate.Index, e.RowIndex].Value = nFrei + nGesperrt;
                }
                return;
            } finally {
                m_nInCellValueChanged--;
            }
        }

        private void dgvAnzahlAggregate_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e) {
            // Only the goal column is formatted. Its text is recomputed from the data table on
            // every formatting call for that cell.
            if (e.ColumnIndex == ColZiel.Index) {
                DataSourceAdapter dsa = Optimierungswizard.Optionen.Data;
                IBindingList list = dsa.DataTable as IBindingList;
                PropertyDescriptor pdValueColumn = dsa.DataTable.GetPropertyDescriptor(dsa.ValueColumnName);
                
                DataSourceAdapterAggregationModes am = dsa.ValueColumnAggregationMode;
                double dSum = 0;
                // Sums the value column over all data rows, skipping null and DBNull, so that it
                // can be spread over the target count.
                for (int nRow = 0; nRow < list.Count; nRow++) {
                    object value = pdValueColumn.GetValue(list[nRow]);
                    if (value != null && !(value is DBNull) ) {
                        dSum += LTConvert.ToDoubleOrDefault(value);
                    }
                }
                int nAnzahl = GetCellInt32(dgvAnzahlAggregate.Rows[e.RowIndex].Cells[ColAnzahlAggregate.Index]);
                // A zero or negative target leaves the goal text unchanged and avoids dividing by
                // zero.
                if (nAnzahl <= 0) { return; }
                double dAverage = (double)dSum / nAnzahl;
                bool bSum = dsa.ValueColumnName == "_ANZ_BST_"; 
                string message = null;
                // Rows after the first show how many units of the previous level fall into one
                // unit of this level: previous target 10 and this target 5 give a ratio of 2,
                // formatted by VonBisDoubleConverter.
                if (e.RowIndex > 0) {
                    int nAnzahlVorher = GetCellInt32(dgvAnzahlAggregate.Rows[e.RowIndex - 1].Cells[ColAnzahlAggregate.Index]);
                    string sAverage = VonBisDoubleConverter.Instance.ConvertToString((double)nAnzahlVorher / nAnzahl);
                    AggregationStructure ast = dgvAnzahlAggregate.Rows[e.RowIndex].Tag as AggregationStructure;
                    string sEbene = ast.BaseLayer.GetEntityName(EntityNameArgs.Capitalized);
                    message = string.Format((string)locTextJe_X_Y, sEbene, sAverage);
                } else {
                    // The first row shows the average value per target district, for example a sum
                    // of 1000 and a target of 10 give 100. It is formatted with the column's own
                    // converter, or a DoubleConverter when the column has none.
                    TypeConverter converter = pdValueColumn.Converter;
                    if (converter == null) {
                        converter = new DoubleConverter();
                    }
                    // In this mode the average is the count of base-layer elements per target
                    // district instead of the summed value.
                    if (am == DataSourceAdapterAggregationModes.NumberWithSpecificAttribute) {
                        AggregationStructure ast = dgvAnzahlAggregate.Rows[e.RowIndex].Tag as AggregationStructure;
                        dAverage = (float)ast.BaseLayer.Elements.Count / nAnzahl;
                    }
                    message = string.Format(locTextA_ja_X.Value, pdValueColumn.DisplayName, converter.ConvertToString(dAverage));
                }
                // Mono's grid repaints a cell given a new string even of the same text: only a changed text is set.
                DataGridViewCell cellZiel = dgvAnzahlAggregate.Rows[e.RowIndex].Cells[ColZiel.Index];
                if (!Equals(cellZiel.Value, message)) { cellZiel.Value = message; }
            }
        }

        protected override void OnEnterPage() {
            base.OnEnterPage();
            // The options are initialized first because FillList indexes EbenenOptionen by each
            // selected structure.
            if (Optimierungswizard.EbenenOptionenOk == false) {
                Optimierungswizard.InitStructure();
            }
            FillList();
            richTextBox1.SetParameters(EMDataSourceAdapterFactory.DescriptionOptimierungsziel(Optimierungswizard.Optionen.Data));
        }

        protected override void OnExitPage() {
            base.OnExitPage();
            // Stores every row's target count back into the options of the structure held in the
            // row's Tag.
            for (int a = 0; a < dgvAnzahlAggregate.RowCount; a++) {
                AggregationStructure ast = dgvAnzahlAggregate.Rows[a].Tag as AggregationStructure;
                uint nAnzahlGebiete = (uint)GetCellInt32(dgvAnzahlAggregate.Rows[a].Cells[ColAnzahlAggregate.Index]);
                Optimierungswizard.Optionen.EbenenOptionen[ast].AnzahlGebiete = nAnzahlGebiete;
            }
            // Called only after all counts are stored.
            Optimierungswizard.AddDroppedDistrictPages();
        }

        protected override void OnSkippedPage() {
            base.OnSkippedPage();
            // A skipped page still initializes the level options, so the later pages find them set
            // up.
            if (Optimierungswizard.EbenenOptionenOk == false) {
                Optimierungswizard.InitStructure();
            }
        }

        private void dgvAnzahlAggregate_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e) {
            // Only these four columns get a tooltip; the locked and released columns get none.
            if (e.ColumnIndex == ColVorher.Index) {
                e.ToolTipText = locTextTooltipAnzahlAktuell.Value;
            } else if (e.ColumnIndex == ColAnzahlAggregate.Index) {
                e.ToolTipText = locTextAnzahlNeue.Value;
            } else if (e.ColumnIndex == ColEbene.Index) {
                e.ToolTipText = locTextNameDerEbene.Value;
            } else if (e.ColumnIndex == ColZiel.Index) {
                e.ToolTipText = locTextZiel.Value;
            }
        }


        private void DetectErrors() {
            for (int nRow = 0; nRow < dgvAnzahlAggregate.RowCount; nRow++) {
                AggregationStructure ast = dgvAnzahlAggregate.Rows[nRow].Tag as AggregationStructure;

                // Commits any pending edit so that the checks below read the typed value rather
                // than the old one.
                dgvAnzahlAggregate.CommitEdit(DataGridViewDataErrorContexts.Commit);
                DataGridViewCell cellNew = dgvAnzahlAggregate.Rows[nRow].Cells[ColAnzahlAggregate.Index];
                // Clears the old message before the checks; GetCellInt32 may then set the
                // no-number error again.
                cellNew.ErrorText = null;
                int nAnzahlNeu = GetCellInt32(cellNew);
                int nAnzahlVorigeEbene = 0;
                if (nRow > 0) {
                    nAnzahlVorigeEbene = GetCellInt32(dgvAnzahlAggregate.Rows[nRow - 1].Cells[ColAnzahlAggregate.Index]);
                } else {
                    // The first level may not have more districts than its base layer has
                    // elements.
                    nAnzahlVorigeEbene = (int)ast.BaseLayer.Elements.Count;
                }
                // A level may not have more districts than the level above it: a previous target
                // of 10 and a new target of 12 mark the cell.
                if (nAnzahlNeu > nAnzahlVorigeEbene) {
                    cellNew.ErrorText = locTextErrorAnzahl.Value;
                }

                int nAnzahlGesperrt = GetCellInt32(dgvAnzahlAggregate.Rows[nRow].Cells[ColVollGesperrt.Index]);
                // The target must be larger than the locked count; with 3 locked, a target of 3 is
                // rejected. This message replaces the one set by the previous check.
                if (nAnzahlNeu <= nAnzahlGesperrt) {
                    cellNew.ErrorText = locTextErrAnzahlGesperrteNichtUnterschreiten.Value;
                }
            }
        }

        private int m_nInCellValidating = 0;

        private void dgvAnzahlAggregate_CellValidating(object sender, DataGridViewCellValidatingEventArgs e) {
            // DetectErrors commits the edit, which Mono's grid validates again (CellValidating inside
            // CommitEdit): this counter keeps that from coming back here without end.
            if (m_nInCellValidating > 0) { return; }
            m_nInCellValidating++;
            try {
                // Only the two editable columns trigger the row checks.
                if (e.ColumnIndex == ColAnzahlAggregate.Index || e.ColumnIndex == ColFreigegebenNachher.Index) {
                    DetectErrors();
                }
            } finally {
                m_nInCellValidating--;
            }
            // Runs after the counter is released and is reached only by the outer, non-nested
            // call.
            this.ValidatePage(false);
        }

        private void PageAskAggregatesCount_ValidatingPage(object sender, CancelEventArgs e) {
            // Both flags start as true, so a page with no error text at all lets the user go on.
            CanNext = true;
            CanFinish = true;
            foreach (DataGridViewRow row in dgvAnzahlAggregate.Rows) {
                foreach (DataGridViewCell cell in row.Cells) {
                    // Checks every cell, including locked cells that GetCellInt32 may have marked,
                    // and stops at the first error.
                    if (!string.IsNullOrEmpty(cell.ErrorText)) {
                        CanNext = false;
                        CanFinish = false;
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        private void dgvAnzahlAggregate_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
            // Only header cells get custom painting; data cells keep the default painting.
            if (e.RowIndex != -1) { return; }

            IImage imgDraw = null;
            if (e.ColumnIndex == ColVollGesperrt.Index) {
                imgDraw = XamlImageCache.Instance.GetBitmap("Lock", BriveVik.Common.Resources.Lock, new Size(16, 16));
            } else if (e.ColumnIndex == ColFreigegebenNachher.Index || e.ColumnIndex == ColFreigegebenVorher.Index) {
                imgDraw = XamlImageCache.Instance.GetBitmap("Unlock", BriveVik.Common.Resources.Unlock, new Size(16, 16));
            }
            if (imgDraw == null) {
                return;
            }
            // Paints the background first so that the icon and the text are drawn onto a cleared
            // header.
            e.PaintBackground(e.ClipBounds, false);
            // The lock icon is centered in its header. The unlock headers move the icon to the
            // left edge and draw the header text 20 pixels to the right, past the 16-pixel icon.
            var rc = new drawing.Rectangle(e.CellBounds.Left + (e.CellBounds.Width - 16) / 2, e.CellBounds.Top + (e.CellBounds.Height - 16) / 2, 16, 16);
            if (e.ColumnIndex != ColVollGesperrt.Index) {
                rc.X = e.CellBounds.Left + 2;
            }
            e.Graphics.DrawImage(imgDraw.ToGDI(), rc);
            var col = dgvAnzahlAggregate.Columns[e.ColumnIndex]; 
            if (e.ColumnIndex != ColVollGesperrt.Index ) {
                var rcText = e.CellBounds;
                rcText.Offset(20, 0);
                using (var sf = new drawing.StringFormat())
                using (var brush = new drawing.SolidBrush(e.CellStyle.ForeColor)) {
                    sf.LineAlignment = drawing.StringAlignment.Center;
                    e.Graphics.DrawString(col.HeaderText, e.CellStyle.Font, brush, rcText, sf);
                }
            }
            // Handled stops the grid from painting the header again over the icon; headers with no
            // icon returned earlier and keep their default painting.
            e.Handled = true;
        }
    }
}
