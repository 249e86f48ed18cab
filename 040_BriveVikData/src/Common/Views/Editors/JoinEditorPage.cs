/*
 * Edits one join: the left and right data source, a key column from each, and the join mode. The
 * caller must set View and Join before the page is shown. Activation fills the source lists and
 * selects the sources, key columns and mode stored in Join. Changing a source's selection refills
 * that side's key columns through the SelectedIndexChanged handlers wired in the designer. Next
 * and Finish call JoinEditorPage_Apply, which writes the choices back to Join.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Matching;

namespace BriveVik.Data.Common.Views.Editors
{
    public partial class JoinEditorPage : BriveVik.Common.Controls.Wizard.WizardPage
    {
        public JoinEditorPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Supplies the data sources offered on both sides; PageActivating requires it and its
        /// DataSources to be non-null.
        /// </summary>
        public IView View { get; set; }
        /// <summary>
        /// The join being edited; read on activation and changed only by JoinEditorPage_Apply.
        /// </summary>
        public JoinViewItem Join { get; set; }

        private void JoinEditorPage_PageActivating(object sender, EventArgs e)
        {
            if (View == null)
                throw new InvalidOperationException();
            if (Join == null)
                throw new InvalidOperationException();
            if (View.DataSources == null)
                throw new InvalidOperationException();

            // Each fill clears its combo and then selects by name, so the index changes and the
            // handler refills that side's key columns before validation.
            FillLeftTableCombo();
            FillRightTableCombo();
            FillModes();

            ValidatePage(false);
        }

        private void FillModes()
        {
            // Matches by equality against the cmbMode item strings; JoinEditorPage_Apply maps the
            // same three literals back, so both switches must change together. Any mode other than
            // LeftJoin or RightJoin is shown as "Full".
            switch (Join.JoinMode)
            {
                case JoinMode.LeftJoin:
                    cmbMode.SelectedItem = "Left";
                    break;
                case JoinMode.RightJoin:
                    cmbMode.SelectedItem = "Right";
                    break;
                default:
                    cmbMode.SelectedItem = "Full";
                    break;
            }
        }

        private void FillLeftTableCombo()
        {
            cmbLeftDataSource.Items.Clear();
            foreach (ILTComponent item in View.DataSources)
                cmbLeftDataSource.Items.Add(item);
            // A child that is not a SourceItem leaves the combo unselected, so its key column list
            // stays empty and validation fails.
            if (Join.LeftChild is SourceItem)
                SelectDataSourceByName(cmbLeftDataSource, ((SourceItem)Join.LeftChild).DataSourceName);
        }

        private void FillRightTableCombo()
        {
            cmbRightDataSource.Items.Clear();
            foreach (ILTComponent item in View.DataSources)
                cmbRightDataSource.Items.Add(item);
            if (Join.RightChild is SourceItem)
                SelectDataSourceByName(cmbRightDataSource, ((SourceItem)Join.RightChild).DataSourceName);
        }

        /// <summary>
        /// Selects the first item whose Name equals name; if none matches, the selection is left as
        /// it was. Every item must be an ILTComponent, or the cast throws.
        /// </summary>
        private static void SelectDataSourceByName(ComboBox combo, string name)
        {
            foreach (object item in combo.Items)
            {
                if (((ILTComponent)item).Name == name)
                {
                    combo.SelectedItem = item;
                    return;
                }
            }
        }

        /// <summary>
        /// Same as SelectDataSourceByName, but matches PropertyDescriptor names in a key column
        /// combo.
        /// </summary>
        private static void SelectColumnByName(ComboBox combo, string name)
        {
            foreach (object item in combo.Items)
            {
                if (((PropertyDescriptor)item).Name == name)
                {
                    combo.SelectedItem = item;
                    return;
                }
            }
        }

        private void FillLeftKeyColumns()
        {
            // Cleared first so columns of a previously selected source never remain; the early
            // returns leave the combo empty, which blocks validation.
            cmbLeftKeyColumn.Items.Clear();
            if (cmbLeftDataSource.SelectedItem == null)
                return;
            ITypedList list = DataSourceBase.GetTypedListFromObject(cmbLeftDataSource.SelectedItem);
            if (list == null)
                return;
            PropertyDescriptorCollection props = list.GetItemProperties(null);
            foreach (PropertyDescriptor pd in props)
            {
                // Filter out all hidden columns.
                if (!(pd is ColumnPropertyDescriptor && ((ColumnPropertyDescriptor)pd).Hidden))
                    cmbLeftKeyColumn.Items.Add(pd);
            }
            SelectColumnByName(cmbLeftKeyColumn, Join.LeftKeyColumnName);
            // Falls back to the first column when the stored name is absent. For example, a stored
            // key that is now hidden selects item 0 instead.
            if (cmbLeftKeyColumn.SelectedIndex < 0 && cmbLeftKeyColumn.Items.Count > 0)
                cmbLeftKeyColumn.SelectedIndex = 0;
        }

        private void FillRightKeyColumns()
        {
            cmbRightKeyColumn.Items.Clear();
            if (cmbRightDataSource.SelectedItem == null)
                return;
            ITypedList list = DataSourceBase.GetTypedListFromObject(cmbRightDataSource.SelectedItem);
            if (list == null)
                return;
            PropertyDescriptorCollection props = list.GetItemProperties(null);
            foreach (PropertyDescriptor pd in props)
            {
                // Filter out all hidden columns.
                if (!(pd is ColumnPropertyDescriptor && ((ColumnPropertyDescriptor)pd).Hidden))
                    cmbRightKeyColumn.Items.Add(pd);
            }
            SelectColumnByName(cmbRightKeyColumn, Join.RightKeyColumnName);
            if (cmbRightKeyColumn.SelectedIndex < 0 && cmbRightKeyColumn.Items.Count > 0)
                cmbRightKeyColumn.SelectedIndex = 0;
        }

        private void JoinEditorPage_ValidatingPage(
            object sender, 
            CancelEventArgs e)
        {
            // Keeps a cancel set by another handler, and a disabled page is never blocked.
            if (!Enabled || e.Cancel)
                return;
            e.Cancel = cmbLeftDataSource.SelectedItem == null
                || cmbLeftKeyColumn.SelectedItem == null
                || cmbRightDataSource.SelectedItem == null
                || cmbRightKeyColumn.SelectedItem == null;
        }

        private void cmbLeftDataSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillLeftKeyColumns();
            ValidatePage(false);
        }

        private void cmbRightDataSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillRightKeyColumns();
            ValidatePage(false);
        }

        private void cmbLeftKeyColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidatePage(false);
        }

        private void cmbRightKeyColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidatePage(false);
        }

        private void JoinEditorPage_Apply(object sender, CancelEventArgs e)
        {
            if (!Enabled)
                return;
            if (!ValidatePage(true))
            {
                e.Cancel = true;
                return;
            }
            // Navigation stays cancelled until every value has been written, so each early return
            // below blocks moving on.
            e.Cancel = true;
            if (cmbLeftDataSource.SelectedItem == null || cmbLeftKeyColumn.SelectedItem == null)
                return;
            Join.LeftChild = new SourceItem(
                (ILTComponent)cmbLeftDataSource.SelectedItem);
            Join.LeftKeyColumnName = ((PropertyDescriptor)cmbLeftKeyColumn.SelectedItem).Name;
            if (cmbRightDataSource.SelectedItem == null || cmbRightKeyColumn.SelectedItem == null)
                return;
            Join.RightChild = new SourceItem(
                (ILTComponent)cmbRightDataSource.SelectedItem);
            Join.RightKeyColumnName = ((PropertyDescriptor)cmbRightKeyColumn.SelectedItem).Name;
            // A null or unknown selection casts to null or falls to default and is stored as
            // FullJoin.
            switch ((string)cmbMode.SelectedItem)
            {
                case "Left":
                    Join.JoinMode = BriveVik.Data.Common.Specialized.JoinMode.LeftJoin;
                    break;
                case "Right":
                    Join.JoinMode = BriveVik.Data.Common.Specialized.JoinMode.RightJoin;
                    break;
                default:
                    Join.JoinMode = BriveVik.Data.Common.Specialized.JoinMode.FullJoin;
                    break;
            }
            e.Cancel = false;
        }
    }
}
