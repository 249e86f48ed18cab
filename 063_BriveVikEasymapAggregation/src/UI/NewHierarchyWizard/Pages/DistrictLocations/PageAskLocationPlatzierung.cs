/*
 * A wizard page on which the user chooses how district locations are positioned, using a table
 * coupling selector limited to suitable map layers. On entry it builds a filtered edit controller
 * once, then loads the district data source and the stored geocoder from ThisStructureCreationInfo
 * into the selector. On exit it writes the selected geocoder back. Leaving is refused while the
 * selector reports invalid settings, and the GeocoderChanged handler keeps Next and Finish in step
 * with the same check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.Kopplung.UI;
using BriveVik.Easymap.App.Kopplung.EditController;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Aggregation;
using BriveVik.Common.Geometry;
using BriveVik.Common.Serialization;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.DistrictLocations {
	internal class PageAskLocationPlatzierung : NewHierarchyStrutureWizardPage {
		private System.ComponentModel.IContainer components;
		private BriveVik.Easymap.App.Kopplung.UI.TableKopplungSelector geocoderChooser1;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextEinstellungenPruefen;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextUbernehmenDerDaten;

		public PageAskLocationPlatzierung() {
			InitializeComponent();
			TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode);
			// The selector is set to create table copies on the fly before any page entry uses it.
			geocoderChooser1.EditTableMode = EditTableModes.CreateCopyOnTheFly;
			ApplyAutoScaleModeFont(typeof(PageAskLocationPlatzierung));
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
			base.ScaleControl(factor, specified);
		}

		/// <summary>
		/// The page minimum is the selector's minimum plus the current margin between page and
		/// selector: a 600-pixel page with a 560-pixel selector whose minimum is 300 needs 340.
		/// Assigned values are discarded.
		/// </summary>
		public override Size MinimumSize {
			get {
				int w = geocoderChooser1.MinimumSize.Width + Width - geocoderChooser1.Width;
				int h = geocoderChooser1.MinimumSize.Height + Height - geocoderChooser1.Height;
				return new Size(w, h);
			}
			set {
			}
		}

		protected override void OnEnterPage() {
			base.OnEnterPage();
			// Both objects are needed to build the edit controller and to read the stored choices.
			if (this.Document == null || this.ThisStructureCreationInfo == null)
				throw new InvalidOperationException();

			// Built on the first entry only and reused afterwards; the filter limits the offered
			// layers to those IsLayerAllowed accepts.
			if (geocoderChooser1.EditController == null) {
				var ec = new DefaultEditDataLayerController(this.Document, AnalyseGeocoderDefinitionRanges.AsOriginallyGiven, KopplungTypes.Positioning);

				FilteredEditingController fec = new FilteredEditingController(ec);
				fec.LayerFilter = gl => IsLayerAllowed(gl);
				geocoderChooser1.EditController = fec;
			}
			geocoderChooser1.FillControls();

			geocoderChooser1.DataSource = this.ThisStructureCreationInfo.DistrictDataDataSource;

			// After the data source and the stored geocoder are set, the selector is filled again;
			// with no stored geocoder, a coupling is selected through SelectKopplung(false, null).
			BriveVik.Maps.Analysis.Recordbased.Geocoder.IGeocoderComponent gc = this.ThisStructureCreationInfo.LocationPositionGeocoder;
			geocoderChooser1.SetGeocoder(gc, null);
			geocoderChooser1.FillControls();
			if (this.ThisStructureCreationInfo.LocationPositionGeocoder == null) {
				geocoderChooser1.SelectKopplung(false, null);
			}
		}

		protected override void OnExitPage(ExitPageModes m) {
			base.OnExitPage(m);
			// A skipped page writes nothing back.
			if (Skip)
				return;
			if (this.Document == null || this.ThisStructureCreationInfo == null)
				throw new InvalidOperationException();
			this.ThisStructureCreationInfo.LocationPositionGeocoder = geocoderChooser1.GetGeocoder();
		}

		protected override bool OnCheckCanExitPage(bool allowUI) {
			if (!base.OnCheckCanExitPage(allowUI))
				return false;

			// The message box appears only when UI is allowed; the page stays blocked either way.
			if (!geocoderChooser1.GeocoderSettingsOk) {
				if (allowUI)
					MessageBox.Show(this, this.localizedTextEinstellungenPruefen.Value, this.localizedTextUbernehmenDerDaten.Value, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Accepts area layers only, and among them neither analysis layers nor dead-border layers.
		/// </summary>
		static bool IsLayerAllowed(GeographicLayer gl) {
			// "Areas" müssen es sein!
			if (!(gl.LogicalLayer is BriveVik.Maps.Providers.ILogicalAreaLayer))
				return false;
			// nicht die Analyse-Layer, nicht die DeadBorder
			if (((gl as AnalysisGeographicLayer) != null) || (gl.LogicalLayer as BriveVik.Maps.Providers.ILogicalDeadBorderLayer) != null) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Enables Next and Finish exactly when the selector's current settings are valid.
		/// </summary>
		private void geocoderChooser1_GeocoderChanged(object sender, EventArgs e) {
			bool ok = geocoderChooser1.GeocoderSettingsOk;
			CanNext = ok;
			CanFinish = ok;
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskLocationPlatzierung));
      this.geocoderChooser1 = new BriveVik.Easymap.App.Kopplung.UI.TableKopplungSelector();
      this.localizedTextEinstellungenPruefen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextUbernehmenDerDaten = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.SuspendLayout();
      // 
      // geocoderChooser1
      // 
      resources.ApplyResources(this.geocoderChooser1, "geocoderChooser1");
      this.geocoderChooser1.Name = "geocoderChooser1";
      this.geocoderChooser1.GeocoderChanged += new System.EventHandler(this.geocoderChooser1_GeocoderChanged);
      // 
      // localizedTextEinstellungenPruefen
      // 
      resources.ApplyResources(this.localizedTextEinstellungenPruefen, "localizedTextEinstellungenPruefen");
      // 
      // localizedTextUbernehmenDerDaten
      // 
      resources.ApplyResources(this.localizedTextUbernehmenDerDaten, "localizedTextUbernehmenDerDaten");
      // 
      // PageAskLocationPlatzierung
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.geocoderChooser1);
      this.LtHelpProviderEntry = "PageAskLocationPlatzierung";
      this.Name = "PageAskLocationPlatzierung";
      this.ResumeLayout(false);

		}
		#endregion

		#endregion

	}
}
