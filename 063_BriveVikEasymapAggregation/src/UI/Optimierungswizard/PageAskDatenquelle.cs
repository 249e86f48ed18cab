/*
 * A wizard page where the user chooses what supplies the optimization values: a block count per
 * unit, a fixed value column (offered only for the by-location method), or a table column matched
 * by key against the selected structure. On each entry the page passes the document and the base
 * layers of the first selected structure to the settings control. On the first entry it also picks
 * a default option. OnCheckCanExitPage validates the choice. OnExitPage then builds the data
 * source adapter, stores it and its hash in the wizard, and adds the follow-up pages. The three
 * radio buttons switch the card layout between the data settings and an empty card.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal;
using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Common;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
	public class PageAskDatenquelle
		: BasicPage
	{
		#region Instanzmember

		/// <summary>
		/// Set on the first OnEnterPage, so the default option is chosen only on the first visit
		/// and later visits keep the user's selection.
		/// </summary>
		private bool m_bInitializedData;

		private System.ComponentModel.IContainer components;
		private BriveVik.Easymap.Aggregation.Commands.Internal.EMDataSourceAdapterSettingsControl dataAdapterSettings1;
		private System.Windows.Forms.RadioButton rbAnzahlBausteine;
		private System.Windows.Forms.Label labelRbUeberschrift;
		private System.Windows.Forms.RadioButton rbVoronoi;
		private System.Windows.Forms.RadioButton rbDaten;
		private BriveVik.Common.Controls.Containers.CardLayoutPanel cardLayout1;
		private System.Windows.Forms.TabPage tabPageDatenauswahl;
		private System.Windows.Forms.TabPage tabPageLeer;
		private BriveVik.Common.Controls.Localization.LocalizedText locTextEinstellungenSindUngueltig;
		private BriveVik.Common.Controls.Localization.LocalizedText locTextWarnung;
		private BriveVik.Common.Controls.Localization.LocalizedText locTextFrageWarnungDatenPassenNicht;
		private BriveVik.Common.Controls.Textfields.HintPanel panelHinweisMultikrit;

		#endregion

		#region Methode

		public PageAskDatenquelle()
		{
			InitializeComponent();
			panelHinweisMultikrit.SetHelpProvider(@"OptPageAskDatenquelle_Multikrit", null);
			// Tabs are hidden only at run time, so the designer can still switch between the
			// cards.
			if (!base.DesignMode)
				cardLayout1.HideTabs();
		}

		private IEnumerable<IGeographicStructure> GetPossibleStructuresForKeyMatch()
		{
			// Only the first selected structure is used, and First() throws if SelectedStructures
			// is empty.
			return StructuralTree.GetBaseLayersRecursive(this.Optimierungswizard.SelectedStructures.First());
		}

		protected override void OnEnterPage()
		{
			base.OnEnterPage();

			// These are set again on every entry, so a changed structure selection is picked up
			// when the user returns to this page.
			dataAdapterSettings1.PossibleStructuresForKeyMatch = GetPossibleStructuresForKeyMatch();
			dataAdapterSettings1.Document = this.Optimierungswizard.Document;
			dataAdapterSettings1.StructureForKeyMatch = this.Optimierungswizard.SelectedStructures.First().RootLayer;

			if (!m_bInitializedData) {
				if (!dataAdapterSettings1.GetTablesAvaialble()) {
					rbAnzahlBausteine.Checked = true;
				} else {
					rbDaten.Checked = true;
				}

				m_bInitializedData = true;
			}

			// CanFinish is only ever cleared here, never set back to true.
			if (this.Optimierungswizard.Optionen.ExtendedMethod == EMOptimierungsoptionen.EMOptimierungstyp.Keineprodukte) {
				this.CanFinish = false;
			}

			EnableControls();
		}

		protected override bool OnCheckCanExitPage(bool allowUI)
		{
			if (!base.OnCheckCanExitPage(allowUI)) {
				return false;
			}

			// Only the data option needs validating; the other two choices always pass.
			if (rbDaten.Checked) {
				EMDataSourceAdapterFactory datenDelegateFactory = dataAdapterSettings1.Adapter;
				// Leaving is blocked if the adapter, its source, or either column name is missing.
				// The message appears only when UI is allowed.
				if (datenDelegateFactory == null || datenDelegateFactory.DataSource == null || datenDelegateFactory.KeyColumnName == null || datenDelegateFactory.ValueColumnName == null) {
					if (allowUI) {
						MessageBox.Show(this, locTextEinstellungenSindUngueltig.Value);
					}
					return false;
				}

				// The mismatch question defaults to No. Without UI the question is skipped and the
				// page may be left.
				if (dataAdapterSettings1.WarnMatch) {
					string message = String.Format(locTextFrageWarnungDatenPassenNicht.Value, dataAdapterSettings1.StructureForKeyMatch.GetDisplayCaption());
					if (allowUI && DialogResult.No == MessageBox.Show(this, message, locTextWarnung.Value, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)) {
						return false;
					}
				}
			}

			return true;
		}

		protected override void OnExitPage()
		{
			base.OnExitPage();

			EMDataSourceAdapterFactory adapterFactory = dataAdapterSettings1.Adapter;
			if (adapterFactory == null) {
				// The adapter is required even for the non-data options, because their fixed value
				// column is written onto it below.
				throw new InvalidOperationException("8078875270: dataAdapterSettings1.Adapter liefert null.");
			}

			adapterFactory.GeographicStructure = dataAdapterSettings1.StructureForKeyMatch;
			if (adapterFactory.GeographicStructure == null) {
				throw new InvalidOperationException("8078875271: dataAdapterSettings1.StructureForKeyMatch liefert null.");
			}


			// Fixed column names replace whatever value column the settings control held; the data
			// option keeps the user's column.
			if (rbAnzahlBausteine.Checked) { // Anzahl Bst. in Baustein
				adapterFactory.ValueColumnName = "_ANZ_BST_";
			} else if (rbVoronoi.Checked) {
				adapterFactory.ValueColumnName = "_ALLES_NULL_";
			}

			// The adapter is created only after the structure and value column have been set on
			// the factory.
			this.Optimierungswizard.Optionen.Data = adapterFactory.CreateDataSourceAdapter();
			this.Optimierungswizard.DataHash = adapterFactory.DataHash;
			this.Optimierungswizard.AddStandortPages();
			this.Optimierungswizard.AddTopDownPages();
		}

		#region Event-Handler

		private void EnableControls()
		{
			// The fixed-value option is enabled only for NachStandorten, and the data option only
			// when tables are available.
			rbVoronoi.Enabled = (this.Optimierungswizard.Optionen.ExtendedMethod == EMOptimierungsoptionen.EMOptimierungstyp.NachStandorten);
			rbDaten.Enabled = dataAdapterSettings1.GetTablesAvaialble();
		}

		private void SelectCard()
		{
			// Card 0 holds the data settings and card 1 is empty.
			if (rbDaten.Checked) {
				cardLayout1.SelectedIndex = 0;
			} else {
				cardLayout1.SelectedIndex = 1;
			}
		}

		private void rbAnzahlBausteine_CheckedChanged(object sender, EventArgs e)
		{
			SelectCard();
		}

		private void rbVoronoi_CheckedChanged(object sender, EventArgs e)
		{
			SelectCard();
		}

		private void rbDaten_CheckedChanged(object sender, EventArgs e)
		{
			SelectCard();
		}

		#endregion

		#region Designer

		protected override void Dispose(bool disposing)
		{
			// The container owns the localized texts created in InitializeComponent.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskDatenquelle));
			this.dataAdapterSettings1 = new BriveVik.Easymap.Aggregation.Commands.Internal.EMDataSourceAdapterSettingsControl();
			this.rbAnzahlBausteine = new System.Windows.Forms.RadioButton();
			this.labelRbUeberschrift = new System.Windows.Forms.Label();
			this.rbVoronoi = new System.Windows.Forms.RadioButton();
			this.rbDaten = new System.Windows.Forms.RadioButton();
			this.cardLayout1 = new BriveVik.Common.Controls.Containers.CardLayoutPanel();
			this.tabPageDatenauswahl = new System.Windows.Forms.TabPage();
			this.tabPageLeer = new System.Windows.Forms.TabPage();
			this.panelHinweisMultikrit = new BriveVik.Common.Controls.Textfields.HintPanel();
			this.locTextEinstellungenSindUngueltig = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextWarnung = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextFrageWarnungDatenPassenNicht = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.cardLayout1.SuspendLayout();
			this.tabPageDatenauswahl.SuspendLayout();
			this.panelHinweisMultikrit.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataAdapterSettings1
			// 
			resources.ApplyResources(this.dataAdapterSettings1, "dataAdapterSettings1");
			this.dataAdapterSettings1.Name = "dataAdapterSettings1";
			// 
			// rbAnzahlBausteine
			// 
			resources.ApplyResources(this.rbAnzahlBausteine, "rbAnzahlBausteine");
			this.rbAnzahlBausteine.Name = "rbAnzahlBausteine";
			this.rbAnzahlBausteine.TabStop = true;
			this.rbAnzahlBausteine.UseVisualStyleBackColor = true;
			this.rbAnzahlBausteine.CheckedChanged += new System.EventHandler(this.rbAnzahlBausteine_CheckedChanged);
			// 
			// labelRbUeberschrift
			// 
			resources.ApplyResources(this.labelRbUeberschrift, "labelRbUeberschrift");
			this.labelRbUeberschrift.Name = "labelRbUeberschrift";
			// 
			// rbVoronoi
			// 
			resources.ApplyResources(this.rbVoronoi, "rbVoronoi");
			this.rbVoronoi.Name = "rbVoronoi";
			this.rbVoronoi.TabStop = true;
			this.rbVoronoi.UseVisualStyleBackColor = true;
			this.rbVoronoi.CheckedChanged += new System.EventHandler(this.rbVoronoi_CheckedChanged);
			// 
			// rbDaten
			// 
			resources.ApplyResources(this.rbDaten, "rbDaten");
			this.rbDaten.Name = "rbDaten";
			this.rbDaten.TabStop = true;
			this.rbDaten.UseVisualStyleBackColor = true;
			this.rbDaten.CheckedChanged += new System.EventHandler(this.rbDaten_CheckedChanged);
			// 
			// cardLayout1
			// 
			resources.ApplyResources(this.cardLayout1, "cardLayout1");
			this.cardLayout1.Controls.Add(this.tabPageDatenauswahl);
			this.cardLayout1.Controls.Add(this.tabPageLeer);
			this.cardLayout1.Name = "cardLayout1";
			this.cardLayout1.SelectedIndex = 0;
			// 
			// tabPageDatenauswahl
			// 
			this.tabPageDatenauswahl.Controls.Add(this.dataAdapterSettings1);
			resources.ApplyResources(this.tabPageDatenauswahl, "tabPageDatenauswahl");
			this.tabPageDatenauswahl.Name = "tabPageDatenauswahl";
			// 
			// tabPageLeer
			// 
			resources.ApplyResources(this.tabPageLeer, "tabPageLeer");
			this.tabPageLeer.Name = "tabPageLeer";
			// 
			// panelHinweisMultikrit
			// 
			resources.ApplyResources(this.panelHinweisMultikrit, "panelHinweisMultikrit");
			this.panelHinweisMultikrit.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelHinweisMultikrit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelHinweisMultikrit.Name = "panelHinweisMultikrit";
			// 
			// locTextEinstellungenSindUngueltig
			// 
			resources.ApplyResources(this.locTextEinstellungenSindUngueltig, "locTextEinstellungenSindUngueltig");
			// 
			// locTextWarnung
			// 
			resources.ApplyResources(this.locTextWarnung, "locTextWarnung");
			// 
			// locTextFrageWarnungDatenPassenNicht
			// 
			resources.ApplyResources(this.locTextFrageWarnungDatenPassenNicht, "locTextFrageWarnungDatenPassenNicht");
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelHinweisMultikrit);
			this.Controls.Add(this.cardLayout1);
			this.Controls.Add(this.rbDaten);
			this.Controls.Add(this.rbVoronoi);
			this.Controls.Add(this.labelRbUeberschrift);
			this.Controls.Add(this.rbAnzahlBausteine);
			this.LtHelpProviderEntry = "OptPageAskDatenquelle";
			this.Name = "PageAskDatenquelle";
			this.cardLayout1.ResumeLayout(false);
			this.tabPageDatenauswahl.ResumeLayout(false);
			this.panelHinweisMultikrit.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#endregion
	}
}
