using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.Controls.RadioButtonGroups;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.App.Analysen.PropertyPages {
	/// <summary>
	/// Zusammenfassende Beschreibung für Wizard.
	/// </summary>
	internal class InsertNewAnalysisWizard : WizardDialog {
		/// <summary>
		/// Initializes a new instance of the <see cref="InsertNewAnalysisWizard"/> class.
		/// </summary>
		public InsertNewAnalysisWizard() : base () {

			// Der Wizard besteht aus bis zu zwei Seiten:
			//
			// PageChooseSubtype:	Auswahl des hierarchisch untergelagerten Typs,
			//						falls dieser gewählt werden muss.
			// 
			// PageDatengrundlage:	Auswahl der Datengrundlage und der Zuordnung.


			// Dialog insgesamt plazieren
			int basewidth = this.GetDpiAware(600);
			// Both dimensions are capped to the primary screen's working area, so on a small
			// screen the DPI-scaled 600x500 default never exceeds the visible desktop.
			Size = new Size(
					Math.Min(basewidth, Screen.PrimaryScreen.WorkingArea.Width),
					Math.Min(this.GetDpiAware(500), Screen.PrimaryScreen.WorkingArea.Height)
				);

			// Auf die bevorzugte Größe der internen Panels achten
			var sPanel = this.GetPreferredSize(new Size(this.GetDpiAware(100), this.GetDpiAware(100)));

			// The preferred size of the inner panels wins over the screen cap, so the dialog can
			// still end up larger than the working area if the pages require it.
			Size = new Size(Math.Max(Width, sPanel.Width), Math.Max(Height, sPanel.Height));

			// Im Assistenten keine DefaultButton setzen
			AcceptButton = null;

			// Im Assistenten nicht die Größe des rechten Teils des Icons für den Titel ändern
			ApplyPageImage = false;

			// Im Assistenten nicht die Titelunterschrift aus dem Seitentitel ableiten
			AutoFillCaption = false;

			// Im Assistenten keine DefaultButton setzen
			AcceptButton = null;

			// Im Assistenten die Panels nicht zusätzlich vergrößern
			AdditionalPanelEnlargement = Size.Empty;

			// Im Assistenten nicht die Titelunterschrift aus dem Seitentitel ableiten
			UsePageCaptionAsTitle = false;

			// Im Assistenten nicht die Titelunterschrift aus dem Seitentitel ableiten
			AutoFillCaption = false;

			// Fenstertitel, Titel, Unterschrift und Beschreibung des Wizards festlegen
			Title = Analysen_Resources.AnlegenEinerNeuenAnalyse;
			// Caption and description stay empty because each page sets its own caption later,
			// from the base type or the analysis type description.
			Caption = string.Empty;
			Description = string.Empty;

			// Die Betriebsparameter der Basisklasse so wählen, das die Zeit
			// beim Hinzufügen der Seiten minimiert wird.
			PreventVisibleLayouting = true;

			// The handler is attached here but has an empty body, so changing pages currently
			// triggers no extra work.
			ActivePageChanged += m_ps_ActivePageChanged;
		}



		#region " Aufräumroutinen "

		/// <summary>
		/// Event handlers are detached before the page references are cleared, so the pages no
		/// longer hold a reference to this dialog after it is disposed.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (PageChooseSubtype != null) {
				PageChooseSubtype.RequestInsertDerivat -= pb_RequestInsertDerivat;
				PageChooseSubtype.NextPressed -= OnSubtypeSelected;

				PageChooseSubtype = null;
			}

			if (PageDatengrundlage != null) {
				PageDatengrundlage.RequestInsertDerivat -= pb_RequestInsertDerivat;
				PageDatengrundlage.BackPressed -= OnGoBackToSubtypeSelection;

				PageDatengrundlage = null;
			}

			base.Dispose(disposing);
		}

		#endregion

		/// <summary>
		/// Intentionally left without behaviour; the subscription in the constructor depends on
		/// this method existing.
		/// </summary>
		private void m_ps_ActivePageChanged(object sender, EventArgs e) {
		}

		/// <summary>
		/// Gets or sets the current analysis base type.
		/// </summary>
		/// <value>The grundtyp.</value>
		public AnalyseGrundtyp Grundtyp {
			get {
				return _grundtyp;
			}
			// Setting the base type also drives the title icon and pushes name and caption into
			// any pages already created; pages created later receive it through AddPages.
			set {
				_grundtyp = value;
				CaptionImageIconProvider = value;
				SyncGrundtypDependentSettings();
			}
		}
		private AnalyseGrundtyp _grundtyp;

		/// <summary>
		/// Must be set before AddPages, because it is copied into the data page when that page is
		/// created and is used to check whether each derivat may be inserted.
		/// </summary>
		public Doc.EMDocument Document { get; set; }

		/// <summary>
		/// Kompletter Informationssatz über die anzuzeigenden Analysen. Ist dieser nicht belegt,
		/// werden die Analysentypen aus der bisher eingesetzten Analysenliste damit belegt.
		/// </summary>
		public Analyseninformation Analyseninformation { get; set; }

		public Factory.CreateAnalysisInstanceDelegate CustomCreateAnalysisInstanceHandler { get; set; }

		/// <summary>
		/// Der Analysentyp. - Setzt den Anfangssstatus der von diesem Dialog mod. Objekte.
		/// </summary>
		public AnalyseDerivat Derivat {
			// Returns null until AddPages has run, because the data page only exists from then on.
			get {
				return PageDatengrundlage?.SelectedAnalysis;
			}
		}


		/// <summary>
		/// Einstellungen, die in der Analyse eingesetzt wurden.
		/// </summary>
		public AnalysisEditSettings Settings {
			// Null both before AddPages and when the data page provides no basic settings.
			get {
				var bas = PageDatengrundlage?.GetCurrentPageBasicAnalysisSettings();
				if (bas == null) {
					return null;
				}
				return bas.Settings;
			}
		}


		/// <summary>
		/// Sollen Dialog- und Parametererweiterungen aus von Komponenten
		/// zur Verfügung gestellt werden.
		/// </summary>
		public bool EnableExtension { get; set; }

		public bool UseCurrentAnalysisSettings { get; set; }

		PageChooseSubtype PageChooseSubtype { get; set; }


		PageDatengrundlage PageDatengrundlage { get; set; }

		/// <summary>
		/// Adds the pages.
		/// </summary>
		/// <param name="mustChooseSupType">if set to <c>true</c> [must choose sup type].</param>
		public void AddPages(AnalyseDerivat initialDerivat, bool mustChooseSupType) {
			if (mustChooseSupType) {
				PageChooseSubtype = CreatePageChooseSubtype();
				if (initialDerivat != null) {
					PageChooseSubtype.SelectedAnalysis = initialDerivat;
				}
				AddPage(PageChooseSubtype);
				// Auswahl der Analyse auf die Datenquellenauswahl durchreichen
				PageChooseSubtype.NextPressed += OnSubtypeSelected;
			}

			PageDatengrundlage = CreatePageDatengrundlage();
			if (mustChooseSupType) {
				PageDatengrundlage.BackPressed += OnGoBackToSubtypeSelection;
			}
			AddPage(PageDatengrundlage);

			// With only the data page present, the wizard runs as a single page without Next/Back
			// navigation.
			if (Pages.Count == 1) {
				WizardMode = WizardModes.SinglePage;
			}


			#region " Weitere Initialisierungen "

			SetHelpProvider("Analyse_Vorauswahl");

			// Repeated here because the Grundtyp setter may have run before the pages existed.
			SyncGrundtypDependentSettings();
			// Set after the base type has been synced, so the page already knows its base type
			// when it receives the derivat.
			if (initialDerivat != null) {
				PageDatengrundlage.SelectedAnalysis = initialDerivat;
			}

			#endregion

			RecalcPanelSizes();
		}


		private PageChooseSubtype CreatePageChooseSubtype() {
			PageChooseSubtype ps = new PageChooseSubtype();

			ps.UseFirstAnalysisIconForDimensions = true;

			ps.RequestInsertDerivat += pb_RequestInsertDerivat;

			ps.Analyseninformation = Analyseninformation;

			// The page gets the client area minus the title panel as its available size.
			ps.Size = GetPreferredSize(new Size(ClientSize.Width, ClientSize.Height - PanelTitle.Height));
			return ps;
		}

		private PageDatengrundlage CreatePageDatengrundlage() {
			PageDatengrundlage ps = new PageDatengrundlage();

			if (CustomCreateAnalysisInstanceHandler != null) {
				ps.CustomCreateAnalysisInstanceHandler = CustomCreateAnalysisInstanceHandler;
			}

			ps.Document = Document;

			ps.UseCurrentAnalysisSettings = UseCurrentAnalysisSettings;
			ps.EnableExtensions = EnableExtension;

			ps.RequestInsertDerivat += pb_RequestInsertDerivat;

			ps.Analyseninformation = Analyseninformation;

			return ps;
		}


		private void SyncGrundtypDependentSettings() {
			if (PageChooseSubtype != null && Grundtyp != null) {
				PageChooseSubtype.AnalysisBaseType = Grundtyp.Name;
				PageChooseSubtype.Caption = Grundtyp.Caption;
			}
			if (PageDatengrundlage != null && Grundtyp != null) {
				PageDatengrundlage.AnalysisBaseType = Grundtyp.Name;
				PageDatengrundlage.Caption = Grundtyp.Caption;
			}
		}

		/// <summary>
		/// Hidden leaves the derivat out of the list entirely; any other availability except
		/// Default shows it but disabled.
		/// </summary>
		private void pb_RequestInsertDerivat(object sender, InsertDerivatEventArgs e) {
			var ra = e.AnalyseDerivat.CanInsertDerivat(Document);
			e.ShouldInsert = (ra != DerivatAvailabilities.Hidden);
			e.ShouldEnable = (ra == DerivatAvailabilities.Default);
		}

		/// <summary>
		/// Runs when leaving the subtype page, so the data page always shows the analysis that was
		/// just chosen. Any other sender means a wiring error.
		/// </summary>
		private void OnSubtypeSelected(Object sender, CancelEventArgs e) {
			if (sender == null || sender != PageChooseSubtype) {
				throw new InvalidOperationException();
			}
			this.PageDatengrundlage.SelectedAnalysis = PageChooseSubtype.SelectedAnalysis;
		}


		/// <summary>
		/// Mirrors the selection back, so returning to the subtype page keeps the analysis
		/// currently selected on the data page checked.
		/// </summary>
		private void OnGoBackToSubtypeSelection(object sender, CancelEventArgs e) {
			if (sender == null || sender != PageDatengrundlage) {
				throw new InvalidOperationException();
			}
			PageChooseSubtype.SelectedAnalysis = PageDatengrundlage.SelectedAnalysis;
		}
	}
}
