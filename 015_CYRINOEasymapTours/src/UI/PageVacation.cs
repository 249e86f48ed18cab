/*
 * Wizard page that edits the employee vacation part of the tour plan settings. On activation it
 * copies the stored enabled flag and table name into the controls. Selecting a table refills the
 * key, date and date-to column boxes from that table and reselects the stored column names. Each
 * change recomputes CanFinish through ValidatePage(false). On finish it validates with messages if
 * the feature is enabled, then writes the enabled flag and the selected names back to Settings.
 * Settings and Document must be assigned before the page activates.
 */
namespace CYRINO.Easymap.Tours.UI
{
    using CYRINO.Easymap.Tours.Data;
    using CYRINO.Easymap.Tours.Properties;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Controls.UIElements;
    using BriveVik.Common.Controls.Wizard;
    using BriveVik.Data.Common;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Wizardseite für Vacationdaten.
    /// </summary>
    public class PageVacation : WizardPage
    {
        #region Private Fields

        private IContainer components;

        private System.Windows.Forms.Panel panelDatasourceSettings;
        private System.Windows.Forms.Panel panelColumns;

        private TypeDescriptionComboBoxFlat cmbDateColumn;
        private System.Windows.Forms.Label label3;
        private TypeDescriptionComboBoxFlat cmbKeyColumn;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkEnabled;
        private TypeDescriptionComboBoxTree cmbTables;
        private System.Windows.Forms.Label label1;
        private TypeDescriptionComboBoxFlat cmbDateToColumn;
        private System.Windows.Forms.Label label4;
        #endregion Private Fields

        #region Public Constructors

        public PageVacation()
        {
            this.InitializeComponent();
            // The descriptor can only be assigned after InitializeComponent, because cmbTables is
            // created there.
            this.cmbTables.Descriptor = BriveVik.Easymap.App.UIDescriptors.TableUIDescriptor.Default;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Read when the page activates and when a table is selected, and written on finish, so it
        /// must not be null by then.
        /// </summary>
        public TourPlanSettings Settings { get; set; }

        /// <summary>
        /// Dokument, in dem das Template erstellt wird.
        /// </summary>
        public BriveVik.Easymap.App.Doc.EMDocument Document { get; set; }

        #endregion Public Properties

        #region Private Methods

        private void PageVacation_PageActivating(object sender, EventArgs e)
        {
            this.chkEnabled.Checked = this.Settings.EmployeeVacation.Enabled;
            // Setting Checked raises CheckedChanged only when the value actually changes, so the
            // handler is called directly to sync the panel state and CanFinish when the value
            // stays the same.
            this.chkEnabled_CheckedChanged(sender, e);

            // The list is filled before the stored table is selected so the combo can hold that
            // item; the selection then raises cmbTables_SelectedItemChanged, which loads the
            // column lists.
            this.cmbTables.DataSource = this.Document.DataSources;
            // An empty or unknown stored table name leaves the combo without a selection.
            if (!string.IsNullOrEmpty(this.Settings.EmployeeVacation.TableName))
            {
                var tbl = this.Document.FindObjectByName(this.Settings.EmployeeVacation.TableName);
                if (tbl != null)
                {
                    var ds = tbl.ToDataSource();
                    this.cmbTables.SelectedItem = tbl;
                }
            }
        }

        /// <inheritdoc/>
        public override bool ValidatePage(bool MessageAllowed)
        {
            // The base result is checked first; when the feature is unchecked, the page is valid
            // no matter what the combos hold.
            var isValid = base.ValidatePage(MessageAllowed);

            if (isValid && !this.chkEnabled.Checked)
            {
                return isValid;
            }

            // When enabled, a table, a key column and a date column are required, while the
            // date-to column is not checked. For example, a table plus a key but no date column
            // returns false.
            if (isValid && (this.cmbTables.SelectedItem is ILTComponent) && (this.cmbKeyColumn.SelectedItem is Column))
            {
                var dateColumn = this.cmbDateColumn.SelectedItem as Column;
                if (dateColumn == null)
                {
                    return false;
                }
                return isValid;
            }

            return false;
        }

        private void PageVacation_FinishPressed(object sender, CancelEventArgs e)
        {
            // Only an enabled page is validated, with messages allowed; if it fails, the finish is
            // cancelled and Settings stays unchanged.
            if (this.chkEnabled.Checked)
            {
                if (!this.ValidatePage(true))
                {
                    e.Cancel = true;
                    return;
                }
            }

            // The names are written even when the feature is disabled; any selection of the wrong
            // type is stored as null.
            this.Settings.EmployeeVacation.Enabled = this.chkEnabled.Checked;

            this.Settings.EmployeeVacation.TableName = (this.cmbTables.SelectedItem as ILTComponent)?.Name;
            this.Settings.EmployeeVacation.KeyColumnName = (this.cmbKeyColumn.SelectedItem as Column)?.Name;
            this.Settings.EmployeeVacation.DateColumnName = (this.cmbDateColumn.SelectedItem as Column)?.Name;
            this.Settings.EmployeeVacation.DateToColumnName = (this.cmbDateToColumn.SelectedItem as Column)?.Name;
        }

        private void cmbTables_SelectedItemChanged(object sender, EventArgs e)
        {
            var tbl = this.cmbTables.SelectedItem as ILTComponent;
            var ds = tbl.ToDataSource();

            // If the selected table yields no data source, all three boxes get a null source. Both
            // date boxes list only columns of type DateTime.
            this.cmbKeyColumn.DataSource = ds?.Columns?.ColumnsForUser();
            this.cmbDateColumn.DataSource = ds?.Columns?.ColumnsForUser().Where(col => col.DataType == typeof(DateTime));
            this.cmbDateToColumn.DataSource = ds?.Columns?.ColumnsForUser().Where(col => col.DataType == typeof(DateTime));

            // Stored column names are looked up with FindLocal in the new table; a name that is
            // missing there leaves that box as it was after refilling.
            if (ds != null && !string.IsNullOrEmpty(this.Settings.EmployeeVacation.KeyColumnName))
            {
                var col = ds.Columns.FindLocal(this.Settings.EmployeeVacation.KeyColumnName);
                if (col != null)
                {
                    this.cmbKeyColumn.SelectedItem = col;
                }
            }

            if (ds != null && !string.IsNullOrEmpty(this.Settings.EmployeeVacation.DateColumnName))
            {
                var col = ds.Columns.FindLocal(this.Settings.EmployeeVacation.DateColumnName);
                if (col != null)
                {
                    this.cmbDateColumn.SelectedItem = col;
                }
            }

            if (ds != null && !string.IsNullOrEmpty(this.Settings.EmployeeVacation.DateToColumnName))
            {
                var col = ds.Columns.FindLocal(this.Settings.EmployeeVacation.DateToColumnName);
                if (col != null)
                {
                    this.cmbDateToColumn.SelectedItem = col;
                }
            }

            // Recomputed last, so it reflects the restored column selections.
            this.CanFinish = this.ValidatePage(false);
        }

        private void chkEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // panelColumns holds the table and column boxes but not the checkbox, so unchecking
            // locks only those boxes.
            this.panelColumns.Enabled = this.chkEnabled.Checked;
            this.CanFinish = this.ValidatePage(false);
        }

        private void cmbKeyColumn_SelectedItemChanged(object sender, EventArgs e)
        {
            // Only the key and date boxes are wired to this recomputation; a change in the date-to
            // box does not update CanFinish.
            this.CanFinish = this.ValidatePage(false);
        }

        private void cmbDateColumn_SelectedItemChanged(object sender, EventArgs e)
        {
            this.CanFinish = this.ValidatePage(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);

            // References are dropped after the base dispose, so they are not kept alive by this
            // page.
            this.Document = null;
            this.Settings = null;
        }

        /// <summary>
        /// Designer layout: panelDatasourceSettings contains chkEnabled and panelColumns, and the
        /// handlers for selection, check, activation and finish are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageVacation));
            this.panelDatasourceSettings = new System.Windows.Forms.Panel();
            this.panelColumns = new System.Windows.Forms.Panel();
            this.cmbDateToColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbDateColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbKeyColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbTables = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
            this.label1 = new System.Windows.Forms.Label();
            this.chkEnabled = new System.Windows.Forms.CheckBox();
            this.panelDatasourceSettings.SuspendLayout();
            this.panelColumns.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelDatasourceSettings
            // 
            this.panelDatasourceSettings.Controls.Add(this.panelColumns);
            this.panelDatasourceSettings.Controls.Add(this.chkEnabled);
            resources.ApplyResources(this.panelDatasourceSettings, "panelDatasourceSettings");
            this.panelDatasourceSettings.Name = "panelDatasourceSettings";
            // 
            // panelColumns
            // 
            this.panelColumns.Controls.Add(this.cmbDateToColumn);
            this.panelColumns.Controls.Add(this.label4);
            this.panelColumns.Controls.Add(this.cmbDateColumn);
            this.panelColumns.Controls.Add(this.label3);
            this.panelColumns.Controls.Add(this.cmbKeyColumn);
            this.panelColumns.Controls.Add(this.label2);
            this.panelColumns.Controls.Add(this.cmbTables);
            this.panelColumns.Controls.Add(this.label1);
            resources.ApplyResources(this.panelColumns, "panelColumns");
            this.panelColumns.Name = "panelColumns";
            // 
            // cmbDateToColumn
            // 
            resources.ApplyResources(this.cmbDateToColumn, "cmbDateToColumn");
            this.cmbDateToColumn.Name = "cmbDateToColumn";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cmbDateColumn
            // 
            resources.ApplyResources(this.cmbDateColumn, "cmbDateColumn");
            this.cmbDateColumn.Name = "cmbDateColumn";
            this.cmbDateColumn.SelectedItemChanged += new System.EventHandler(this.cmbDateColumn_SelectedItemChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbKeyColumn
            // 
            resources.ApplyResources(this.cmbKeyColumn, "cmbKeyColumn");
            this.cmbKeyColumn.Name = "cmbKeyColumn";
            this.cmbKeyColumn.SelectedItemChanged += new System.EventHandler(this.cmbKeyColumn_SelectedItemChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cmbTables
            // 
            this.cmbTables.AutosizeDropDownWidth = false;
            this.cmbTables.DefaultDropDownDirection = ToolStripDropDownDirection.Right;
            resources.ApplyResources(this.cmbTables, "cmbTables");
            this.cmbTables.DropDownControl = null;
            this.cmbTables.Name = "cmbTables";
            this.cmbTables.SelectedItemChanged += new System.EventHandler(this.cmbTables_SelectedItemChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // chkEnabled
            // 
            resources.ApplyResources(this.chkEnabled, "chkEnabled");
            this.chkEnabled.Name = "chkEnabled";
            this.chkEnabled.UseVisualStyleBackColor = true;
            this.chkEnabled.CheckedChanged += new System.EventHandler(this.chkEnabled_CheckedChanged);
            // 
            // PageVacation
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelDatasourceSettings);
            this.Name = "PageVacation";
            this.PageActivating += new System.EventHandler(this.PageVacation_PageActivating);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageVacation_FinishPressed);
            this.panelDatasourceSettings.ResumeLayout(false);
            this.panelDatasourceSettings.PerformLayout();
            this.panelColumns.ResumeLayout(false);
            this.panelColumns.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion Private Methods
    }
}
