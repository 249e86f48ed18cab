/*
 * Wizard page where the user picks an export provider and either a set of data-source tables or a
 * report, and the choice is written into a DataExportSettings object. Descriptor, DataSources,
 * AvailableReports, Providers and Settings are read when the page is first activated, which binds
 * the controls and restores earlier choices. Choosing a provider swaps its settings control into
 * grpTextSettings. Choosing a report ticks the tables that report exports. Next and Finish both
 * validate the selection, copy it into Settings (creating it if absent) and store the
 * formatted-values flag in the registry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Data.Providers.Export;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.MSOfficeInterop.DataExport.UI
{
    public partial class PageDataExport2 : BriveVik.Common.Controls.Wizard.WizardPage
    {
        public PageDataExport2()
        {
            InitializeComponent();
            // Report controls stay hidden until ReportsVisible is set to true.
            ReportsVisible = false;
        }

        public UITypeDescriptor Descriptor { get; set; }
        public IEnumerable<ILTComponent> DataSources { get; set; }
        public IEnumerable<ILTComponent> AvailableReports { get; set; }
        public IEnumerable<IDataExportProvider> Providers { get; set; }
        public DataExportSettings Settings { get; set; }

        /// <summary>
        /// The getter reads only rbReport, while the setter switches all four report controls
        /// together.
        /// </summary>
        public bool ReportsVisible
        {
            get => rbReport.Visible;
            set
            {
                rbReport.Visible = value;
                rbTabellenauswahl.Visible = value;
                cbReports.Visible = value;
                lblReport.Visible = value;
            }
        }

        void PageDataExport_PageActivating(object sender, EventArgs e)
        {
            // Binding and restoring run only while the tree has no data source, so revisiting the
            // page keeps the user's current choices.
            if (treeSelection.DataSource == null)
            {
                rbTabellenauswahl.Checked = true;
                rbReport.Checked = false;

                cmbFormat.DisplayMember = "Description";
                cmbFormat.DataSource = Providers.ToArray();
                // Selects the first provider by default; a stored Settings.Provider that is still
                // in the list replaces it below.
                cmbFormat.SelectedIndex = 0;

                treeSelection.Descriptor = Descriptor;
                treeSelection.DataSource = DataSources;
                treeSelection.PrepareShow();
                if (Settings != null)
                {
                    // Restores previously ticked tables after PrepareShow has filled the tree.
                    treeSelection.CheckedObjects = Settings.DataSources;
                }

                cbReports.Descriptor = Descriptor;
                cbReports.DataSource = AvailableReports;
                cbReports.SelectedItem = AvailableReports?.FirstOrDefault();

                // The report option and its list are enabled only when at least one report exists.
                rbReport.Enabled = AvailableReports.FirstOrDefault() != null;
                cbReports.Enabled = rbReport.Enabled;
                lblReport.Enabled = rbReport.Enabled;

                if (Settings != null
                    && Settings.Provider != null && Providers.Contains(Settings.Provider))
                {
                    cmbFormat.SelectedItem = Settings.Provider;
                }

                // A stored report that is still available switches the page into report mode.
                if (Settings != null
                    && Settings.Report != null && AvailableReports != null &&
                    AvailableReports.Contains(Settings.Report))
                {
                    cbReports.SelectedItem = Settings.Report;
                    rbReport.Checked = true;
                }

                // The box is forced on and hidden, so Finish always stores true for formatted
                // values.
                chkFormatedValues.Checked = true;
                chkFormatedValues.Visible = false; 

                // In combined export mode the table radio button and tree are disabled, and the
                // report list is disabled too.
                rbTabellenauswahl.Enabled = !Settings.CombinedExportMode;
                rbTabellenauswahl.Enabled = !Settings.CombinedExportMode;
                treeSelection.Enabled = !Settings.CombinedExportMode;
                cbReports.Enabled = rbReport.Enabled && !Settings.CombinedExportMode;

                // Runs the radio handler once to apply the enabled states and, in report mode,
                // tick the report's tables.
                rbReport_CheckedChanged(sender, e);
            }
        }

        public IDataExportProvider SelectedProvider => (IDataExportProvider)cmbFormat.SelectedItem;
        void PageDataExport2_NextPressed(object sender, CancelEventArgs e)
        {
            // Next performs the same validation and saving as Finish.
            PageDataExport_FinishPressed(sender, e);
        }
        void PageDataExport_FinishPressed(object sender, CancelEventArgs e)
        {
            IEnumerable<object> dataSources = treeSelection.CheckedObjects;

            // Fails when table mode has no ticked tables or report mode has no report selected;
            // Cancel is set and an error is shown.
            if ((dataSources.Count() <= 0 && rbTabellenauswahl.Checked) ||
                (cbReports.SelectedItem == null && rbReport.Checked))
            {
                e.Cancel = true;
                MessageBox.Show(this, Resources.ErrNoTable, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (Settings == null)
            {
                Settings = new DataExportSettings();
            }

            Settings.Provider = SelectedProvider;
            // Only the chosen mode's data is kept: table mode stores the ticked ILTComponent items
            // and drops others, and report mode stores the report; the other field is set to null.
            if (rbTabellenauswahl.Checked)
            {
                Settings.DataSources = dataSources.Where(c=>c is ILTComponent).Select(c=>(ILTComponent)c);
                Settings.Report = null;
            }
            else
            {
                Settings.DataSources = null;
                Settings.Report = cbReports.SelectedItem as ILTComponent;
            }
            Settings.Provider.UseFormatedValues = chkFormatedValues.Checked;
            // Persists the same flag under Settings\DataExport, value UseFormattedValues.
            BriveVik.Common.Registry.Registry.Default.WriteValue("Settings\\DataExport", "UseFormattedValues", chkFormatedValues.Checked);
        }

        /// <summary>
        /// Removes and disposes whatever control grpTextSettings held, then docks the new
        /// provider's control. The panel height is the control's minimum height plus the panel's
        /// top and bottom padding plus 10, e.g. 120 + 5 + 5 + 10 = 140. With no control the panel
        /// is hidden.
        /// </summary>
        void cmbFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            Control ctrl = null;
            if (SelectedProvider != null)
            {
                ctrl = SelectedProvider.SettingsControl;
            }
            List<Control> controls = new List<Control>();
            controls.AddRange(grpTextSettings.Controls.Cast<Control>());
            grpTextSettings.Controls.Clear();
            controls.ForEach(o => o.Dispose());

            if (ctrl != null)
            {
                ctrl.Dock = DockStyle.Fill;
                grpTextSettings.Controls.Add(ctrl);
                grpTextSettings.Height = ctrl.MinimumSize.Height + grpTextSettings.Padding.Top + grpTextSettings.Padding.Bottom + 10;
            }
            grpTextSettings.Visible = ctrl != null;
        }
        /// <summary>
        /// Both radio handlers set the same states: the report list follows rbReport, and the tree
        /// is enabled only in table mode outside combined export mode, with a null Settings counted
        /// as not combined.
        /// </summary>
        private void rbTabellenauswahl_CheckedChanged(object sender, EventArgs e)
        {
            cbReports.Enabled = rbReport.Checked;
            treeSelection.Enabled = rbTabellenauswahl.Checked && !(Settings?.CombinedExportMode ?? false);
        }

        private void rbReport_CheckedChanged(object sender, EventArgs e)
        {
            cbReports.Enabled = rbReport.Checked;
            treeSelection.Enabled = rbTabellenauswahl.Checked && !(Settings?.CombinedExportMode ?? false);

            FillExportedReportDataSources();
        }
        private void cbReports_SelectedItemChanged(object sender, EventArgs e)
        {
            FillExportedReportDataSources();
        }

        /// <summary>
        /// Lazily yields each tree table the report exports, matched either directly or through its
        /// filtered view; yields nothing when either list is null.
        /// </summary>
        IEnumerable<object> GetReportExportedTables(IEnumerable<object> allTables, IEnumerable<object> repTables)
        {
            if (allTables != null && repTables != null)
            {

                foreach (var table in allTables)
                {
                    if (repTables.Contains(table))
                    {
                        yield return table;
                    }
                    if (table is IFilteredViewSource filteredView && repTables.Contains(filteredView.GetFilteredView()))
                    {
                        yield return table;
                    }
                }
            }
        }

        void FillExportedReportDataSources()
        {
            // Does nothing while the report list is disabled, so in table mode the user's ticks
            // are left as they are.
            if (!cbReports.Enabled)
            {
                return;
            }
            var report = cbReports.SelectedItem as IReport;
            // When the report's iteration controller does not implement IExportsTables, the ticks
            // stay unchanged.
            IExportsTables exports = report?.IterationController as IExportsTables;
            if (exports != null)
            {
                // repTables defines which tables of the report should be exported.
                IEnumerable<object> repTables = exports.GetExportedTables();
                // allTables defines all tables which the drop-down exporting tree control contains.
                IEnumerable<object> allTables = treeSelection.DataSource as IEnumerable<object>;
                treeSelection.CheckedObjects = GetReportExportedTables(allTables, repTables);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
