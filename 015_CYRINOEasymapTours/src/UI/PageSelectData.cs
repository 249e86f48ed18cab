/*
 * A wizard page for choosing the employee table, its key and name columns, and geocoder settings.
 * On activation it restores an earlier choice from the wizard's shared TourPlanSettings. Any
 * change to the table, a column combo or the geocoder re-runs ValidatePage, which turns Next on or
 * off. Next and Finish both call one handler, which validates again and writes the choices back
 * into PlanSettings.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;

namespace CYRINO.Easymap.Tours.UI
{
    public partial class PageSelectData : BriveVik.Common.Controls.Wizard.WizardPage
    {
        public PageSelectData()
        {
            InitializeComponent();
        }

        [Browsable(false)]
        public EMDocument Document
        {
            // Casts ParentWizard to TourWizard, so this and the two properties below work only
            // once the page is hosted in a TourWizard.
            get { return ((TourWizard)ParentWizard).Document; }
        }

        [Browsable(false)]
        public TourPlanSettings PlanSettings
        {
            get { return ((TourWizard)ParentWizard).PlanSettings; }
        }

        [Browsable(false)]
        public IEMEditingController EditingController
        {
            get { return ((TourWizard)ParentWizard).EditingController; }
        }

        public ILTComponent DataSource { get; set; }

        private void PageSelectData_PageActivating(object sender, EventArgs e)
        {
            // The controller is set before DataSource so the selector has it when the saved table
            // is applied.
            tableKopplungSelector1.EditController = EditingController;
            if (!String.IsNullOrEmpty(PlanSettings.EmployeeTableName))
            {
                ILTComponent d = Document.FindObjectByName(PlanSettings.EmployeeTableName);
                if (d != null)
                {
                    tableKopplungSelector1.DataSource = d;
                    // Called directly so the combos are filled, saved columns restored and
                    // validation run as part of activation.
                    tableKopplungSelector1_DataSourceChanged(sender, e);
                }
            }
        }

        private void tableKopplungSelector1_DataSourceChanged(object sender, EventArgs e)
        {
            ILTComponent d = tableKopplungSelector1.DataSource;
            if (d != null)
            {
                DataSource = d;
                IDataSource ds = d.ToIDataSource();
                cmbKeyColumn.DataSource = ds.Columns.ColumnsForUser();
                cmbNameColumn.DataSource = ds.Columns.ColumnsForUser();
                // Saved columns and geocoder are restored only when the chosen table is the one
                // saved; another table leaves the combos without a restored selection.
                if (d.Name == PlanSettings.EmployeeTableName)
                {
                    if (!String.IsNullOrEmpty(PlanSettings.EmployeeKeyColumnName))
                    {
                        // Looked up by name or caption; if no column matches, the combo keeps its
                        // current selection.
                        Column c = ds.Columns.FromNameOrCaption(PlanSettings.EmployeeKeyColumnName);
                        if (c != null)
                        {
                            cmbKeyColumn.SelectedItem = c;
                        }
                    }
                    if (!String.IsNullOrEmpty(PlanSettings.EmployeeNameColumnName))
                    {
                        Column c = ds.Columns.FromNameOrCaption(PlanSettings.EmployeeNameColumnName);
                        if (c != null)
                        {
                            cmbNameColumn.SelectedItem = c;
                        }
                    }
                    if (PlanSettings.EmployeeGeocoder != null)
                    {
                        tableKopplungSelector1.SetGeocoder(PlanSettings.EmployeeGeocoder, null);                    
                    }
                }
                panelColumns.Visible = true;
            }
            else
            {
                // With no table, everything is cleared and the columns panel is hidden, so
                // validation fails and Next stays off.
                DataSource = null;
                cmbKeyColumn.DataSource = null;
                cmbNameColumn.DataSource = null;
                panelColumns.Visible = false;
            }

            ValidatePage();
        }

        private bool ValidatePage()
        {
            // Both flags are reset first so every early return leaves Next disabled.
            CanNext = false;
            CanFinish = false;

            if (DataSource == null) return false;
            if (cmbKeyColumn.SelectedItem == null) return false;
            if (cmbNameColumn.SelectedItem == null) return false;
            if (!tableKopplungSelector1.GeocoderSettingsOk) return false;

            CanNext = true;
            // Finish stays off even when the page is valid; the user can only move on with Next.
            CanFinish = false;
            return true;
        }

        private void PageSelectData_NextPressed(object sender, CancelEventArgs e)
        {
            // Validation runs again because this handler also serves Finish; cancelling keeps the
            // wizard on this page.
            e.Cancel = !ValidatePage();
            if (e.Cancel) return;

            PlanSettings.EmployeeTableName = DataSource.Name;
            // The casts rely on validation having ensured both selections are non-null; the
            // column's Name is stored even if it was restored by caption.
            PlanSettings.EmployeeKeyColumnName = ((Column)cmbKeyColumn.SelectedItem).Name;
            PlanSettings.EmployeeNameColumnName = ((Column)cmbNameColumn.SelectedItem).Name;
            PlanSettings.EmployeeDataSource = DataSource;
            PlanSettings.EmployeeGeocoder = tableKopplungSelector1.GetGeocoder();
        }

        /// <summary>
        /// Both column combos use this handler, so a change in either re-checks the page.
        /// </summary>
        private void cmbKeyColumn_SelectedItemChanged(object sender, EventArgs e)
        {
            ValidatePage();
        }

        private void tableKopplungSelector1_GeocoderChanged(object sender, EventArgs e)
        {
            ValidatePage();
        }
    }
}
