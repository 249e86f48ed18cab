/*
 * A wizard page that picks a left and a right source for a union and pairs each left column with a
 * right column. Activation hands the descriptor and data source to both combo boxes and both grid
 * column templates, then builds the column list. Once activation has cleared the ignore flag, a
 * change in either combo box rebuilds the list. Finishing is cancelled unless both sources are
 * chosen and at least one row has columns on both sides.
 */
using Keys = System.Windows.Forms.Keys;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.DataGridView;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Specialized;

namespace BriveVik.Data.Common.Views.Editors
{
    public partial class PageAddUnion : BriveVik.Common.Controls.Wizard.WizardPage
    {
        public PageAddUnion()
        {
            InitializeComponent();

            gridColumns.DefaultDataError();

            // Both combo boxes receive this descriptor on activation, so a caller can replace it
            // before then.
            this.Descriptor = UITypeDescriptor.Default;

            CaptionXamlImageDefinition = Properties.Resources.Union;
        }

        /// <summary>
        /// Starts true so that setting LeftSource or RightSource before activation does not rebuild
        /// the list and discard InitialColumns; activation clears it only after its own fill.
        /// </summary>
        private bool IgnoreSelectedItemChanged = true;
        public UITypeDescriptor Descriptor
        {
            get;
            set;
        }
        public IEnumerable<ILTComponent> DataSource
        {
            get;
            set;
        }
        /// <summary>
        /// This is the list bound to the grid. It is null until both sources are chosen, and each
        /// fill replaces it, so edits made for an earlier pair of sources are lost.
        /// </summary>
        public List<UnionColumn> Columns
        {
            get;
            set;
        }
        /// <summary>
        /// These are the pairings restored by name on the first fill only, since activation sets
        /// this back to null afterwards.
        /// </summary>
        public List<UnionColumn> InitialColumns
        {
            get;
            set;
        }
        public ILTComponent LeftSource
        {
            get
            {
                return (ILTComponent)cmbSrc.SelectedItem;
            }
            set
            {
                cmbSrc.SelectedItem = value;
            }
        }
        public ILTComponent RightSource
        {
            get
            {
                return (ILTComponent)cmbTarget.SelectedItem;
            }
            set
            {
                cmbTarget.SelectedItem = value;
            }
        }

        private void PageAddUnion_PageActivating(object sender, EventArgs e)
        {
            // If a left source is already set, the finish button reads OK. Otherwise it gets the
            // add text, and the cancel button is relabelled Close.
            ParentWizard.FinishButtonText = Winforms.Views.Editors.ViewEditorResources.txtAdd;
            
            if (LeftSource != null)
            {
                ParentWizard.FinishButton.Text = ParentWizard.OkButtonText;
            }
            else
            {
                ParentWizard.FinishButton.Text = ParentWizard.FinishButtonText;
                ParentWizard.AbbrechenButton.Text = Winforms.Views.Editors.ViewEditorResources.txtClose;
            }

            cmbSrc.Descriptor = Descriptor;
            cmbSrc.DataSource = DataSource;
            cmbTarget.Descriptor = Descriptor;
            cmbTarget.DataSource = DataSource;

            // Säulentemplates füllen
            ColumnLeft.DataPropertyName = "InnerColumn";
            ColumnLeft.ValueType = typeof(Column);
            ColumnLeft.Descriptor = UITypeDescriptor.Default;
            // Left cells choose from the whole data source, while right cells get their choices
            // per row through DataSourceRequested.
            ColumnLeft.DataSource = DataSource;

            ColumnRight.DataPropertyName = "RightInnerColumn";
            ColumnRight.ValueType = typeof(Column);
            ColumnRight.CanDeleteValue = true;
            ColumnRight.Descriptor = UITypeDescriptor.Default;
            ColumnRight.DataSourceRequested += new UITypeDescriptorColumn.DataSourceRequestedHandler(ColumnRight_DataSourceRequested);
            
            FillColumnList();
            InitialColumns = null;
            IgnoreSelectedItemChanged = false;
        }

        private void ColumnRight_DataSourceRequested(object sender, UITypeDescriptorColumn.DataSourceRequestedEventArgs e)
        {
            var ds = RightSource.ToDataSource();
            var cols = ds?.Columns.ColumnsNotHidden();
            var col = (Column)this.gridColumns.Rows[e.RowIndex].Cells[ColumnLeft.Index].Value;
            // Only right columns whose DataType equals the left column's are offered, so a row can
            // never be matched across types. The left cell is expected to hold a Column; an empty
            // cell is not handled, and no right source offers no columns.
            e.DataSource = cols?.OfType<Column>().Where(c => c.DataType == col.DataType) ?? Enumerable.Empty<Column>();
        }

        private void cmbSrc_SelectedItemChanged(object sender, EventArgs e)
        {
            if (IgnoreSelectedItemChanged)
                return;
            FillColumnList();
        }
        private void cmbTarget_SelectedItemChanged(object sender, EventArgs e)
        {
            if (IgnoreSelectedItemChanged)
                return;
            FillColumnList();
        }

        private void FillColumnList()
        {
            // The page is reset first, so that with either source missing the grid stays empty and
            // Finish stays disabled.
            CanFinish = false;
            gridColumns.DataSource = null;
            gridColumns.AutoGenerateColumns = false;
            if (LeftSource != null && RightSource != null)
            {
                CanFinish = true;
                UnionDataSource dsNew = new UnionDataSource();
                dsNew.LeftInnerDataSource = LeftSource;
                dsNew.RightInnerDataSource = RightSource;

                dsNew.AutoGenerateColumns();
                ColumnLeft.DataSource = null;
                if (InitialColumns != null)
                {
                    // alle null
                    foreach (var unioncol in dsNew.Columns.OfType<UnionColumn>()) unioncol.RightInnerColumnName = null;
                    // Pairings are matched on column name, and names missing from the new columns
                    // are skipped. Example: initial Id→Key against new columns Id and Name gives
                    // Id→Key, while Name stays unpaired.
                    foreach (var initCol in InitialColumns)
                    {
                        if (dsNew.Columns[initCol.Name] is UnionColumn unioncol)
                        {
                            unioncol.RightInnerColumnName = initCol.RightInnerColumnName;
                        }
                    }
                }
                this.Columns = dsNew.Columns.OfType<UnionColumn>().ToList();
                gridColumns.DataSource = Columns;
            }
        }

        private void PageAddUnion_FinishPressed(object sender, CancelEventArgs e)
        {
            if (LeftSource == null || RightSource == null || Columns == null)
            {
                e.Cancel = true;
                return;
            }
            // Example: with three rows and one fully paired, the count is 1 and Finish goes ahead.
            var matchingCols = Columns.Where(c => c.InnerColumn != null && c.RightInnerColumn != null);
            if (matchingCols.Count() <= 0)
            {
                e.Cancel = true;
                return;
            }
        }

        private void gridColumns_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }
        private void gridColumns_KeyDown(object sender, KeyEventArgs e)
        {
            // An unmodified Delete clears every selected cell in the right column. The key is
            // marked handled only when such a cell is selected, so Delete on left cells alone
            // falls through to the grid.
            if(!e.Handled && e.KeyCode == Keys.Delete && e.Modifiers == Keys.None)
            {
                // Delete auf Cells im Right Inner Tenplate
                var cells = gridColumns.SelectedCells.OfType<DataGridViewCell>().Where(s => s.ColumnIndex == ColumnRight.Index);
                if(cells.Count() > 0)
                {
                    e.Handled = true;
                    foreach(var cell in cells)
                    {
                        cell.Value = null;
                    }
                }
            }
        }
    }
}
