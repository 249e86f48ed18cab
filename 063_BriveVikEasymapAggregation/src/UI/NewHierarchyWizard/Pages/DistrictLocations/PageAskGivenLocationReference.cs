/*
 * A wizard page for the reference settings of district locations that adds one choice to the
 * inherited reference page: an identity reference. The identity radio button sits at the inherited
 * automatic-key button's location and is enabled only for external district data that has a data
 * source and a key column. OnEnterPage preselects it when the stored settings match or on first
 * entry, and OnExitPage turns it into concrete reference settings on ThisStructureCreationInfo.
 */
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Common.Logging;
using BriveVik.Common.Controls.Localization;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Easymap.App.Kopplung.UI;
using BriveVik.Easymap.App;
using BriveVik.Common.Geometry;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.Aggregation.Data;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.DistrictLocations {
	public class PageAskGivenLocationReference : PageAskGivenReference {
		private System.ComponentModel.IContainer components;
		private RadioButton rbIdentity;
    protected BriveVik.Common.Controls.Connectors.ControlLabelConnector controlLabelConnector6;
    private Label labelUnsichtbarerHinweis;
    private BriveVik.Common.Controls.Textfields.FormattableLabel labelRbIdentity;

    /// <summary>
    /// Cleared at the end of the first OnEnterPage; while still set, an enabled identity option is
    /// checked whatever the stored settings are.
    /// </summary>
    private bool m_bFirstEnter = true;

		public PageAskGivenLocationReference() {
			InitializeComponent();
			TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode);
			// Outside design mode the page height ends 20 pixels below the reference data panel.
			if (!DesignMode)
				this.Size = new System.Drawing.Size(Size.Width, panelGivenReferenceData.Bounds.Bottom + 20);
			// The identity button and its label take the places of the automatic-key button and
			// label.
			rbIdentity.Location = rbHierAutoSchluessel.Location;
			labelRbIdentity.Location = labelRbHierAutoSchluessel.Location;
			// Runs after InitializeComponent, so it overrides the designer's true.
			ShowSonstigeEinstellungen = false;
			labelFeldNach.SetOriginalText(labelFeldNach.Text);
			labelFeldVon.SetOriginalText(labelFeldVon.Text);
			ApplyAutoScaleModeFont(typeof(PageAskGivenLocationReference));
		}

		protected override void OnEnterPage() {
			// Enablement is decided before the base page runs its own entry logic.
			rbIdentity.Enabled =
				!ThisStructureCreationInfo.UseInternalDistrictData
				&& (ThisStructureCreationInfo.DistrictDataDataSource != null)
				&& (ThisStructureCreationInfo.DistrictDataKeyColumn != null);

			base.OnEnterPage();
			// Checks the identity option when the stored reference already matches what OnExitPage
			// writes for it: external, with the from-column and to-column both equal to the key
			// column.
			if (!ThisStructureCreationInfo.UseInternalReference
				&& rbIdentity.Enabled
				&& (ThisStructureCreationInfo.DistrictDataDataSource != null)
				&& ThisStructureCreationInfo.ReferenceFromColumn == ThisStructureCreationInfo.ReferenceToColumn
				&& ThisStructureCreationInfo.ReferenceFromColumn == ThisStructureCreationInfo.DistrictDataKeyColumn) {

				rbIdentity.Checked = true;
			}
			if (m_bFirstEnter && rbIdentity.Enabled) {
				rbIdentity.Checked = true;
			}
			m_bFirstEnter = false;
		}

		protected override void OnExitPage(NewHierarchyWizardPage.ExitPageModes m) {
			base.OnExitPage(m);
			// Runs after the base page has stored its settings, so an identity choice overwrites
			// them: the district data source becomes the reference, joined from key column to key
			// column, with the access mode cast from the external property store mode.
			if (rbIdentity.Checked) {
				ThisStructureCreationInfo.UseInternalReference = false;
				ThisStructureCreationInfo.ReferenceDataSource = ThisStructureCreationInfo.DistrictDataDataSource;
				TraceHelper.Assert(!(ThisStructureCreationInfo.ReferenceDataSource is LinkedDistinctDataSourceWrapper));
				ThisStructureCreationInfo.ReferenceFromColumn = ThisStructureCreationInfo.DistrictDataKeyColumn;
				ThisStructureCreationInfo.ReferenceToColumn = ThisStructureCreationInfo.DistrictDataKeyColumn;
				ThisStructureCreationInfo.ExternalReferenceAccessMode = (CreateSelectedRefTableCopyOps) ThisStructureCreationInfo.ExternalPropertyStoreAccessMode;
			}
		}

		/// <summary>
		/// Empty: this page sets up no hierarchical keys.
		/// </summary>
		protected override void InitHierarchicalKeys() {
		}

		protected override bool ForceHierarchical {
			get {
				return false;
			}
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskGivenLocationReference));
      this.rbIdentity = new System.Windows.Forms.RadioButton();
      this.labelRbIdentity = new BriveVik.Common.Controls.Textfields.FormattableLabel();
      this.controlLabelConnector6 = new BriveVik.Common.Controls.Connectors.ControlLabelConnector(this.components);
      this.labelUnsichtbarerHinweis = new System.Windows.Forms.Label();
      this.groupBox1.SuspendLayout();
      this.panelGivenReferenceData.SuspendLayout();
      this.panelGrundentscheidung.SuspendLayout();
      this.panelHierSchluessel.SuspendLayout();
      this.panelSonstigeAktionen.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelGivenReferenceData
      // 
      resources.ApplyResources(this.panelGivenReferenceData, "panelGivenReferenceData");
      // 
      // panelGrundentscheidung
      // 
      this.panelGrundentscheidung.Controls.Add(this.labelUnsichtbarerHinweis);
      this.panelGrundentscheidung.Controls.Add(this.rbIdentity);
      this.panelGrundentscheidung.Controls.Add(this.labelRbIdentity);
      this.panelGrundentscheidung.Controls.SetChildIndex(this.labelFrage, 0);
      this.panelGrundentscheidung.Controls.SetChildIndex(this.labelRbIdentity, 0);
      this.panelGrundentscheidung.Controls.SetChildIndex(this.rbIdentity, 0);
      this.panelGrundentscheidung.Controls.SetChildIndex(this.labelUnsichtbarerHinweis, 0);
      this.panelGrundentscheidung.Controls.SetChildIndex(this.rbKeineDaten, 0);
      this.panelGrundentscheidung.Controls.SetChildIndex(this.rbFreieZuordnung, 0);
      this.panelGrundentscheidung.Controls.SetChildIndex(this.rbHierAutoSchluessel, 0);
      this.panelGrundentscheidung.Controls.SetChildIndex(this.cbMehrfachzuordnung, 0);
      this.panelGrundentscheidung.Controls.SetChildIndex(this.labelErklaerungMehrfachzuordnung, 0);
      this.panelGrundentscheidung.Controls.SetChildIndex(this.labelRbKeineDaten, 0);
      this.panelGrundentscheidung.Controls.SetChildIndex(this.labelRbFreieZuordnung, 0);
      this.panelGrundentscheidung.Controls.SetChildIndex(this.labelRbHierAutoSchluessel, 0);
      resources.ApplyResources(this.panelGrundentscheidung, "panelGrundentscheidung");
      // 
      // labelErklaerungMehrfachzuordnung
      // 
      resources.ApplyResources(this.labelErklaerungMehrfachzuordnung, "labelErklaerungMehrfachzuordnung");
      // 
      // rbHierAutoSchluessel
      // 
      resources.ApplyResources(this.rbHierAutoSchluessel, "rbHierAutoSchluessel");
      // 
      // panelHierSchluessel
      // 
      resources.ApplyResources(this.panelHierSchluessel, "panelHierSchluessel");
      // 
      // labelHierKeyBeispiel
      // 
      resources.ApplyResources(this.labelHierKeyBeispiel, "labelHierKeyBeispiel");
      // 
      // horizontalRule1
      // 
      resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
      // 
      // labelRbHierAutoSchluessel
      // 
      resources.ApplyResources(this.labelRbHierAutoSchluessel, "labelRbHierAutoSchluessel");
      // 
      // labelRbFreieZuordnung
      // 
      resources.ApplyResources(this.labelRbFreieZuordnung, "labelRbFreieZuordnung");
      // 
      // labelRbKeineDaten
      // 
      resources.ApplyResources(this.labelRbKeineDaten, "labelRbKeineDaten");
      // 
      // panelSonstigeAktionen
      // 
      resources.ApplyResources(this.panelSonstigeAktionen, "panelSonstigeAktionen");
      // 
      // horizontalRule2
      // 
      resources.ApplyResources(this.horizontalRule2, "horizontalRule2");
      // 
      // rbIdentity
      // 
      resources.ApplyResources(this.rbIdentity, "rbIdentity");
      this.rbIdentity.Name = "rbIdentity";
      this.rbIdentity.TabStop = true;
      this.rbIdentity.UseVisualStyleBackColor = true;
      // 
      // labelRbIdentity
      // 
      resources.ApplyResources(this.labelRbIdentity, "labelRbIdentity");
      this.labelRbIdentity.Name = "labelRbIdentity";
      // 
      // controlLabelConnector6
      // 
      this.controlLabelConnector6.Control = this.rbIdentity;
      this.controlLabelConnector6.Label = this.labelRbIdentity;
      // 
      // labelUnsichtbarerHinweis
      // 
      resources.ApplyResources(this.labelUnsichtbarerHinweis, "labelUnsichtbarerHinweis");
      this.labelUnsichtbarerHinweis.ForeColor = System.Drawing.Color.Red;
      this.labelUnsichtbarerHinweis.Name = "labelUnsichtbarerHinweis";
      // 
      // PageAskGivenLocationReference
      // 
      resources.ApplyResources(this, "$this");
      this.Name = "PageAskGivenLocationReference";
      this.ShowSonstigeEinstellungen = true;
      this.groupBox1.ResumeLayout(false);
      this.panelGivenReferenceData.ResumeLayout(false);
      this.panelGivenReferenceData.PerformLayout();
      this.panelGrundentscheidung.ResumeLayout(false);
      this.panelGrundentscheidung.PerformLayout();
      this.panelHierSchluessel.ResumeLayout(false);
      this.panelHierSchluessel.PerformLayout();
      this.panelSonstigeAktionen.ResumeLayout(false);
      this.panelSonstigeAktionen.PerformLayout();
      this.ResumeLayout(false);
    }
		#endregion

		#endregion
	}
}
