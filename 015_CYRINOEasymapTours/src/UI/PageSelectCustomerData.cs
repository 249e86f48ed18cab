/*
 * Provides the wizard page where the user picks the customer table, its coordinate linkage or
 * geocoder, and the key, name and reference columns. When the page activates, settings already
 * stored in the wizard's TourPlanSettings are restored. When Next or Finish is pressed, the
 * selections are written back and the joined data source is built and checked for rows. After
 * every relevant change, ValidatePage enables Next only when all choices are made.
 */
using CYRINO.Easymap.Tours.Data;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Services.Geocoding;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CYRINO.Easymap.Tours.UI {
    public partial class PageSelectCustomerData : BriveVik.Common.Controls.Wizard.WizardPage {

        public PageSelectCustomerData() {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the EasyMap document.
        /// </summary>
        /// <value>EasyMap document</value>
        [Browsable(false)]
        public EMDocument Document => ((TourWizard)ParentWizard).Document;

        /// <summary>
        /// Gets the plan settings.
        /// </summary>
        /// <value>Planning settings</value>
        [Browsable(false)]
        public TourPlanSettings PlanSettings => ((TourWizard)ParentWizard).PlanSettings;

        /// <summary>
        /// Gets the editing controller.
        /// </summary>
        [Browsable(false)]
        public IEMEditingController EditingController => ((TourWizard)ParentWizard).EditingController;

        /// <summary>
        /// Gets or sets the joined data source.
        /// </summary>
        /// <value>
        /// The joined data source.
        /// </value>
        [Browsable(false)]
        internal TourWorkerDataSource JoinedDataSource {
            // Stored on the wizard, so later pages read the joined source built here.
            get => ((TourWizard)ParentWizard).Datasource;
            set => ((TourWizard)ParentWizard).Datasource = value;
        }

        /// <summary>
        /// Set only by the data source change handler; null means no table is selected.
        /// </summary>
        public ILTComponent DataSource { get; set; }
        

        private void PageSelectCustomerData_PageActivating(object sender, EventArgs e) {
            // The editing controller is assigned on every activation, before any data source is
            // restored.
            tableKopplungSelector1.EditController = EditingController;
            if (!string.IsNullOrEmpty(PlanSettings.CustomerTableName)) {
                //Suche nach Datenquelle auf dem eine Kopplung hinterlegt wurde (Name)
                ILTComponent dataSource = Document.FindObjectByName(PlanSettings.CustomerTableName);
                // If the saved table name no longer resolves, the selector is left as it is and no
                // saved columns are restored.
                if (dataSource != null) {
                    tableKopplungSelector1.DataSource = dataSource;
                    // The handler is called directly so the column lists are filled and the saved
                    // selections applied during activation.
                    tableKopplungSelector1_DataSourceChanged(sender, e);
                }
            }
        }

        private void tableKopplungSelector1_DataSourceChanged(object sender, EventArgs e) {
            ILTComponent dataSource = tableKopplungSelector1.DataSource;
            if (dataSource != null) {
                DataSource = dataSource;
                IDataSource ds = dataSource.ToIDataSource();
                // Each of the three combo boxes is filled from the user-visible columns of the
                // same source.
                cmbKeyColumn.DataSource = ds.Columns.ColumnsForUser();
                cmbNameColumn.DataSource = ds.Columns.ColumnsForUser();
                cmbReferenceColumn.DataSource = ds.Columns.ColumnsForUser();
                // Saved columns and the geocoder are applied only when the selected table is the
                // one named in the settings, so picking another table keeps the combo boxes' own
                // defaults.
                if (dataSource.Name == PlanSettings.CustomerTableName) {
                    //Falls Datenquelle zuvor eingestellt wurde, für Key auch gewünschte Spalte wählen
                    if (!string.IsNullOrEmpty(PlanSettings.CustomerKeyColumnName)) {
                        var cln = ds.Columns.FromNameOrCaption(PlanSettings.CustomerKeyColumnName);
                        // A saved column that can no longer be found by name or caption leaves the
                        // current selection unchanged.
                        if (cln != null) {
                            cmbKeyColumn.SelectedItem = cln;
                        }
                    }
                    //Falls Datenquelle zuvor eingestellt wurde, für Visit Name auch gewünschte Spalte wählen
                    if (!string.IsNullOrEmpty(PlanSettings.CustomerNameColumnName)) {
                        var cln = ds.Columns.FromNameOrCaption(PlanSettings.CustomerNameColumnName);
                        if (cln != null) {
                            cmbNameColumn.SelectedItem = cln;
                        }
                    }
                    //Falls Datenquelle zuvor eingestellt wurde, für Referenz auch gewünschte Spalte wählen
                    if (!string.IsNullOrEmpty(PlanSettings.CustomerReferenceColumnName)) {
                        var cln = ds.Columns.FromNameOrCaption(PlanSettings.CustomerReferenceColumnName);
                        if (cln != null) {
                            cmbReferenceColumn.SelectedItem = cln;
                        }
                    }
                    if (PlanSettings.CustomerGeocoder != null) {
                        tableKopplungSelector1.SetGeocoder(PlanSettings.CustomerGeocoder);
                    }
                }
                panelColumns.Visible = true;
            } else {
                // Without a data source all column lists are emptied and hidden, and the page cannot go on.
                DataSource = null;
                cmbKeyColumn.DataSource = null;
                cmbNameColumn.DataSource = null;
                cmbReferenceColumn.DataSource = null;
                panelColumns.Visible = false;
            }
            // Runs in both branches, so clearing the source also disables Next.
            ValidatePage();
        }

        private bool ValidatePage() {
            //Controllbuttons für gesamten Wizard zunächst deaktivieren
            CanNext = false;
            CanFinish = false;

            //Schritt valid falls eine Datenquelle mit Koordinatenzuordnung gewählt ist
            //Und falls eine Schlüsselspalte gwählt ist die eindeutige Werte einhält
            if (DataSource == null) {
                return false;
            }
            if (cmbKeyColumn.SelectedItem == null) {
                return false;
            }
            if(cmbNameColumn.SelectedItem == null) {
                return false;
            }
            if (cmbReferenceColumn.SelectedItem == null) {
                return false;
            }
            if (!tableKopplungSelector1.GeocoderSettingsOk) {
                return false;
            }

            //Falls alles valid, entsprechende Buttons aktivieren
            CanNext = true;
            // Finish stays disabled even on a valid page, so this page can only move on with Next.
            CanFinish = false;
            return true;
        }

        /// <summary>
        /// Wired to both NextPressed and FinishPressed; nothing is written to the settings unless
        /// validation passes.
        /// </summary>
        private void PageSelectCustomerData_NextPressed(object sender, CancelEventArgs e) {
            e.Cancel = !ValidatePage();
            if (e.Cancel) {
                return;
            }
            // Names are stored so that activation can find the table and columns again; the data
            // source object and geocoder are stored as well.
            PlanSettings.CustomerTableName = DataSource.Name;
            PlanSettings.CustomerKeyColumnName = ((Column)cmbKeyColumn.SelectedItem).Name;
            PlanSettings.CustomerNameColumnName = ((Column)cmbNameColumn.SelectedItem).Name;
            PlanSettings.CustomerReferenceColumnName = ((Column)cmbReferenceColumn.SelectedItem).Name;
            PlanSettings.CustomerDataSource = DataSource;
            PlanSettings.CustomerGeocoder = tableKopplungSelector1.GetGeocoder();
            var emptyQuery = false;
            // The wait indicator is disposed by the using block even if CreateDatasource throws.
            using (new PleaseWait(this)) {
                JoinedDataSource = TourPlanWorker.CreateDatasource(PlanSettings, Document);
                emptyQuery = JoinedDataSource.Count == 0;
            }

            // Cancelling keeps the user on this page, although the settings and the joined source
            // have already been replaced.
            if (emptyQuery) {
                e.Cancel = true;
                MessageBox.Show(this, Properties.Resources.ErrQueryEmpty, Application.ProductName,
                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shared by all three column combo boxes, so any column change revalidates the page.
        /// </summary>
        private void cmbKeyColumn_SelectedItemChanged(object sender, EventArgs e) {
            ValidatePage();
        }

        /// <summary>
        /// Revalidates because ValidatePage also requires GeocoderSettingsOk.
        /// </summary>
        private void tableKopplungSelector1_GeocoderChanged(object sender, EventArgs e) {
            ValidatePage();
        }
    }
}
