/*
 * A location-specific variant of the district data update-mode wizard page that adds no behaviour
 * of its own. It re-applies resources stored under its own type to the three inherited buttons and
 * to the page itself, so their texts and layout can differ from the base page.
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
	public class PageAskUpdateModeLocationData : PageAskUpdateModeDistrictData {
		private System.ComponentModel.IContainer components;

		public PageAskUpdateModeLocationData() {
			InitializeComponent();
			// The scale mode is asserted to still be the default before ApplyAutoScaleModeFont is
			// given this page's type.
			TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode);
			ApplyAutoScaleModeFont(typeof(PageAskUpdateModeLocationData));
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

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung -
		/// der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskUpdateModeLocationData));
      this.SuspendLayout();
      // 
      // btnLoadNewTable
      // 
      resources.ApplyResources(this.btnLoadNewTable, "btnLoadNewTable");
      // 
      // btnErsetzenPriorAlt
      // 
      resources.ApplyResources(this.btnErsetzenPriorAlt, "btnErsetzenPriorAlt");
      // 
      // btnNurNummernFarbe
      // 
      resources.ApplyResources(this.btnNurNummernFarbe, "btnNurNummernFarbe");
      // 
      // PageAskUpdateModeLocationData
      // 
      resources.ApplyResources(this, "$this");
      this.Name = "PageAskUpdateModeLocationData";
      this.ResumeLayout(false);

		}
		#endregion
	}
}
