/*
 * A location-specific variant of the insert-layers wizard page that adds no behaviour of its own.
 * It re-applies resources stored under its own type to the inherited label, rules, checkbox and
 * panels, so its texts and layout can differ from the base page.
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
	public class PageAskInsertLocationLayers : PageAskInsertLayers {
		private System.ComponentModel.IContainer components;

		public PageAskInsertLocationLayers() {
			InitializeComponent();
			// The scale mode is asserted to still be the default before ApplyAutoScaleModeFont is
			// given this page's type.
			TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode);
			ApplyAutoScaleModeFont(typeof(PageAskInsertLocationLayers));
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskInsertLocationLayers));
      this.SuspendLayout();
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      // 
      // horizontalRuleDaten
      // 
      resources.ApplyResources(this.horizontalRuleDaten, "horizontalRuleDaten");
      // 
      // horizontalRule1
      // 
      resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
      // 
      // cbJoinData
      // 
      resources.ApplyResources(this.cbJoinData, "cbJoinData");
      // 
      // panelSachdaten
      // 
      resources.ApplyResources(this.panelSachdaten, "panelSachdaten");
      // 
      // labelInsertMissingRootLayers
      // 
      resources.ApplyResources(this.labelInsertMissingRootLayers, "labelInsertMissingRootLayers");
      // 
      // PageAskInsertLocationLayers
      // 
      resources.ApplyResources(this, "$this");
      this.Name = "PageAskInsertLocationLayers";
      this.ResumeLayout(false);

		}
		#endregion

		#endregion

	}
}
