/*
 * Hosts the data-basis settings page for one chosen analysis derivat. Choosing a derivat creates a
 * temporary analysis instance, builds the matching settings page for it with the Document and
 * embeds that page. The derivat is either set directly or, when none is set yet, taken as the
 * default one when AnalysisBaseType is set. The embedded page's caption and description are taken
 * over. This page owns the embedded page and the instance: switching the derivat or disposing this
 * page disposes both. Document, the handlers and the flags are read only while rebuilding, so they
 * must be set before the derivat.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.Analysen.PropertyPages
{
	/// <summary>
	/// Wizard page for the data basis of the chosen analysis derivat: it creates a temporary
	/// instance of the analysis and hosts the matching settings page
	/// (<see cref="PageAnalysisSettingsHelper2.CreatePage"/>). Built in code.
	/// </summary>
	internal class PageDatengrundlage : WizardPage, IInitializeDerivatPage
	{
		private string m_baseType;
		private AnalyseDerivat m_selected;
		/// <summary>
		/// Temporary analysis the settings page works on; it is disposed together with that page.
		/// </summary>
		private Analysis m_analysisInstance;
		/// <summary>
		/// Embedded settings page; null without a derivat or a Document, or after creation failed.
		/// </summary>
		private IPageAnalysisSettings m_settingsPage;

		public PageDatengrundlage()
		{
			this.Name = "PageDatengrundlage";
			this.Size = new System.Drawing.Size(393, 298);
			this.Caption = Analysen_Resources.AnalysisDatengrundlageCaption;
			this.Description = Analysen_Resources.AnalysisSettingsDatengrundlage;
		}

		public Factory.CreateAnalysisInstanceDelegate CustomCreateAnalysisInstanceHandler { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public EMDocument Document { get; set; }

		/// <summary>
		/// Start with the settings of the analysis instance instead of the preselection.
		/// </summary>
		public bool UseCurrentAnalysisSettings { get; set; }

		/// <summary>
		/// Offer dialog and parameter extensions of components.
		/// </summary>
		public bool EnableExtensions { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public Analyseninformation Analyseninformation { get; set; }

		public event InsertDerivatEventHandler RequestInsertDerivat;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public string AnalysisBaseType
		{
			get { return m_baseType; }
			set
			{
				m_baseType = value;
				// A derivat that is already chosen is kept when the base type is set.
				if (m_selected == null)
					SelectedAnalysis = GetDefaultDerivat();
			}
		}

		/// <summary>
		/// The analysis derivat whose data basis is edited. Setting another one rebuilds the settings page.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public AnalyseDerivat SelectedAnalysis
		{
			get { return m_selected; }
			set
			{
				// Setting the same derivat again does nothing once a page is built. Without a page
				// (for example, Document was missing before) it retries the build.
				if (object.Equals(m_selected, value) && m_settingsPage != null)
					return;
				m_selected = value;
				RebuildSettingsPage();
			}
		}

		/// <summary>
		/// The settings page of the current derivat (null without one).
		/// </summary>
		public IPageAnalysisSettings GetCurrentPageBasicAnalysisSettings()
		{
			return m_settingsPage;
		}

		/// <summary>
		/// The default derivat of the base type that may be inserted (else the first insertable one).
		/// </summary>
		private AnalyseDerivat GetDefaultDerivat()
		{
			if (string.IsNullOrEmpty(m_baseType))
				return null;
			var gt = (Analyseninformation ?? Analyseninformation.Default)[m_baseType];
			if (gt == null)
				return null;
			// ToArray evaluates the filter once, so each derivat raises RequestInsertDerivat once
			// here; only derivats that are both shown and enabled count.
			var enabled = gt.Derivate.Where(_d =>
			{
				var e = new InsertDerivatEventArgs(_d);
				RequestInsertDerivat?.Invoke(this, e);
				return e.ShouldInsert && e.ShouldEnable;
			}).ToArray();
			// For example, insertable derivats P and Q (default) give Q; with none insertable the
			// result is null and no page is built.
			return enabled.FirstOrDefault(_d => _d.IsDefault) ?? enabled.FirstOrDefault();
		}

		private Analysis CreateAnalysisInstance(AnalyseDerivat der)
		{
			if (CustomCreateAnalysisInstanceHandler != null)
			{
				// A custom handler only creates the object from the implementing type;
				// InitAnalysis then applies the derivat to it.
				var a = CustomCreateAnalysisInstanceHandler(der.ImplementingType);
				der.InitAnalysis(a);
				return a;
			}
			// Without a handler, a result that is not an Analysis becomes null and no page is
			// built.
			return der.CreateInstance() as Analysis;
		}

		private void RemoveSettingsPage()
		{
			var ctl = m_settingsPage as Control;
			if (ctl != null)
			{
				Controls.Remove(ctl);
				ctl.Dispose();
			}
			m_settingsPage = null;
			if (m_analysisInstance != null)
			{
				m_analysisInstance.Dispose();
				m_analysisInstance = null;
			}
		}

		private void RebuildSettingsPage()
		{
			// The old page and instance are removed first, so a skipped or failed build leaves no
			// page behind.
			RemoveSettingsPage();
			if (m_selected == null || Document == null)
				return;

			try
			{
				m_analysisInstance = CreateAnalysisInstance(m_selected);
				if (m_analysisInstance == null)
					return;
				var page = PageAnalysisSettingsHelper2.CreatePage(m_analysisInstance);
				PageAnalysisSettingsHelper2.InitBaseSettingsPage(page, m_analysisInstance, Document, UseCurrentAnalysisSettings, EnableExtensions);
				m_settingsPage = page;
				var wp = page as WizardPage;
				if (wp != null)
				{
					// The hosting page shows the embedded page's caption and description as its
					// own.
					Caption = wp.Caption;
					Description = wp.Description;
				}
				var ctl = page as Control;
				if (ctl != null)
				{
					ctl.Dock = DockStyle.Fill;
					Controls.Add(ctl);
				}
			}
			catch (Internal.AnalysisInstantiationException ex)
			{
				// An instance that could not be made leaves no half-built page; after the message,
				// validation fails for lack of a page.
				RemoveSettingsPage();
				MessageBox.Show(this, ex.Message, ParentWizard?.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		protected override bool OnPageValidating()
		{
			if (base.OnPageValidating() == false)
				return false;
			// A missing derivat or page, for example after a failed instantiation, keeps the
			// wizard on this page.
			if (m_selected == null || m_settingsPage == null)
			{
				MessageBox.Show(this, Analysen_Resources.Err_KeineAnalyseGewaehlt, ParentWizard?.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			var wp = m_settingsPage as WizardPage;
			// The embedded page first validates its own fields and reports its own errors.
			if (wp != null && !wp.ValidatePage(true))
				return false;

			// Setting errors only warn: the first one is shown, and answering Yes accepts the
			// settings anyway.
			var errors = m_selected.GetSettingErrors(m_settingsPage.Settings);
			if (errors.HasErrors())
			{
				var first = errors.GetErrors().First();
				var r = MessageBox.Show(this, first.Description ?? first.Caption, first.Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				if (r != DialogResult.Yes)
					return false;
			}
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes the embedded page and the temporary instance that this page owns.
			if (disposing)
				RemoveSettingsPage();
			base.Dispose(disposing);
		}
	}
}
