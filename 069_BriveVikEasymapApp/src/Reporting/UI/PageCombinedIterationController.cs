/*
 * Wizard page that lets the user pick an outer and an inner report from the same document for a
 * combined iteration controller, plus an optional boolean page filter expression. The Document
 * must be set before a non-null Report. Setting them fills both combo boxes from ReportEnumerator
 * and loads the stored selection and filter. Any change to the selection or filter schedules a
 * deferred preview, which builds a throwaway controller and lists the captions of its displayable
 * pages. Filters are test-evaluated through this page's own scripting context, and OnPageApply
 * validates everything before writing it back to the stored controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Winforms.Scripting.UI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting.IterationController;
using BriveVik.Easymap.App.Scripting.WindowlessComponents;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;

namespace BriveVik.Easymap.App.Reporting.UI
{
	/// <summary>
	/// Zusammenfassung für PageCombinedIterationController.
	/// </summary>
	[LTHelp("Kombireport")]
	public class PageCombinedIterationController : WizardPage, IReportPage, IScriptingContextProvider
	{
		/// <summary>
		/// Set at the start of Dispose so the Report and Document setters and the deferred preview
		/// stop touching controls while the page is torn down.
		/// </summary>
		private bool _disposing;

		private System.ComponentModel.IContainer components;
		protected Label labelReportInnen;
		protected TypeDescriptionComboBoxFlat cbReportAussen;
		protected Label labelReportAussen;
		protected TypeDescriptionComboBoxFlat cbReportInnen;
		private GroupBox groupBox1;
		private TextBox textBox1;
		private Label label1;
		private LocalizedText localizedTextMsgUebergeordnetenReportEinstellen;
		private LocalizedText localizedTextMsgUntergeordnetenReportEinstellen;
		private LocalizedText localizedTextErrMsgReportsGleich;
		private Panel panelReports;
		private Label labelSeitenfilter;
		private Panel panelPageFilter;
		private ToolTip toolTip1;
		private ToolStrip toolStrip1;
		private ToolStripButton buttonFilterAGleichB;
		private ToolStripButton buttonFilterASchneidetB;
		private ToolStripButton btnEditFilter;

		public PageCombinedIterationController()
		{
			InitializeComponent();
			ApplyPageHelpKeyword = true;

			// Decided before any filter is loaded; the Report setter evaluates this again once the
			// stored filter is known.
			this.panelPageFilter.Visible = ShowPageFilterUI();

		}

		/// <summary>
		/// Registers ApplyColors with the ambient theming once for this page type.
		/// </summary>
		static PageCombinedIterationController()
		{
			AmbientColorTheming.SetCustomThemingCompletedHandler(typeof(PageCombinedIterationController), ApplyColors);
		}

		/// <summary>
		/// Gives the read-only preview box the colour scheme's disabled text box colours.
		/// </summary>
		private static void ApplyColors(Control c, BriveVik.Theming.Winforms.ApplyColorSchemeArgs args)
		{
			TextBox textBox1 = ((PageCombinedIterationController)c).textBox1;
			textBox1.BackColor = args.ColorScheme.TextBox.Disabled.Background;
			textBox1.ForeColor = args.ColorScheme.TextBox.Disabled.Foreground;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The flag goes first so the two setters below return early instead of repopulating
			// the combo boxes, and the pending preview is removed so it cannot run on a disposed
			// page.
			_disposing = true;
			Deferrer.RemoveDeferredAction(InternalUpdateVorschau);
			Report = null;
			Document = null;

			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		EMReportComponent m_report;
		EMCombinedIterationController m_cic;
		EMDocument m_doc;

		public EMReportComponent Report
		{
			get { return m_report; }
			set
			{
				// ReportEnumerator needs the document, so a report assigned before the document
				// throws; clearing with null is always allowed.
				if (value != null && Document == null && !_disposing)
				{
					throw new InvalidOperationException("589579254: Zuerst muss das Dokument gesetzt werden.");
				}
				Deferrer.RemoveDeferredAction(InternalUpdateVorschau);
				m_report = value;
				if (m_report != null)
				{
					m_cic = m_report.IterationController as EMCombinedIterationController;
				}
				// If the report has no combined controller, nothing is loaded into the page.
				if (m_cic == null || _disposing) return;
				InitSelection();
				// Loaded after InitSelection, so a selection-changed handler run by it (which
				// resets CurrentPageFilter to null) cannot wipe the stored expression.
				this.CurrentPageFilter = m_cic.PageFilterExpression;
				this.panelPageFilter.Visible = ShowPageFilterUI();

				// Checks the preset button whose expression equals the loaded filter; that raises
				// its CheckedChanged, which validates and re-sets the same filter.
				this.EnableButtons();
			}
		}

		/// <summary>
		/// Compares the current combo boxes and filter with the stored controller; m_cic is
		/// dereferenced, so a combined controller must have been loaded.
		/// </summary>
		protected override bool InternalIsModified()
		{
			if (!object.Equals(m_cic.InnerReport, this.cbReportInnen.SelectedItem))
			{
				return true;
			}
			if (!object.Equals(m_cic.OuterReport, this.cbReportAussen.SelectedItem))
			{
				return true;
			}
			if (!object.Equals(m_cic.PageFilterExpression, this.CurrentPageFilter))
			{
				return true;
			}
			return base.InternalIsModified();
		}

		protected override bool OnPageApply(ApplyReasons r)
		{
			if (!base.OnPageApply(r))
			{
				return false;
			}
			// The reports are written before the checks below, while the filter is written only
			// once all checks pass.
			m_cic.InnerReport = this.cbReportInnen.SelectedItem as EMReportComponent;
			m_cic.OuterReport = this.cbReportAussen.SelectedItem as EMReportComponent;

			if (m_cic.OuterReport == null)
			{
				MessageBox.Show(this, this.localizedTextMsgUebergeordnetenReportEinstellen.Value, Application.ProductName);
				return false;
			}
			if (m_cic.InnerReport == null)
			{
				MessageBox.Show(this, this.localizedTextMsgUntergeordnetenReportEinstellen.Value, Application.ProductName);
				return false;
			}

			// Reference comparison: one report cannot serve as both outer and inner.
			if (m_cic.InnerReport == m_cic.OuterReport)
			{
				MessageBox.Show(this, this.localizedTextErrMsgReportsGleich.Value, Application.ProductName);
				return false;
			}

			string error = CheckFilterValid(this.CurrentPageFilter);
			if (error != null)
			{
				MessageBox.Show(this, error, Application.ProductName);
				return false;
			}

			m_cic.PageFilterExpression = this.CurrentPageFilter;

			return true;
		}

		/// <summary>
		/// Returns null for an empty or valid filter, otherwise an error message. The expression is
		/// evaluated in a context bound from this page, so it sees a temporary report built from
		/// the current, unsaved selection. For example, "Report.IsOverlapping" passes only if it
		/// evaluates to true or false; a non-bool result is turned into a message by the exception
		/// caught below.
		/// </summary>
		private string CheckFilterValid(string s)
		{
			if (string.IsNullOrWhiteSpace(s))
			{
				return null;
			}
			using (ScriptingTag testTag = new ScriptingTag())
			{
				testTag.Expression = s;
				IScriptingContextProvider p = this;

				IScriptingContext ctx = p.BindScriptingContext();

				try
				{
					object result = testTag.Eval(ctx);
					if (ctx.CurrentException != null)
					{
						return ctx.CurrentException.Message;
					}
					if (!(result is bool))
					{
						throw new Exception("Der Ausdruck stellt keinen Filterausdruck dar (Ergebnis muss ein Wahrheitswert sein)");
					}
				}
				catch (Exception ex)
				{
					return ex.Message;
				}
				finally
				{
					// Unbinding also disposes the temporary report created by
					// BindScriptingContext.
					p.UnbindScriptingContext(ctx);
				}
			}
			return null;
		}

		public EMDocument Document
		{
			get { return m_doc; }
			set
			{
				m_doc = value;
				if (_disposing) return;

				// While Report is still null, ReportEnumerator yields nothing, so both combo boxes
				// stay empty until the report is set.
				InitSelection();
				UpdateVorschau();
			}
		}

		private void InitSelection()
		{
			this.cbReportInnen.DataSource = this.ReportEnumerator;
			if (m_cic != null && m_cic.InnerReport != null)
			{
				this.cbReportInnen.SelectedItem = m_cic.InnerReport;
			}

			if (this.cbReportInnen.SelectedItem == null)
			{
				// The inner default is the second candidate and the outer default the first, so
				// with two or more candidates the defaults differ. With only one candidate, the
				// inner selection stays null.
				this.cbReportInnen.SelectedItem = cbReportInnen.DataSource.Cast<object>().Skip(1).FirstOrDefault(); // first report
			}

			this.cbReportAussen.DataSource = this.ReportEnumerator;
			if (m_cic != null && m_cic.OuterReport != null)
			{
				this.cbReportAussen.SelectedItem = m_cic.OuterReport;
			}
			if (this.cbReportAussen.SelectedItem == null)
			{
				this.cbReportAussen.SelectedItem = cbReportInnen.DataSource.Cast<object>().FirstOrDefault(); // first report
			}
		}

		/// <summary>
		/// Lazily yields the document's reports other than the edited one that share its Master and
		/// that EMGeneralReportController.WouldHaveRecursion does not flag. It is empty while
		/// Document or Report is null, and each DataSource assignment enumerates it again.
		/// </summary>
		public IEnumerable ReportEnumerator
		{
			get
			{
				if( Document != null && Report != null )
				{
					foreach( ILTComponent comp in Document.FindTypedObject(typeof(IReport), false) )
					{
						EMReportComponent r = comp as EMReportComponent;
						if( r != null )
						{
							if (r != Report && r.Master == Report.Master && !EMGeneralReportController.WouldHaveRecursion(Report, r))
							{
								yield return r;
							}
						}
					}
				}
			}
		}

		private void cbReportAussen_SelectedItemChanged(object sender, EventArgs e)
		{
			// Changing either report drops the filter and re-evaluates whether the A=B preset may
			// be used.
			CurrentPageFilter = null;
			UpdateVorschau();
			RaiseHasModificationsChanged();
			this.EnableButtonFilterAGleichB();
		}

		private void cbReportInnen_SelectedItemChanged(object sender, EventArgs e)
		{
			CurrentPageFilter = null;
			UpdateVorschau();
			RaiseHasModificationsChanged();
			this.EnableButtonFilterAGleichB();
		}

		/// <summary>
		/// Built from the combo boxes rather than m_cic, so the preview and filter tests reflect
		/// unsaved edits without touching the stored controller.
		/// </summary>
		private EMCombinedIterationController CreateTemporaryIterationController()
		{
			EMCombinedIterationController icc = new EMCombinedIterationController();
			icc.PageFilterExpression = this.CurrentPageFilter;
			icc.InnerReport = this.cbReportInnen.SelectedItem as EMReportComponent;
			icc.OuterReport = this.cbReportAussen.SelectedItem as EMReportComponent;

			return icc;
		}

		private void UpdateVorschau()
		{
			// Runs later rather than inside the event; Dispose and the Report setter remove the
			// pending action.
			Deferrer.EnqueueDeferredAction(InternalUpdateVorschau, Deferrer.Priority.Normal);
		}

		private void InternalUpdateVorschau()
		{
			if (_disposing)
			{
				return;
			}
			EMCombinedIterationController icc = this.CreateTemporaryIterationController();
			// An invalid controller, for example one with a report not chosen, leaves the previous
			// preview text unchanged.
			if (!icc.IsValid)
			{
				return;
			}

			IScriptingContextProvider p = this;
			icc.ScriptingContext = p.BindScriptingContext();

			StringBuilder sb = new StringBuilder();

			int count = 0;

			try
			{
				// Only pages reported as displayable, which depends on the filter evaluated in the
				// bound context, are listed and counted.
				for (int i = 0; i < icc.Count; i++)
				{
					if (icc.IsPageDisplayable(i))
					{
						sb.AppendLine(icc.GetPageCaption(i));
						count++;
					}
				}
			}
			finally
			{
				p.UnbindScriptingContext(icc.ScriptingContext);
				icc.ScriptingContext = null;
			}
			this.textBox1.Text = sb.ToString();
			// The static field captures the label's designer text on the first run, and later runs
			// restore it before each "0" is replaced. For example, a template "0 pages" with count
			// 7 becomes "7 pages".
			if (label1DefText != null)
			{
				label1.Text = label1DefText;
			}
			else
			{
				label1DefText = label1.Text;
			}
			this.label1.Text = this.label1.Text.Replace("0", count.ToString());
		}
		static string label1DefText = null;

		string _currentPageFilter;

		/// <summary>
		/// Shown when debug features are on, a filter already exists, or exactly Shift+Ctrl are
		/// held when this runs.
		/// </summary>
		private bool ShowPageFilterUI()
		{
			if (GlobalConfig.DebugFeatures)
			{
				return true;
			}
			if (!string.IsNullOrWhiteSpace(this.CurrentPageFilter))
			{
				return true;
			}
			if (Control.ModifierKeys == (Keys.Shift | Keys.Control))
			{
				return true;
			}
			return false;
		}

		private string CurrentPageFilter
		{
			get { return _currentPageFilter; }
			set
			{
				// Skipping equal values avoids redundant previews and modification events, for
				// example when a handler sets null twice.
				if (_currentPageFilter == value)
				{
					return;
				}
				_currentPageFilter = value;
				this.UpdateVorschau();
				this.RaiseHasModificationsChanged();
			}
		}

		/// <summary>
		/// The context's report is a new EMReportComponent carrying a temporary controller from the
		/// current selection and the edited report's Master. Every bind must be paired with
		/// UnbindScriptingContext, which disposes that report and the context.
		/// </summary>
		IScriptingContext IScriptingContextProvider.BindScriptingContext()
		{
			EMReportComponent tempDocumentComponent = new EMReportComponent();
			tempDocumentComponent.IterationController = CreateTemporaryIterationController();
			tempDocumentComponent.Master = Report?.Master;

			return new ReportGeneratorScriptingContext(Document, tempDocumentComponent);
		}

		void IScriptingContextProvider.UnbindScriptingContext(IScriptingContext scriptingContext)
		{
			if (scriptingContext is ReportGeneratorScriptingContext)
			{
				((ReportGeneratorScriptingContext)scriptingContext).Report.Dispose();
			}

			if (scriptingContext is IDisposable)
			{
				((IDisposable)scriptingContext).Dispose();
			}
		}

		static string scriptingReportProperty = "Report";
		static string scriptingÜElemProperty = "ÜbergeordnetesAktuellesElement";
		static string scriptingUElemProperty = "UntergeordnetesAktuellesElement";
		static string scriptingTagProperty = "CurrentPageTag";
		static string scriptingCaptionProperty = "CurrentPageCaption";
		/// <summary>
		/// True when the outer and inner current elements have equal tags or equal captions, built
		/// from the property names above.
		/// </summary>
		static string FilterExpressionAGleichB = scriptingReportProperty + "." + scriptingÜElemProperty + "." + scriptingTagProperty + "=" + scriptingReportProperty + "." + scriptingUElemProperty + "." + scriptingTagProperty + " || " + scriptingReportProperty + "." + scriptingÜElemProperty + "." + scriptingCaptionProperty + "=" + scriptingReportProperty + "." + scriptingUElemProperty + "." + scriptingCaptionProperty;
		static string FilterExpressionASchneidetB = "Report.IsOverlapping";

		/// <summary>
		/// Enabled only when both reports are chosen, use the same iteration controller type, and
		/// are not themselves combined controllers.
		/// </summary>
		private void EnableButtonFilterAGleichB()
		{
			EMReportComponent a = this.cbReportInnen.SelectedItem as EMReportComponent;
			EMReportComponent b = this.cbReportAussen.SelectedItem as EMReportComponent;
			bool enabled = a != null && b != null;
			enabled = enabled && a.IterationController.GetType() == b.IterationController.GetType();
			enabled = enabled && !(a.IterationController is CombinedIterationController);
			this.buttonFilterAGleichB.Enabled = enabled;
		}

		/// <summary>
		/// Only sets Checked; it never unchecks a button.
		/// </summary>
		private void EnableButtons()
		{
			if (this.CurrentPageFilter == FilterExpressionAGleichB)
			{
				this.buttonFilterAGleichB.Checked = true;
			}
			if (this.CurrentPageFilter == FilterExpressionASchneidetB)
			{
				this.buttonFilterASchneidetB.Checked = true;
			}
		}

		/// <summary>
		/// The presets exclude each other. Checking this one unchecks the other, whose handler
		/// clears the filter, and then this one's expression is set. If validation fails, it
		/// asserts and disables this button, leaving the filter as it was.
		/// </summary>
		private void buttonFilterAGleichB_CheckedChanged(object sender, EventArgs e)
		{
			if (this.buttonFilterAGleichB.Checked)
			{
				if (this.buttonFilterASchneidetB.Checked)
				{
					this.buttonFilterASchneidetB.Checked = false;
				}
				string e2 = FilterExpressionAGleichB;
				if (this.CheckFilterValid(e2) != null)
				{
					TraceHelper.Assert(false, false);
					this.buttonFilterAGleichB.Enabled = false;
					return;
				}
				this.CurrentPageFilter = e2;
				return;
			}
			this.CurrentPageFilter = null;
		}

		private void buttonFilterASchneidetB_CheckedChanged(object sender, EventArgs e)
		{
			if (this.buttonFilterASchneidetB.Checked)
			{
				if (this.buttonFilterAGleichB.Checked)
				{
					this.buttonFilterAGleichB.Checked = false;
				}
				string e2 = FilterExpressionASchneidetB;
				if (this.CheckFilterValid(e2) != null)
				{
					TraceHelper.Assert(false, false);
					this.buttonFilterASchneidetB.Enabled = false;
					return;
				}
				this.CurrentPageFilter = e2;
				return;
			}
			this.CurrentPageFilter = null;
		}

		/// <summary>
		/// Reopens the editor until the expression is valid or the user returns the same text. Each
		/// new text is stored before validation, so the preview shows it. Returning an invalid text
		/// unchanged exits the loop with it kept, and OnPageApply then rejects it.
		/// </summary>
		private void btnEditFilter_Click_1(object sender, EventArgs e)
		{
			while (true)
			{
				string new_filter = EditExpressionSelector.EditExpression(this, this, this.CurrentPageFilter, true);
				if (new_filter == this.CurrentPageFilter)
				{
					return;
				}
				this.CurrentPageFilter = new_filter;
				string filter_error = this.CheckFilterValid(this.CurrentPageFilter);

				if (filter_error == null)
				{
					break;
				}
				MessageBox.Show(this, filter_error, Application.ProductName);
			}
		}

		/// <summary>
		/// Builds the layout from resources and wires the combo box and toolbar handlers used
		/// above.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageCombinedIterationController));
			this.labelReportInnen = new Label();
			this.cbReportAussen = new TypeDescriptionComboBoxFlat();
			this.labelReportAussen = new Label();
			this.cbReportInnen = new TypeDescriptionComboBoxFlat();
			this.groupBox1 = new GroupBox();
			this.textBox1 = new TextBox();
			this.label1 = new Label();
			this.localizedTextMsgUebergeordnetenReportEinstellen = new LocalizedText(this.components);
			this.localizedTextMsgUntergeordnetenReportEinstellen = new LocalizedText(this.components);
			this.localizedTextErrMsgReportsGleich = new LocalizedText(this.components);
			this.panelReports = new Panel();
			this.labelSeitenfilter = new Label();
			this.panelPageFilter = new Panel();
			this.toolStrip1 = new ToolStrip();
			this.buttonFilterAGleichB = new ToolStripButton();
			this.buttonFilterASchneidetB = new ToolStripButton();
			this.btnEditFilter = new ToolStripButton();
			this.toolTip1 = new ToolTip(this.components);
			this.groupBox1.SuspendLayout();
			this.panelReports.SuspendLayout();
			this.panelPageFilter.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelReportInnen
			// 
			resources.ApplyResources(this.labelReportInnen, "labelReportInnen");
			this.labelReportInnen.Name = "labelReportInnen";
			// 
			// cbReportAussen
			// 
			resources.ApplyResources(this.cbReportAussen, "cbReportAussen");
			this.cbReportAussen.Name = "cbReportAussen";
			this.cbReportAussen.SelectedItemChanged += new EventHandler(this.cbReportAussen_SelectedItemChanged);
			// 
			// labelReportAussen
			// 
			resources.ApplyResources(this.labelReportAussen, "labelReportAussen");
			this.labelReportAussen.Name = "labelReportAussen";
			// 
			// cbReportInnen
			// 
			resources.ApplyResources(this.cbReportInnen, "cbReportInnen");
			this.cbReportInnen.Name = "cbReportInnen";
			this.cbReportInnen.SelectedItemChanged += new EventHandler(this.cbReportInnen_SelectedItemChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.textBox1);
			this.groupBox1.Controls.Add(this.label1);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// localizedTextMsgUebergeordnetenReportEinstellen
			// 
			resources.ApplyResources(this.localizedTextMsgUebergeordnetenReportEinstellen, "localizedTextMsgUebergeordnetenReportEinstellen");
			// 
			// localizedTextMsgUntergeordnetenReportEinstellen
			// 
			resources.ApplyResources(this.localizedTextMsgUntergeordnetenReportEinstellen, "localizedTextMsgUntergeordnetenReportEinstellen");
			// 
			// localizedTextErrMsgReportsGleich
			// 
			resources.ApplyResources(this.localizedTextErrMsgReportsGleich, "localizedTextErrMsgReportsGleich");
			// 
			// panelReports
			// 
			this.panelReports.Controls.Add(this.cbReportInnen);
			this.panelReports.Controls.Add(this.cbReportAussen);
			this.panelReports.Controls.Add(this.labelReportAussen);
			this.panelReports.Controls.Add(this.labelReportInnen);
			resources.ApplyResources(this.panelReports, "panelReports");
			this.panelReports.Name = "panelReports";
			// 
			// labelSeitenfilter
			// 
			resources.ApplyResources(this.labelSeitenfilter, "labelSeitenfilter");
			this.labelSeitenfilter.Name = "labelSeitenfilter";
			// 
			// panelPageFilter
			// 
			this.panelPageFilter.Controls.Add(this.toolStrip1);
			this.panelPageFilter.Controls.Add(this.labelSeitenfilter);
			resources.ApplyResources(this.panelPageFilter, "panelPageFilter");
			this.panelPageFilter.Name = "panelPageFilter";
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new ToolStripItem[] {
				this.buttonFilterAGleichB,
				this.buttonFilterASchneidetB,
				this.btnEditFilter});
			this.toolStrip1.Name = "toolStrip1";
			// 
			// buttonFilterAGleichB
			// 
			this.buttonFilterAGleichB.CheckOnClick = true;
			this.buttonFilterAGleichB.DisplayStyle = ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.buttonFilterAGleichB, "buttonFilterAGleichB");
			this.buttonFilterAGleichB.Name = "buttonFilterAGleichB";
			this.buttonFilterAGleichB.CheckedChanged += new EventHandler(this.buttonFilterAGleichB_CheckedChanged);
			// 
			// buttonFilterASchneidetB
			// 
			this.buttonFilterASchneidetB.CheckOnClick = true;
			this.buttonFilterASchneidetB.DisplayStyle = ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.buttonFilterASchneidetB, "buttonFilterASchneidetB");
			this.buttonFilterASchneidetB.Name = "buttonFilterASchneidetB";
			this.buttonFilterASchneidetB.CheckedChanged += new EventHandler(this.buttonFilterASchneidetB_CheckedChanged);
			// 
			// btnEditFilter
			// 
			this.btnEditFilter.DisplayStyle = ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.btnEditFilter, "btnEditFilter");
			this.btnEditFilter.Name = "btnEditFilter";
			this.btnEditFilter.Click += new EventHandler(this.btnEditFilter_Click_1);
			// 
			// PageCombinedIterationController
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.panelPageFilter);
			this.Controls.Add(this.panelReports);
			this.Name = "PageCombinedIterationController";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panelReports.ResumeLayout(false);
			this.panelReports.PerformLayout();
			this.panelPageFilter.ResumeLayout(false);
			this.panelPageFilter.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
