/*
 * A wizard page that edits the customer settings of a tour plan, each held as a scripting
 * expression: visits per week, rhythm, service time, visit-pattern options, last visit, score, and
 * per-weekday opening hours. On every activation it takes the wizard's PlanSettings, syncs the
 * opening-hours combo box and shows or hides the workload-only fields. On the first activation
 * only, it binds one editor per expression, evaluated against the wizard's row. Binder validation
 * drives CanFinish, and both Next and Finish presses are cancelled while any binder is invalid.
 * The binders collected here are disposed in the partial class's Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CYRINO.Easymap.Tours.Data;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.HighDPI;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Winforms.Scripting.UI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung.EditController;

namespace CYRINO.Easymap.Tours.UI
{
    public partial class PageSettingsCustomer : WizardPage
    {
        /// <summary>
        /// The explicit cast means this page only works inside a TourWizard; any other parent
        /// wizard type makes the property throw InvalidCastException.
        /// </summary>
        [Browsable(false)]
        public EMDocument Document => ((TourWizard)ParentWizard).Document;

        [Browsable(false)]
        public TourPlanWorker TourPlanWorker => ((TourWizard)ParentWizard).PlanWorker;


        [Browsable(false)]
        public IEMEditingController EditingController => this.TourWizard.EditingController;

        [Browsable(false)]
        internal TourWorkerDataSource DataSource => this.TourWizard.Datasource;

        /// <summary>
        /// Reassigned from the wizard on every activation, but the binders are built once and keep
        /// the expression objects read from the instance present at the first activation.
        /// </summary>
        private TourPlanSettings PlanSettings { get; set; }

        private TourWizard TourWizard => (TourWizard)ParentWizard;

        /// <summary>
        /// Null until the first activation, then holds one binder per bound editor: 7 single
        /// settings plus 5 per weekday, 42 in all. The null state tells the combo handler that
        /// binding has not happened yet.
        /// </summary>
        private List<ScriptingExpressionTextDataBinder> _Binders;

        public PageSettingsCustomer()
        {
            InitializeComponent();
        }

        private void PageSettings_PageActivating(object sender, EventArgs e)
        {
            this.PlanSettings = this.TourWizard.PlanSettings;

            // Index 0 means opening hours are used and index 1 means they are not. A change of
            // index runs cmbUseOpeningHours_SelectedIndexChanged, which sets the table's
            // visibility and writes the flag back. On the first visit that handler skips
            // validation because _Binders is still null.
            this.cmbUseOpeningHours.SelectedIndex = this.PlanSettings.UseOpeningHours ? 0 : 1;

            SetMode(this.PlanSettings);

            // Binding runs only on the first activation; later activations reuse the existing
            // binders and just revalidate.
            if (_Binders == null)
            {
                // Service time uses the long hours-and-minutes time format, while the opening-hour
                // editors below use the short time format.
                var sonderFormat = new BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting(BriveVik.Data.FormatSettings.SonderformatType.ZeitLangHM);
                var sonderFormatShortTime = new BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting(BriveVik.Data.FormatSettings.SonderformatType.Zeit);
                // Converter for the boolean expressions: the flexible-visit-pattern option and
                // each day's enabled flag.
                var typeConverter = new BriveVik.Common.TypeConverter.BoolDefaultTypeConverter() { ThrowException = true };
                var zahlFormatSettings = new BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting(0, false);
                var dateFormatSettings = new BriveVik.Easymap.App.DataManager.FormatSettings.EMDateTimeFormatSetting();
                _Binders = new List<ScriptingExpressionTextDataBinder>();
                BindControl(this.edtVisitsPerWeek, PlanSettings.NumberOfVisitsPerWeek, zahlFormatSettings);
                BindControl(this.edtRhythm, PlanSettings.VisitRhythmInWeeks, zahlFormatSettings);
                BindControl(this.edtServiceTime, PlanSettings.ServiceTime, sonderFormat);
                BindControl(this.edtFlexibleChoiceOfVisitPatterns, PlanSettings.NoFlexibleChoiceOfVisitPatterns, typeConverter);
                BindControl(this.edtMaximumNumberOfVisitPatternDeviations, PlanSettings.MaximumNumberOfVisitPatternDeviations, zahlFormatSettings);
                BindControl(this.edtLastVisit, PlanSettings.LastVisit, dateFormatSettings);
                BindControl(this.edtScore, PlanSettings.Score, zahlFormatSettings);
                // Opening hours are indexed like System.DayOfWeek: Monday to Saturday use 1 to 6
                // and Sunday uses 0, so Sunday is bound last but at index 0.
                BindControl(this.edtOpenMonday, PlanSettings.CustomerOpeningHours[1].Enabled, typeConverter);
                BindControl(this.edtOpenMondayFrom1, PlanSettings.CustomerOpeningHours[1].From1, sonderFormatShortTime);
                BindControl(this.edtOpenMondayTo1, PlanSettings.CustomerOpeningHours[1].To1, sonderFormatShortTime);
                BindControl(this.edtOpenMondayFrom2, PlanSettings.CustomerOpeningHours[1].From2, sonderFormatShortTime);
                BindControl(this.edtOpenMondayTo2, PlanSettings.CustomerOpeningHours[1].To2, sonderFormatShortTime);
                BindControl(this.edtOpenTuesday, PlanSettings.CustomerOpeningHours[2].Enabled, typeConverter);
                BindControl(this.edtOpenTuesdayFrom1, PlanSettings.CustomerOpeningHours[2].From1, sonderFormatShortTime);
                BindControl(this.edtOpenTuesdayTo1, PlanSettings.CustomerOpeningHours[2].To1, sonderFormatShortTime);
                BindControl(this.edtOpenTuesdayFrom2, PlanSettings.CustomerOpeningHours[2].From2, sonderFormatShortTime);
                BindControl(this.edtOpenTuesdayTo2, PlanSettings.CustomerOpeningHours[2].To2, sonderFormatShortTime);
                BindControl(this.edtOpenWednesday, PlanSettings.CustomerOpeningHours[3].Enabled, typeConverter);
                BindControl(this.edtOpenWednesdayFrom1, PlanSettings.CustomerOpeningHours[3].From1, sonderFormatShortTime);
                BindControl(this.edtOpenWednesdayTo1, PlanSettings.CustomerOpeningHours[3].To1, sonderFormatShortTime);
                BindControl(this.edtOpenWednesdayFrom2, PlanSettings.CustomerOpeningHours[3].From2, sonderFormatShortTime);
                BindControl(this.edtOpenWednesdayTo2, PlanSettings.CustomerOpeningHours[3].To2, sonderFormatShortTime);
                BindControl(this.edtOpenThursday, PlanSettings.CustomerOpeningHours[4].Enabled, typeConverter);
                BindControl(this.edtOpenThursdayFrom1, PlanSettings.CustomerOpeningHours[4].From1, sonderFormatShortTime);
                BindControl(this.edtOpenThursdayTo1, PlanSettings.CustomerOpeningHours[4].To1, sonderFormatShortTime);
                BindControl(this.edtOpenThursdayFrom2, PlanSettings.CustomerOpeningHours[4].From2, sonderFormatShortTime);
                BindControl(this.edtOpenThursdayTo2, PlanSettings.CustomerOpeningHours[4].To2, sonderFormatShortTime);
                BindControl(this.edtOpenFriday, PlanSettings.CustomerOpeningHours[5].Enabled, typeConverter);
                BindControl(this.edtOpenFridayFrom1, PlanSettings.CustomerOpeningHours[5].From1, sonderFormatShortTime);
                BindControl(this.edtOpenFridayTo1, PlanSettings.CustomerOpeningHours[5].To1, sonderFormatShortTime);
                BindControl(this.edtOpenFridayFrom2, PlanSettings.CustomerOpeningHours[5].From2, sonderFormatShortTime);
                BindControl(this.edtOpenFridayTo2, PlanSettings.CustomerOpeningHours[5].To2, sonderFormatShortTime);
                BindControl(this.edtOpenSaturday, PlanSettings.CustomerOpeningHours[6].Enabled, typeConverter);
                BindControl(this.edtOpenSaturdayFrom1, PlanSettings.CustomerOpeningHours[6].From1, sonderFormatShortTime);
                BindControl(this.edtOpenSaturdayTo1, PlanSettings.CustomerOpeningHours[6].To1, sonderFormatShortTime);
                BindControl(this.edtOpenSaturdayFrom2, PlanSettings.CustomerOpeningHours[6].From2, sonderFormatShortTime);
                BindControl(this.edtOpenSaturdayTo2, PlanSettings.CustomerOpeningHours[6].To2, sonderFormatShortTime);
                BindControl(this.edtOpenSunday, PlanSettings.CustomerOpeningHours[0].Enabled, typeConverter);
                BindControl(this.edtOpenSundayFrom1, PlanSettings.CustomerOpeningHours[0].From1, sonderFormatShortTime);
                BindControl(this.edtOpenSundayTo1, PlanSettings.CustomerOpeningHours[0].To1, sonderFormatShortTime);
                BindControl(this.edtOpenSundayFrom2, PlanSettings.CustomerOpeningHours[0].From2, sonderFormatShortTime);
                BindControl(this.edtOpenSundayTo2, PlanSettings.CustomerOpeningHours[0].To2, sonderFormatShortTime);

            }

            // Validates every binder as soon as the page is shown, so CanFinish matches the
            // current expressions before the user edits anything.
            this.ValidatePage();

        }

        /// <summary>
        /// Attaches the expression to the editor, using the wizard's row and that row's data source
        /// as the evaluation context. It also subscribes to the editor's validation so CanFinish
        /// follows each edit. _Binders must already exist, or the Add call throws
        /// NullReferenceException.
        /// </summary>
        private void BindControl(ScriptingExpressionEditorControl control, IScriptingExpression context, TypeConverter converter)
        {
            control.SetScriptingExpression(context, this.TourWizard.Row, this.TourWizard.Row.DataSource, converter);
            control.AfterValidating += new EventHandler<CancelEventArgs>(this.AfterValidating);
            _Binders.Add(control.Binder);
        }

        /// <summary>
        /// Workload mode shows the score panel and the From/To time columns with their headers. Any
        /// other mode hides them, leaving only the day labels and the per-day enabled editors in
        /// the opening-hours table.
        /// </summary>
        private void SetMode(TourPlanSettings settings)
        {
            var visible = settings.Mode == TourPlanMode.Workload;
            this.panelScore.Visible = visible;
            this.lblCustomerFrom1.Visible = visible;
            this.lblCustomerFrom2.Visible = visible;
            this.lblCustomerTo1.Visible = visible;
            this.lblCustomerTo2.Visible = visible;
            this.edtOpenMondayFrom1.Visible = visible;
            this.edtOpenMondayFrom2.Visible = visible;
            this.edtOpenMondayTo1.Visible = visible;
            this.edtOpenMondayTo2.Visible = visible;
            this.edtOpenTuesdayFrom1.Visible = visible;
            this.edtOpenTuesdayFrom2.Visible = visible;
            this.edtOpenTuesdayTo1.Visible = visible;
            this.edtOpenTuesdayTo2.Visible = visible;
            this.edtOpenWednesdayFrom1.Visible = visible;
            this.edtOpenWednesdayFrom2.Visible = visible;
            this.edtOpenWednesdayTo1.Visible = visible;
            this.edtOpenWednesdayTo2.Visible = visible;
            this.edtOpenThursdayFrom1.Visible = visible;
            this.edtOpenThursdayFrom2.Visible = visible;
            this.edtOpenThursdayTo1.Visible = visible;
            this.edtOpenThursdayTo2.Visible = visible;
            this.edtOpenFridayFrom1.Visible = visible;
            this.edtOpenFridayFrom2.Visible = visible;
            this.edtOpenFridayTo1.Visible = visible;
            this.edtOpenFridayTo2.Visible = visible;
            this.edtOpenSaturdayFrom1.Visible = visible;
            this.edtOpenSaturdayFrom2.Visible = visible;
            this.edtOpenSaturdayTo1.Visible = visible;
            this.edtOpenSaturdayTo2.Visible = visible;
            this.edtOpenSundayFrom1.Visible = visible;
            this.edtOpenSundayFrom2.Visible = visible;
            this.edtOpenSundayTo1.Visible = visible;
            this.edtOpenSundayTo2.Visible = visible;
        }


        /// <summary>
        /// Reads each binder's stored Valid flag without revalidating. One invalid editor, for
        /// example a bad Tuesday To1 time, keeps Finish disabled until it is corrected. CanNext is
        /// left untouched here.
        /// </summary>
        private void AfterValidating(object sender, CancelEventArgs e)
        {
            this.CanFinish = _Binders.All(x => x.Valid);
        }

        private bool ValidatePage()
        {
            // Both buttons are disabled before validating, so nothing can be pressed while the
            // binders are being checked.
            this.CanNext = false;
            this.CanFinish = false;

            var invalid = false;

            // Count runs Validate on every binder, so each binder's Valid flag and error display
            // are refreshed in this pass.
            invalid = _Binders.Count(x => !x.Validate()) > 0;

            // CanNext ends false whatever the outcome; only CanFinish follows the validation
            // result.
            this.CanNext = false;
            this.CanFinish = !invalid;

            // True only when no binder reported a failure, which is what the Next and Finish
            // handler relies on.
            return !invalid;
        }

        /// <summary>
        /// Wired to both NextPressed and FinishPressed. Setting Cancel keeps the wizard on this
        /// page while any expression is invalid, and the full validation pass also refreshes the
        /// error display of every editor.
        /// </summary>
        private void PageSettings_FinishPressed(object sender, CancelEventArgs e)
        {
            e.Cancel = !ValidatePage();
        }

        /// <summary>
        /// Index 0 shows the opening-hours table and stores UseOpeningHours = true. Index 1 hides
        /// the table and stores false, but the opening-hour binders stay in place and are still
        /// validated.
        /// </summary>
        private void cmbUseOpeningHours_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.tblOpeningHours.Visible = this.cmbUseOpeningHours.SelectedIndex == 0;
            this.PlanSettings.UseOpeningHours = this.cmbUseOpeningHours.SelectedIndex == 0;

            // Skipped during the first activation, when SelectedIndex is set before any binder
            // exists; after that, every change revalidates the whole page.
            if (_Binders != null)
            {
                this.ValidatePage();
            }
        }
    }
}
