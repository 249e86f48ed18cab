/*
 * Edits the tour plan settings held by the parent TourWizard, one wizard page at a time. On
 * activation the page reads PlanSettings and fills the caption, start date and daily-workload
 * choice. It binds each expression editor to one scripting expression of those settings, then
 * fills the route profile list twice: first with the defaults, then with the list fetched
 * asynchronously. ValidatePage copies caption, start date and profile back into PlanSettings and
 * decides whether Next is allowed. PageActivating must run before the other handlers, because they
 * read PlanSettings and _Binders, which it sets.
 */
using CYRINO.Easymap.Tours.UI;
using BriveVik.Common.Collections;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.TypeConverters;
using BriveVik.Data.Common.Winforms.Scripting;
using BriveVik.Data.Common.Winforms.Scripting.UI;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Tools.Tours;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace CYRINO.Easymap.Tours.UI
{
    public partial class PageSettingsEmployee : WizardPage
    {
        /// <summary>
        /// Stays null until the first activation and is then filled once. It is used for validation
        /// here and for disposal in Dispose.
        /// </summary>
        List<ScriptingExpressionTextDataBinder> _Binders;

        public PageSettingsEmployee()
        {
            InitializeComponent();
        }

        [Browsable(false)]
        public EMDocument Document => TourWizard.Document;

        [Browsable(false)]
		public TourPlanWorker TourPlanWorker => TourWizard.PlanWorker;

		[Browsable(false)]
		public IEMEditingController EditingController => TourWizard.EditingController;

		[Browsable(false)]
		internal Data.TourWorkerDataSource DataSource => TourWizard.Datasource;


        /// <summary>
        /// Every wizard-backed property above goes through this cast, so the page only works inside
        /// a TourWizard; any other parent throws InvalidCastException.
        /// </summary>
        private TourWizard TourWizard => (TourWizard)ParentWizard;

        /// <summary>
        /// Points at the wizard's own settings object, so edits made through the bound controls
        /// change the wizard's plan directly.
        /// </summary>
        private TourPlanSettings PlanSettings { get; set; }

        /// <summary>
        /// Because the method is async void, everything up to the route-profile await runs
        /// synchronously. ValidatePage at the end only runs once the fetched profiles are in place.
        /// </summary>
        private async void PageSettings_PageActivating(object sender, EventArgs e)
        {
            CanFinish = false;
            CanBack = false;

            // A WinForms control has one parent, so adding the link to the wizard's bottom panel
            // moves it out of this page.
            ParentWizard.PanelBottom.Controls.Add(lnkSaveDefault);

            TourWizard.InitializeTourPlan();

            PlanSettings = TourWizard.PlanSettings;

            // Only a start date exactly equal to today is moved to GetFirstDayOfWeek() of today;
            // any other stored date is kept as it is.
            if (PlanSettings.StartDate == DateTime.Today)
            {
                var monday = DateTime.Today.GetFirstDayOfWeek();
                PlanSettings.StartDate = monday;
            }
            if (string.IsNullOrEmpty(PlanSettings.Caption))
            {
                PlanSettings.Caption = "Plan 1";
            }

            txtCaption.Text = PlanSettings.Caption;
            dtStartDate.Value = PlanSettings.StartDate;

            // Index 0 means UseDailyWorkload is true and index 1 means false, the same mapping the
            // SelectedIndexChanged handler reads back. Changing the index here can raise that
            // handler before _Binders exists, which is why it checks for null.
            cmbUseDailyWorkload.SelectedIndex = PlanSettings.UseDailyWorkload ? 0 : 1;

            SetMode(PlanSettings);

            // Binding happens only on the first activation. Each BindControl call subscribes
            // AfterValidating, so binding again would add duplicate handlers and duplicate
            // binders.
            if (_Binders == null)
            {
                var tpKm = new BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting(BriveVik.Data.FormatSettings.SonderformatType.EntfernungKmM);
                var tpTime = new BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting(BriveVik.Data.FormatSettings.SonderformatType.Arbeitszeit);
                var tpZeit = new BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting(0, false);
                var tpNumber = new BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting();
                var tpBool = new BriveVik.Common.TypeConverter.BoolDefaultTypeConverter()
                {
                    ThrowException = true
                };
                var tpPercent = new BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting(BriveVik.Data.FormatSettings.NumberType.Prozent, 0, false);
                var tpText = new QuotedStringConverter();
                var tpDate = new BriveVik.Easymap.App.DataManager.FormatSettings.EMDateTimeFormatSetting();

                _Binders = new List<ScriptingExpressionTextDataBinder>();

                BindControl(edtNumberOfWeeks, PlanSettings.NumberOfWeeks, tpZeit);
                BindControl(edtUseDailyImbalance, PlanSettings.UseDailyImbalanceTolerance, tpBool);
                BindControl(edtDailyImbalance, PlanSettings.DailyImbalanceTolerance, tpPercent);
                BindControl(edtUseWeelyImbalance, PlanSettings.UseWeeklyImbalanceTolerance, tpBool);
                BindControl(edtWeeklyImbalance, PlanSettings.WeeklyImbalanceTolerance, tpPercent);
                BindControl(edtDetermineShortestVisitSequence, PlanSettings.DetermineShortestVisitSequencePerDay, tpBool);
                BindControl(edtImproveDailyWorkloadBalance, PlanSettings.ImproveDailyWorkloadBalance, tpBool);
                // EmployeeWorkDays is indexed like System.DayOfWeek: 0 is Sunday, 1 is Monday, up
                // to 6 for Saturday. Sunday is therefore bound last, from index 0.
                BindControl(edtEmployeeMonday, PlanSettings.EmployeeWorkDays[1].Enabled, tpBool);
                BindControl(edtEmployeeMondayFrom, PlanSettings.EmployeeWorkDays[1].StartTime, tpTime);
                BindControl(edtEmployeeMondayDesired, PlanSettings.EmployeeWorkDays[1].DesiredWorkload, tpKm);
                BindControl(edtEmployeeMondayMax, PlanSettings.EmployeeWorkDays[1].MaxWorkload, tpKm);
                BindControl(edtEmployeeTuesday, PlanSettings.EmployeeWorkDays[2].Enabled, tpBool);
                BindControl(edtEmployeeTuesdayFrom, PlanSettings.EmployeeWorkDays[2].StartTime, tpTime);
                BindControl(edtEmployeeTuesdayDesired, PlanSettings.EmployeeWorkDays[2].DesiredWorkload, tpKm);
                BindControl(edtEmployeeTuesdayMax, PlanSettings.EmployeeWorkDays[2].MaxWorkload, tpKm);
                BindControl(edtEmployeeWednesday, PlanSettings.EmployeeWorkDays[3].Enabled, tpBool);
                BindControl(edtEmployeeWednesdayFrom, PlanSettings.EmployeeWorkDays[3].StartTime, tpTime);
                BindControl(edtEmployeeWednesdayDesired, PlanSettings.EmployeeWorkDays[3].DesiredWorkload, tpKm);
                BindControl(edtEmployeeWednesdayMax, PlanSettings.EmployeeWorkDays[3].MaxWorkload, tpKm);
                BindControl(edtEmployeeThursday, PlanSettings.EmployeeWorkDays[4].Enabled, tpBool);
                BindControl(edtEmployeeThursdayFrom, PlanSettings.EmployeeWorkDays[4].StartTime, tpTime);
                BindControl(edtEmployeeThursdayDesired, PlanSettings.EmployeeWorkDays[4].DesiredWorkload, tpKm);
                BindControl(edtEmployeeThursdayMax, PlanSettings.EmployeeWorkDays[4].MaxWorkload, tpKm);
                BindControl(edtEmployeeFriday, PlanSettings.EmployeeWorkDays[5].Enabled, tpBool);
                BindControl(edtEmployeeFridayFrom, PlanSettings.EmployeeWorkDays[5].StartTime, tpTime);
                BindControl(edtEmployeeFridayDesired, PlanSettings.EmployeeWorkDays[5].DesiredWorkload, tpKm);
                BindControl(edtEmployeeFridayMax, PlanSettings.EmployeeWorkDays[5].MaxWorkload, tpKm);
                BindControl(edtEmployeeSaturday, PlanSettings.EmployeeWorkDays[6].Enabled, tpBool);
                BindControl(edtEmployeeSaturdayFrom, PlanSettings.EmployeeWorkDays[6].StartTime, tpTime);
                BindControl(edtEmployeeSaturdayDesired, PlanSettings.EmployeeWorkDays[6].DesiredWorkload, tpKm);
                BindControl(edtEmployeeSaturdayMax, PlanSettings.EmployeeWorkDays[6].MaxWorkload, tpKm);
                BindControl(edtEmployeeSunday, PlanSettings.EmployeeWorkDays[0].Enabled, tpBool);
                BindControl(edtEmployeeSundayFrom, PlanSettings.EmployeeWorkDays[0].StartTime, tpTime);
                BindControl(edtEmployeeSundayDesired, PlanSettings.EmployeeWorkDays[0].DesiredWorkload, tpKm);
                BindControl(edtEmployeeSundayMax, PlanSettings.EmployeeWorkDays[0].MaxWorkload, tpKm);

                BindControl(edtWeeklyWorkingHours, PlanSettings.WeeklyWorkload, tpKm);

                BindControl(edtCompactVisitDistribution, PlanSettings.CompactVisitDistribution, tpBool);

                BindControl(edtMaximumOvernightStaysPerWeek, PlanSettings.MaximumOvernightStaysPerWeek, tpZeit);
                BindControl(edtMinimumTimeSavingPerOvernightStay, PlanSettings.OvernightMinimumTimeSavingPerOvernightStay, tpKm);
                BindControl(edtMinimumTravelTimeToFieldWorkerLocation, PlanSettings.OvernightMinimumTravelTimeToEmployeeLocation, tpKm);
                BindControl(edtMaximumTravelTimeBetweenDays, PlanSettings.OvernightMaximumTravelTimeBetweenDays, tpKm);

            }

            // The defaults fill the combo box right away, so it has entries while the async fetch
            // below is still running.
            var rps1 = PlanSettings.GetDefaultRouteProfiles().ToList();

            // The items are KeyValuePair<string, string> structs, so FirstOrDefault yields a pair
            // with a null Key when nothing matches. For example, with a stored profile key absent
            // from the list, profile stays -1 and the combo shows no selection.
            var ps = rps1.Where(p => p.Key == PlanSettings.RouteProfile).FirstOrDefault();

            int profile = -1;

            if (ps.Key != null)
            {
                profile = rps1.IndexOf(ps);
            }

            cmbProfile.DataSource = rps1;
            cmbProfile.DisplayMember = "Value";
            // This comes after DataSource, which may select an item of its own. Setting the index
            // explicitly leaves either the matching profile or none selected.
            cmbProfile.SelectedIndex = profile;

            var rps = await PlanSettings.GetRouteProfilesAsync(Document, ParentWizard);

            // The fetched profiles are sorted by display text before the index lookup, so the
            // index found refers to the sorted list.
            rps1 = rps.OrderBy(p => p.Value).ToList();

            ps = rps1.Where(p => p.Key == PlanSettings.RouteProfile).FirstOrDefault();

            profile = -1;

            if (ps.Key != null)
            {
                profile = rps1.IndexOf(ps);
            }

            cmbProfile.DataSource = rps1;
            cmbProfile.DisplayMember = "Value";
            cmbProfile.SelectedIndex = profile;

            ValidatePage();
        }

        /// <summary>
        /// Gives the editor the expression, the wizard row and that row's data source, plus the
        /// converter used to turn text into the value. It also collects the control's Binder into
        /// _Binders, so it must only be called after that list exists.
        /// </summary>
        private void BindControl(ScriptingExpressionEditorControl control, IScriptingExpression context, System.ComponentModel.TypeConverter converter)
        {
            control.SetScriptingExpression(context, TourWizard.Row, TourWizard.Row.DataSource, converter);
            control.AfterValidating += AfterValidating;
            _Binders.Add(control.Binder);
        }

        /// <summary>
        /// Decides visibility from Mode, UseDailyWorkload and Debug. For example, Workload mode
        /// with UseDailyWorkload false shows the daily-workload combo but hides every Desired and
        /// Max column and both imbalance panels. In any other mode the combo and those columns are
        /// hidden and the imbalance panels are shown.
        /// </summary>
        private void SetMode(TourPlanSettings settings)
        {
            var debug = settings.Debug;

            var workload = settings.Mode == Data.TourPlanMode.Workload;

            var dailyWorkload = settings.UseDailyWorkload;

            panelUseDailyWorkload.Visible = workload;
            lblEmployeeDesired.Visible = workload && dailyWorkload;
            lblEmployeeMax.Visible = workload && dailyWorkload;

            edtEmployeeMondayDesired.Visible = workload && dailyWorkload;
            edtEmployeeMondayMax.Visible = workload && dailyWorkload;

            edtEmployeeTuesdayDesired.Visible = workload && dailyWorkload;
            edtEmployeeTuesdayMax.Visible = workload && dailyWorkload;

            edtEmployeeWednesdayDesired.Visible = workload && dailyWorkload;
            edtEmployeeWednesdayMax.Visible = workload && dailyWorkload;

            edtEmployeeThursdayDesired.Visible = workload && dailyWorkload;
            edtEmployeeThursdayMax.Visible = workload && dailyWorkload;

            edtEmployeeFridayDesired.Visible = workload && dailyWorkload;
            edtEmployeeFridayMax.Visible = workload && dailyWorkload;

            edtEmployeeSaturdayDesired.Visible = workload && dailyWorkload;
            edtEmployeeSaturdayMax.Visible = workload && dailyWorkload;

            edtEmployeeSundayDesired.Visible = workload && dailyWorkload;
            edtEmployeeSundayMax.Visible = workload && dailyWorkload;

            panelWeeklyWorkload.Visible = true;
            // The weekly panel is always shown; only its label text changes, depending on whether
            // the mode is Workload.
            lblWeeklyWorkingHours.Text = workload ? Properties.Resources.lblWeeklyWorkload_Workload : Properties.Resources.lblWeeklyWorkload_Balance;

            panelDailyImbalance.Visible = !workload;
            panelWeeklyImbalance.Visible = !workload;

            panelBalance.Visible = debug;
            panelBalance2.Visible = debug;

            tblOvernightSettings2.Visible = debug;

        }

        /// <summary>
        /// Recomputes CanNext from the binders alone; the caption and route profile are checked
        /// only in ValidatePage.
        /// </summary>
        private void AfterValidating(object sender, CancelEventArgs e)
        {
            CanNext = _Binders.All(x => x.Valid);
        }

        /// <summary>
        /// Writes caption, start date and selected profile into PlanSettings before checking them,
        /// so edits are stored even when the page is invalid. The result is false when no profile
        /// is selected, the caption is blank or whitespace, or any binder fails.
        /// </summary>
        private bool ValidatePage()
        {
            CanNext = false;
            CanFinish = false;

            bool error = false;

            var s = PlanSettings;

            s.Caption = txtCaption.Text;
            s.StartDate = dtStartDate.Value;

            if (cmbProfile.SelectedItem is KeyValuePair<string, string> w)
            {
                s.RouteProfile = w.Key;
                s.RouteProfileCaption = w.Value;
            }
            else
            {
                error = true;
            }

            if (string.IsNullOrWhiteSpace(txtCaption.Text))
            {
                error = true;
            }

            // Count enumerates every binder, so each Validate call runs and each control can show
            // its own error, unlike a short-circuiting Any.
            error |= _Binders.Count(x => !x.Validate()) > 0;

            // Exits with CanNext still false from the start of the method.
            if (cmbProfile.SelectedItem == null)
            {
                return false;
            }

            CanNext = !error;
            CanFinish = false;

            return !error;
        }

        private void PageSettings_NextPressed(object sender, CancelEventArgs e)
        {
            // Keeps the wizard on this page while ValidatePage reports an error.
            e.Cancel = !ValidatePage();
        }

        private void txtCaption_Leave(object sender, EventArgs e)
        {
            // Also wired to the profile combo's Leave event, so leaving either control stores and
            // rechecks the page.
            ValidatePage();
        }

        private void lnkSaveDefault_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Works on a serialized copy, so clearing the output table names below does not touch
            // the live settings.
            var clone = PlanSettings.CloneBySerialization();

            clone.OutputToursTableName = null;
            clone.OutputVisitsTableName = null;
            clone.OutputUnplannedVisitsTableName = null;

            var apply = DlgAskModifyGlobalSetting.AskModify(this);

            // The two flags are tested separately, so one answer can save both globally and into
            // the document. The registry value name is the mode name, and the document key looks
            // like "Tours_Workload".
            if ((apply & ApplyMethod.GlobalSettings) == ApplyMethod.GlobalSettings)
            {
                LTXmlWriterHelper.SerializeToRegistry("Tours", PlanSettings.Mode.ToString(), clone);
            }

            if ((apply & ApplyMethod.ThisDocument) == ApplyMethod.ThisDocument)
            {
                Document.DocumentProperties[$"Tours_{PlanSettings.Mode}"] = clone;
            }

            Document.Modified = true;
        }

        private void cmbUseDailyWorkload_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Outside Workload mode the combo is hidden by SetMode, so its changes are ignored
            // here.
            if (PlanSettings.Mode != Data.TourPlanMode.Workload)
            {
                return;
            }
            panelWeeklyWorkload.Visible = true;
            PlanSettings.UseDailyWorkload = cmbUseDailyWorkload.SelectedIndex == 0;
            SetMode(PlanSettings);

            // During the first activation the binders do not exist yet, and ValidatePage would
            // fail on _Binders.Count.
            if (_Binders != null)
            {
                ValidatePage();
            }
        }

        private void btnVacation_Click(object sender, EventArgs e)
        {
            // Shows a single-page dialog whose Finish button reads as OK. PageVacation receives
            // this page's PlanSettings object itself, so its edits go straight into the wizard's
            // plan.
            var dlg = new WizardDialog();

            dlg.ShowBackButton = false;
            dlg.ShowNextButton = false;
            dlg.ShowFinishButton = true;
            dlg.FinishButtonText = dlg.OkButtonText;

            var page = new PageVacation();

            page.Settings = PlanSettings;
            page.Document = Document;

            dlg.Pages.Add(page);
            dlg.Title = page.Caption;
            dlg.ShowDialog(this);
            // Disposed right after the modal call returns, since ShowDialog does not dispose the
            // form.
            dlg.Dispose();

        }
    }
}
