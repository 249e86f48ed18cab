/*
 * Wizard dialog for tour planning that shows four pages in a fixed order and keeps the state those
 * pages share: the document, the plan settings and worker, a data source with its filter row, and
 * an editing controller. The data source and controller are built lazily from Document and
 * PlanSettings, so both must be set before InitializeTourPlan is called or EditingController is
 * read. Holding Shift and Control while the dialog is constructed turns on the Debug flag.
 */
namespace CYRINO.Easymap.Tours.UI
{
    using CYRINO.Easymap.Tours.Data;
    using CYRINO.Easymap.Tours.Internal;
    using BriveVik.Common.Controls.Wizard;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.App.Kopplung.EditController;
    using BriveVik.Easymap.Controls.Kopplung.EditController;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog zu einer Tourenplanung.
    /// </summary>
    public class TourWizard : WizardDialog
    {

        #region Private Fields

        private IEMEditingController _EditingController;
        private System.ComponentModel.IContainer components;
        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public TourWizard()
        {
            this.InitializeComponent();

            this.CaptionXamlImageDefinition = Properties.Resources.Tours;

            // Pages appear in the order they are added.
            this.Pages.Add(new PageSelectData());
            this.Pages.Add(new PageSelectCustomerData());
            this.Pages.Add(new PageSettingsEmployee());
            this.Pages.Add(new PageSettingsCustomer());

            this.SetHelpProvider("ToursWorkload");

            // The modifier keys are read once, at construction; only Shift plus Control with no
            // other modifier enables Debug.
            var mod = Control.ModifierKeys;
            if (mod == (Keys.Shift | Keys.Control))
            {
                this.Debug = true;
            }
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Dokument.
        /// </summary>
        [Browsable(false)]
        public BriveVik.Easymap.App.Doc.EMDocument Document { get; set; }

        /// <summary>
        /// Einstellung der Tourenplanung.
        /// </summary>
        [Browsable(false)]
        public TourPlanSettings PlanSettings { get; set; }

        [Browsable(false)]
        public TourPlanWorker PlanWorker { get; set; }

        #endregion Public Properties

        #region Internal Properties

        [Browsable(false)]
        internal TourWorkerDataSource Datasource { get; set; }

        [Browsable(false)]
        internal bool Debug { get; set; }

        /// <summary>
        /// Filter.
        /// </summary>
        [Browsable(false)]
        internal TourDataRow Row { get; set; }

        #endregion Internal Properties

        #region Internal Methods

        internal void InitializeTourPlan()
        {
            // The data source is created on the first call only and reused afterwards, while a new
            // filter row is created on every call.
            if (this.Datasource == null)
            {
                // Built from the current PlanSettings and Document, so both must already be
                // assigned.
                this.Datasource = TourPlanWorker.CreateDatasource(this.PlanSettings, this.Document);
            }

            this.Row = this.Datasource.CreateFilterRow();
        }

        #endregion Internal Methods

        #region Public Properties

        /// <summary>
        /// EditController zum Editieren der Daten.
        /// </summary>
        [Browsable(false)]
        public IEMEditingController EditingController
        {
            get
            {
                // Created on first access from the Document assigned at that moment; a Document
                // set later is not used by an existing controller.
                if (this._EditingController == null)
                {
                    var edc = new DefaultEditDataLayerController(this.Document, AnalyseGeocoderDefinitionRanges.Active, KopplungTypes.Object);
                    // The controller is wrapped in a filtering controller with AllowKopplungFilter
                    // turned off before it is cached.
                    var edCtr = new FilteredEditingController(edc);
                    edCtr.AllowKopplungFilter = false;
                    this._EditingController = edCtr;
                }

                return this._EditingController;
            }
        }
        #endregion Public Properties
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);

            // After the base dispose, every shared reference is dropped, including the cached
            // controller, so a later access to EditingController would build a new one.
            this.Datasource = null;
            this.Document = null;
            this.PlanWorker = null;
            this.PlanSettings = null;
            this._EditingController = null;
            this.Row = null;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TourWizard));
            this.SuspendLayout();
            // 
            // TourWizard
            // 
            this.ApplyPageImage = false;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TourWizard";
            this.ResumeLayout(false);

        }
    }
}
