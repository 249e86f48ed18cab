/*
 * Wizard page that edits a working copy of the tour planning settings and writes it back to the
 * wizard only when Next or Finish passes validation. On each activation it copies the wizard's
 * settings, makes sure the wizard has a data source, binds eight scripting-expression editors to
 * the copy and to a filter row of that data source, and loads the route profiles into a combo box.
 * Editor validation events and the Leave events of the caption box and profile combo keep
 * CanFinish in step with the inputs. Document, worker, settings and data source are reached
 * through the parent, which must be a TourWizard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CYRINO.Easymap.Tours.Data;
using CYRINO.Easymap.Tours.Planner;
using BriveVik.Admin.Security;
using BriveVik.Common;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Interfaces;
using BriveVik.Easymap.App.Planner;
using BriveVik.Easymap.Controls;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Easymap.Controls.Plan;
using BriveVik.Easymap.Controls.Properties;
using BriveVik.Data.FormatSettings;
using BriveVik.Easymap.App.Scripting;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Common;
using BriveVik.Maps.Planner;
using BriveVik.Maps.ProviderManager;
using BriveVik.Maps.ProviderManager.Providers;
using BriveVik.Data.Common.Winforms.Scripting.UI;

namespace CYRINO.Easymap.Tours.UI
{
	/// <summary>
	/// Edits go to a private copy of the plan settings, and the wizard's own settings change only
	/// in the Next/Finish handler.
	/// </summary>
	public class PageSettings : BriveVik.Common.Controls.Wizard.WizardPage
	{
		/// <summary>
		/// Filter row from the data source, used as the evaluation context for every expression
		/// editor. It is recreated on each activation and cleared on dispose.
		/// </summary>
		TourDataRow _Row;
		/// <summary>
		/// Binders of the eight editors, in binding order. The field is null until the first
		/// activation, which is how the activation handler tells the first run from later ones.
		/// </summary>
		List<ScriptingExpressionTextDataBinder> _Binders;
		
		public PageSettings()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each wizard accessor casts ParentWizard to TourWizard, so using one on a page hosted by
		/// another wizard type throws an InvalidCastException.
		/// </summary>
		[Browsable(false)]
		public EMDocument Document => ((TourWizard)ParentWizard).Document;

		[Browsable(false)]
		public TourPlanSettings WizardPlanSettings
		{
			get => ((TourWizard)ParentWizard).PlanSettings;
			set => ((TourWizard)ParentWizard).PlanSettings = value;
		}

		[Browsable(false)]
		public TourPlanWorker TourPlanWorker => ((TourWizard)ParentWizard).PlanWorker;

		[Browsable(false)]
		public IEMEditingController EditingController => ((TourWizard)ParentWizard).EditingController;

		/// <summary>
		/// The setter writes through to the wizard, so a data source created here is kept there and
		/// is not created again on the next activation.
		/// </summary>
		[Browsable(false)]
		internal TourWorkerDataSource DataSource
		{
			get => ((TourWizard)ParentWizard).Datasource;
			set => ((TourWizard)ParentWizard).Datasource = value;
		}


		/// <summary>
		/// Working copy edited by this page. Every activation replaces it with a fresh copy of the
		/// wizard settings, so unsaved edits from an earlier visit are dropped.
		/// </summary>
		TourPlanSettings PlanSettings { get; set; }


		/// <summary>
		/// Runs whenever the page is shown. Order matters: the copy must exist before the data
		/// source is created from it, and the filter row before the editors are bound to it.
		/// </summary>
		private async void PageSettings_PageActivating(object sender, EventArgs e)
		{
			// This is a copy, not a reference, so edits reach the wizard only through the
			// Next/Finish handler.
			PlanSettings = WizardPlanSettings.Copy();
			if (DataSource == null) DataSource = TourPlanWorker.CreateDatasource(PlanSettings, Document);
			_Row = DataSource.CreateFilterRow();
			// A start date equal to today is moved to the week's first day as GetFirstDayOfWeek
			// computes it. Any other date, such as one chosen on an earlier visit, is kept.
			if (PlanSettings.StartDate == DateTime.Today)
			{
				var dtFirst = DateTime.Today.GetFirstDayOfWeek();
				PlanSettings.StartDate = dtFirst;
			}
			if (string.IsNullOrEmpty(PlanSettings.Caption)) PlanSettings.Caption = "Plan 1";
			txtCaption.Text = PlanSettings.Caption;
			dtStartDate.Value = PlanSettings.StartDate;
			// The mode and score panels are hidden here every time, yet their editors are still
			// bound and validated.
			panelMode.Visible = false;
			panelScore.Visible = false;
			// The enum value is used as the item index. The two combo items must stay in the same
			// order as the first two TourPlanMode values, since ValidatePage casts the index back.
			cmbMode.SelectedIndex = (int)PlanSettings.Mode;
			// Formats per editor: whole numbers for the counts and rhythm, hours for workload and
			// service time, the default number format for the score, and a throwing bool converter
			// for the balance flag.
			var fmtHours = new EMZahlFormatSetting(SonderformatType.Hours);
			var fmtInt = new EMZahlFormatSetting(0, false);
			var fmtDouble = new EMZahlFormatSetting();
			TypeConverter fmtBool = new BoolDefaultTypeConverter { ThrowException = true };

			// AfterValidating handlers are attached once per page instance. On later activations
			// the editors are bound again to the new copy and filter row and then revalidated, so
			// no handler is attached twice.
			if (_Binders != null)
			{
				_Binders.Clear();
				edtNumberOfWeeks.SetScriptingExpression(PlanSettings.NumberOfWeeks, _Row, _Row.DataSource, fmtInt);
				_Binders.Add(edtNumberOfWeeks.Binder);
				edtVisitsPerWeek.SetScriptingExpression(PlanSettings.NumberOfVisitsPerWeek, _Row, _Row.DataSource, fmtInt);
				_Binders.Add(edtVisitsPerWeek.Binder);
				edtRhythm.SetScriptingExpression(PlanSettings.VisitRhythmInWeeks, _Row, _Row.DataSource, fmtInt);
				_Binders.Add(edtRhythm.Binder);
				edtImproveDailyWorkloadBalance.SetScriptingExpression(PlanSettings.ImproveDailyWorkloadBalance, _Row, _Row.DataSource, fmtBool);
				_Binders.Add(edtImproveDailyWorkloadBalance.Binder);
				edtWeeklyWorkingHours.SetScriptingExpression(PlanSettings.WeeklyWorkload, _Row, _Row.DataSource, fmtHours);
				_Binders.Add(edtWeeklyWorkingHours.Binder);
				edtMaximumOvernightStaysPerWeek.SetScriptingExpression(PlanSettings.MaximumOvernightStaysPerWeek, _Row, _Row.DataSource, fmtInt);
				_Binders.Add(edtMaximumOvernightStaysPerWeek.Binder);
				edtServiceTime.SetScriptingExpression(PlanSettings.ServiceTime, _Row, _Row.DataSource, fmtHours);
				_Binders.Add(edtServiceTime.Binder);
				edtScore.SetScriptingExpression(PlanSettings.Score, _Row, _Row.DataSource, fmtDouble);
				_Binders.Add(edtScore.Binder);
				_Binders.All(x => x.Validate());
			}
			else
			{
				// First activation: the list is created and each editor gets the AfterValidating
				// handler together with its binding.
				_Binders = new List<ScriptingExpressionTextDataBinder>();
				edtNumberOfWeeks.SetScriptingExpression(PlanSettings.NumberOfWeeks, _Row, _Row.DataSource, fmtInt);
				edtNumberOfWeeks.AfterValidating += AfterValidating;
				_Binders.Add(edtNumberOfWeeks.Binder);
				edtVisitsPerWeek.SetScriptingExpression(PlanSettings.NumberOfVisitsPerWeek, _Row, _Row.DataSource, fmtInt);
				edtVisitsPerWeek.AfterValidating += AfterValidating;
				_Binders.Add(edtVisitsPerWeek.Binder);
				edtRhythm.SetScriptingExpression(PlanSettings.VisitRhythmInWeeks, _Row, _Row.DataSource, fmtInt);
				edtRhythm.AfterValidating += AfterValidating;
				_Binders.Add(edtRhythm.Binder);
				edtImproveDailyWorkloadBalance.SetScriptingExpression(PlanSettings.ImproveDailyWorkloadBalance, _Row, _Row.DataSource, fmtBool);
				edtImproveDailyWorkloadBalance.AfterValidating += AfterValidating;
				_Binders.Add(edtImproveDailyWorkloadBalance.Binder);
				edtWeeklyWorkingHours.SetScriptingExpression(PlanSettings.WeeklyWorkload, _Row, _Row.DataSource, fmtHours);
				edtWeeklyWorkingHours.AfterValidating += AfterValidating;
				_Binders.Add(edtWeeklyWorkingHours.Binder);
				edtMaximumOvernightStaysPerWeek.SetScriptingExpression(PlanSettings.MaximumOvernightStaysPerWeek, _Row, _Row.DataSource, fmtInt);
				edtMaximumOvernightStaysPerWeek.AfterValidating += AfterValidating;
				_Binders.Add(edtMaximumOvernightStaysPerWeek.Binder);
				edtServiceTime.SetScriptingExpression(PlanSettings.ServiceTime, _Row, _Row.DataSource, fmtHours);
				edtServiceTime.AfterValidating += AfterValidating;
				_Binders.Add(edtServiceTime.Binder);
				edtScore.SetScriptingExpression(PlanSettings.Score, _Row, _Row.DataSource, fmtDouble);
				edtScore.AfterValidating += AfterValidating;
				_Binders.Add(edtScore.Binder);
			}


			// If the lookup is still running, the handler returns to the wizard at this await, and
			// the profile combo is filled later on the continuation.
			var profiles = (await PlanSettings.GetRouteProfilesAsync(Document)).ToList();
			// Profiles are key/value pairs. When no key matches the stored RouteProfile,
			// FirstOrDefault yields a pair with a null key, and the first profile (index 0) is
			// selected instead.
			var selectedProfile = profiles.Where(p => p.Key == PlanSettings.RouteProfile)
											.FirstOrDefault();
			int selectedIndex = 0;
			if (selectedProfile.Key != null) selectedIndex = profiles.IndexOf(selectedProfile);
			// DataSource is set before SelectedIndex because the index refers to the bound list.
			cmbProfile.DataSource = profiles;
			cmbProfile.DisplayMember = "Value";
			cmbProfile.SelectedIndex = selectedIndex;
		}

		/// <summary>
		/// Shared by all eight editors. Finish is enabled only while every binder reports Valid,
		/// which reads the stored state without validating again.
		/// </summary>
		private void AfterValidating(object sender, CancelEventArgs e)
		{
			this.CanFinish = _Binders.All(x => x.Valid);
		}

		/// <summary>
		/// Copies caption, start date, mode and route profile into the working copy, then validates
		/// the expression binders and sets CanFinish from the result. CanNext always ends false. A
		/// blank caption, or a selected item that is not a string pair, returns false with both
		/// flags off.
		/// </summary>
		private bool ValidatePage()
		{
			CanNext = false;
			CanFinish = false;
			if (string.IsNullOrWhiteSpace(txtCaption.Text)) return false;
			var plan = this.PlanSettings;
			plan.Caption = txtCaption.Text;
			plan.StartDate = dtStartDate.Value;
			plan.Mode = (TourPlanMode)cmbMode.SelectedIndex;
			if (cmbProfile.SelectedItem is KeyValuePair<string, string> prof) plan.RouteProfile = prof.Key;
			else return false;
			bool hasErr = false;

			// Any stops at the first binder whose Validate returns false, so hasErr becomes true
			// as soon as one binder fails.
			hasErr = _Binders.Any(x => !x.Validate());
			if (cmbProfile.SelectedItem == null) return false;
			CanNext = false;
			CanFinish = !hasErr;
			return !hasErr;
		}

		/// <summary>
		/// Wired to both NextPressed and FinishPressed. A failed validation cancels the step; on
		/// success the working copy replaces the wizard's settings object.
		/// </summary>
		private void PageSettings_FinishPressed(object sender, CancelEventArgs e)
		{
			e.Cancel = !ValidatePage();
			if (e.Cancel) return;
			this.WizardPlanSettings = this.PlanSettings;
		}
		/// <summary>
		/// Runs the worker's validation with an error handler that answers Abort to every error.
		/// The previous handler is restored in finally, even when ValidateAsync throws.
		/// </summary>
		private async System.Threading.Tasks.Task<bool> ValidateTourPlanAsync(IWin32Window parentWindow, BriveVik.Common.Interfaces.IProgressOperation op, TourPlanWorker worker)
		{
			var oldHandler = worker.ErrorHandler;
			try
			{
				worker.ErrorHandler = e => DialogResult.Abort;
				var result = await worker.ValidateAsync(op);
				return result;
			}
			finally
			{
				worker.ErrorHandler = oldHandler;
			}
		}

		/// <summary>
		/// Also wired to the profile combo's Leave event, so leaving either control refreshes the
		/// working copy and the CanNext/CanFinish flags.
		/// </summary>
		private void txtCaption_Leave(object sender, EventArgs e)
		{
			ValidatePage();
		}

		/// <summary>
		/// The balance editor is shown only for the first mode (index 0).
		/// </summary>
		private void cmbMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			panelBalance.Visible = cmbMode.SelectedIndex == 0;
		}

		/// <summary>
		/// Disposes the designer components, then the base control, and drops the filter row
		/// reference.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
			_Row = null;
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary> 
		/// Designer-Unterstützung - Ändern Sie nicht die Methodeninhalte
		/// mit dem Code-Editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSettings));
			this.panel1 = new System.Windows.Forms.Panel();
			this.txtCaption = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.horizontalRule2 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.label3 = new System.Windows.Forms.Label();
			this.edtNumberOfWeeks = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.panelWorkload = new System.Windows.Forms.Panel();
			this.edtWeeklyWorkingHours = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
			this.label8 = new System.Windows.Forms.Label();
			this.panelOvernight = new System.Windows.Forms.Panel();
			this.edtMaximumOvernightStaysPerWeek = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
			this.label12 = new System.Windows.Forms.Label();
			this.panelMode = new System.Windows.Forms.Panel();
			this.cmbMode = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.panelBalance = new System.Windows.Forms.Panel();
			this.edtImproveDailyWorkloadBalance = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
			this.label9 = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.horizontalRule3 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.label4 = new System.Windows.Forms.Label();
			this.edtRhythm = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
			this.label5 = new System.Windows.Forms.Label();
			this.edtVisitsPerWeek = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
			this.label10 = new System.Windows.Forms.Label();
			this.edtServiceTime = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
			this.panelScore = new System.Windows.Forms.Panel();
			this.edtScore = new BriveVik.Data.Common.Winforms.Scripting.UI.ScriptingExpressionEditorControl();
			this.label11 = new System.Windows.Forms.Label();
			this.dtStartDate = new System.Windows.Forms.DateTimePicker();
			this.panel2 = new System.Windows.Forms.FlowLayoutPanel();
			this.label6 = new System.Windows.Forms.Label();
			this.cmbProfile = new System.Windows.Forms.ComboBox();
			this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.panel1.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.panelWorkload.SuspendLayout();
			this.panelOvernight.SuspendLayout();
			this.panelMode.SuspendLayout();
			this.panelBalance.SuspendLayout();
			this.panelScore.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.txtCaption);
			this.panel1.Controls.Add(this.label1);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// txtCaption
			// 
			resources.ApplyResources(this.txtCaption, "txtCaption");
			this.txtCaption.Name = "txtCaption";
			this.txtCaption.Leave += new System.EventHandler(this.txtCaption_Leave);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.horizontalRule2);
			this.flowLayoutPanel1.Controls.Add(this.label3);
			this.flowLayoutPanel1.Controls.Add(this.edtNumberOfWeeks);
			this.flowLayoutPanel1.Controls.Add(this.panelWorkload);
			this.flowLayoutPanel1.Controls.Add(this.panelOvernight);
			this.flowLayoutPanel1.Controls.Add(this.panelMode);
			this.flowLayoutPanel1.Controls.Add(this.panelBalance);
			this.flowLayoutPanel1.Controls.Add(this.panel3);
			this.flowLayoutPanel1.Controls.Add(this.horizontalRule3);
			this.flowLayoutPanel1.Controls.Add(this.label4);
			this.flowLayoutPanel1.Controls.Add(this.edtRhythm);
			this.flowLayoutPanel1.Controls.Add(this.label5);
			this.flowLayoutPanel1.Controls.Add(this.edtVisitsPerWeek);
			this.flowLayoutPanel1.Controls.Add(this.label10);
			this.flowLayoutPanel1.Controls.Add(this.edtServiceTime);
			this.flowLayoutPanel1.Controls.Add(this.panelScore);
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// horizontalRule2
			// 
			resources.ApplyResources(this.horizontalRule2, "horizontalRule2");
			this.horizontalRule2.Name = "horizontalRule2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// edtNumberOfWeeks
			// 
			this.edtNumberOfWeeks.ErrorProvider = this.errorProvider;
			resources.ApplyResources(this.edtNumberOfWeeks, "edtNumberOfWeeks");
			this.edtNumberOfWeeks.Name = "edtNumberOfWeeks";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// panelWorkload
			// 
			this.panelWorkload.Controls.Add(this.edtWeeklyWorkingHours);
			this.panelWorkload.Controls.Add(this.label8);
			resources.ApplyResources(this.panelWorkload, "panelWorkload");
			this.panelWorkload.Name = "panelWorkload";
			// 
			// edtWeeklyWorkingHours
			// 
			resources.ApplyResources(this.edtWeeklyWorkingHours, "edtWeeklyWorkingHours");
			this.edtWeeklyWorkingHours.ErrorProvider = this.errorProvider;
			this.edtWeeklyWorkingHours.Name = "edtWeeklyWorkingHours";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// panelOvernight
			// 
			this.panelOvernight.Controls.Add(this.edtMaximumOvernightStaysPerWeek);
			this.panelOvernight.Controls.Add(this.label12);
			resources.ApplyResources(this.panelOvernight, "panelOvernight");
			this.panelOvernight.Name = "panelOvernight";
			// 
			// edtMaximumOvernightStaysPerWeek
			// 
			resources.ApplyResources(this.edtMaximumOvernightStaysPerWeek, "edtMaximumOvernightStaysPerWeek");
			this.edtMaximumOvernightStaysPerWeek.ErrorProvider = this.errorProvider;
			this.edtMaximumOvernightStaysPerWeek.Name = "edtMaximumOvernightStaysPerWeek";
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// panelMode
			// 
			this.panelMode.Controls.Add(this.cmbMode);
			this.panelMode.Controls.Add(this.label7);
			resources.ApplyResources(this.panelMode, "panelMode");
			this.panelMode.Name = "panelMode";
			// 
			// cmbMode
			// 
			resources.ApplyResources(this.cmbMode, "cmbMode");
			this.cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMode.FormattingEnabled = true;
			this.cmbMode.Items.AddRange(new object[] {
            resources.GetString("cmbMode.Items"),
            resources.GetString("cmbMode.Items1")});
			this.cmbMode.Name = "cmbMode";
			this.cmbMode.SelectedIndexChanged += new System.EventHandler(this.cmbMode_SelectedIndexChanged);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// panelBalance
			// 
			this.panelBalance.Controls.Add(this.edtImproveDailyWorkloadBalance);
			this.panelBalance.Controls.Add(this.label9);
			resources.ApplyResources(this.panelBalance, "panelBalance");
			this.panelBalance.Name = "panelBalance";
			// 
			// edtImproveDailyWorkloadBalance
			// 
			resources.ApplyResources(this.edtImproveDailyWorkloadBalance, "edtImproveDailyWorkloadBalance");
			this.edtImproveDailyWorkloadBalance.ErrorProvider = this.errorProvider;
			this.edtImproveDailyWorkloadBalance.Name = "edtImproveDailyWorkloadBalance";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// panel3
			// 
			this.flowLayoutPanel1.SetFlowBreak(this.panel3, true);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// horizontalRule3
			// 
			resources.ApplyResources(this.horizontalRule3, "horizontalRule3");
			this.horizontalRule3.Name = "horizontalRule3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// edtRhythm
			// 
			this.edtRhythm.ErrorProvider = this.errorProvider;
			resources.ApplyResources(this.edtRhythm, "edtRhythm");
			this.edtRhythm.Name = "edtRhythm";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// edtVisitsPerWeek
			// 
			this.edtVisitsPerWeek.ErrorProvider = this.errorProvider;
			resources.ApplyResources(this.edtVisitsPerWeek, "edtVisitsPerWeek");
			this.edtVisitsPerWeek.Name = "edtVisitsPerWeek";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// edtServiceTime
			// 
			this.edtServiceTime.ErrorProvider = this.errorProvider;
			resources.ApplyResources(this.edtServiceTime, "edtServiceTime");
			this.edtServiceTime.Name = "edtServiceTime";
			// 
			// panelScore
			// 
			this.panelScore.Controls.Add(this.edtScore);
			this.panelScore.Controls.Add(this.label11);
			resources.ApplyResources(this.panelScore, "panelScore");
			this.panelScore.Name = "panelScore";
			// 
			// edtScore
			// 
			resources.ApplyResources(this.edtScore, "edtScore");
			this.edtScore.ErrorProvider = this.errorProvider;
			this.edtScore.Name = "edtScore";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// dtStartDate
			// 
			resources.ApplyResources(this.dtStartDate, "dtStartDate");
			this.dtStartDate.Name = "dtStartDate";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.label6);
			this.panel2.Controls.Add(this.cmbProfile);
			this.panel2.Controls.Add(this.label2);
			this.panel2.Controls.Add(this.dtStartDate);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// cmbProfile
			// 
			this.cmbProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbProfile.FormattingEnabled = true;
			resources.ApplyResources(this.cmbProfile, "cmbProfile");
			this.cmbProfile.Name = "cmbProfile";
			this.cmbProfile.Leave += new System.EventHandler(this.txtCaption_Leave);
			// 
			// horizontalRule1
			// 
			resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
			this.horizontalRule1.Name = "horizontalRule1";
			// 
			// PageSettings
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.horizontalRule1);
			this.Controls.Add(this.panel1);
			this.Name = "PageSettings";
			this.PageActivating += new System.EventHandler(this.PageSettings_PageActivating);
			this.NextPressed += new System.ComponentModel.CancelEventHandler(this.PageSettings_FinishPressed);
			this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageSettings_FinishPressed);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.panelWorkload.ResumeLayout(false);
			this.panelWorkload.PerformLayout();
			this.panelOvernight.ResumeLayout(false);
			this.panelOvernight.PerformLayout();
			this.panelMode.ResumeLayout(false);
			this.panelMode.PerformLayout();
			this.panelBalance.ResumeLayout(false);
			this.panelBalance.PerformLayout();
			this.panelScore.ResumeLayout(false);
			this.panelScore.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox txtCaption;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.FlowLayoutPanel panel2;
		private System.Windows.Forms.ComboBox cmbProfile;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox cmbMode;
		private System.Windows.Forms.Panel panelWorkload;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		/// <summary>
		/// One error provider, hosted by this page, is given to all eight expression editors to
		/// show their validation errors.
		/// </summary>
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.DateTimePicker dtStartDate;
		private System.Windows.Forms.Panel panelBalance;
		private System.Windows.Forms.Panel panelOvernight;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panelMode;
		private System.Windows.Forms.Panel panelScore;
		private ScriptingExpressionEditorControl edtServiceTime;
		private ScriptingExpressionEditorControl edtRhythm;
		private ScriptingExpressionEditorControl edtVisitsPerWeek;
		private ScriptingExpressionEditorControl edtScore;
		private ScriptingExpressionEditorControl edtImproveDailyWorkloadBalance;
		private ScriptingExpressionEditorControl edtMaximumOvernightStaysPerWeek;
		private ScriptingExpressionEditorControl edtNumberOfWeeks;
		private ScriptingExpressionEditorControl edtWeeklyWorkingHours;
		private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule1;
		private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule2;
		private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule3;
		/// <summary>
		/// Container for designer-created components such as the error provider; it is disposed in
		/// Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	}
}
