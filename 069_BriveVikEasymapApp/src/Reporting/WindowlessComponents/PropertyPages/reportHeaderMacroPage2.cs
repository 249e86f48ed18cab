/*
 * Wizard page that edits a report header's text through the macro control inherited from
 * ScriptingMacroPage. Setting ReportHeaderComponent loads the text into the control. Edits signal
 * modification. Apply writes the text back only after activation. Reset replaces it with the
 * report's default header content.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Matching;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;

namespace BriveVik.Easymap.App.Reporting.WindowlessComponents.PropertyPages {
	public partial class ReportHeaderMacroPage2 : ScriptingMacroPage {
		/// <summary>
		/// Set by OnPageActivating. OnPageApply writes back only when this is true.
		/// </summary>
		private bool m_bActivated;
		private EMReportHeader m_rh;

		public ReportHeaderMacroPage2() {
			this.InitializeComponent();

			TraceHelper.Assert(this.AutoScaleMode == this.DefaultAutoScaleMode, false);
			MacroCtrl.PropertyChanged += this.MacroCtrl_PropertyChanged;
			MacroCtrl.ResetClicked += this.MacroCtrl_ResetClicked;

			this.ApplyAutoScaleModeFont(typeof(ReportHeaderMacroPage2));
		}

		/// <summary>
		/// Chains to the parameterless constructor, so handlers are attached before the text is
		/// loaded.
		/// </summary>
		public ReportHeaderMacroPage2(EMReportHeader reportHeaderComponent) : this() { this.ReportHeaderComponent = reportHeaderComponent; }

		protected override void OnPageActivating() {
			base.OnPageActivating();
			this.m_bActivated = true;
		}

		protected override IScriptingContextProvider GetScriptingContextProvider() {
			// Returns null when no component is set.
			return ((EMTextElement) this.ReportHeaderComponent)?.ScriptingContextProvider;
		}

		void MacroCtrl_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == "MakroText") { this.RaiseHasModificationsChanged(); }
		}

		/// <summary>
		/// Reports modified whenever the header text differs from the control's current text.
		/// </summary>
		protected override bool InternalIsModified() { return this.ReportHeaderComponent.Text != MacroCtrl?.MakroText; }

		protected override bool OnPageApply(WizardPage.ApplyReasons r) {
			if (this.m_bActivated) { this.ReportHeaderComponent.Text = MacroCtrl?.MakroText; }

			return base.OnPageApply(r);
		}

		public EMReportHeader ReportHeaderComponent {
			get { return this.m_rh; }
			set {
				this.m_rh = value;
				// Setting null leaves the control's text unchanged.
				if (this.m_rh != null) { MacroCtrl.MakroText = this.ReportHeaderComponent.Text; }
			}
		}

		/// <summary>
		/// Passes a null report when no component is set.
		/// </summary>
		void MacroCtrl_ResetClicked(object sender, EventArgs e)
			=> MacroCtrl.MakroText = Scripting.WindowlessComponents.ReportElementScriptingContext.GetDefaultReportHeaderContent(this.ReportHeaderComponent?.Report);
	}
}
