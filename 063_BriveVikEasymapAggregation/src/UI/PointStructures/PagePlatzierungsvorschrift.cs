/*
 * Reuses the record-based analysis settings page as a page for point placement rules. It adds no
 * controls of its own; it only adjusts controls inherited from the base page.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Analysen.PropertyPages;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.UI.PointStructures
{
	public class PagePlatzierungsvorschrift : PageRecordBasedAnalysisSettings
	{
		private System.ComponentModel.IContainer components;

		public PagePlatzierungsvorschrift() : base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Visual Studio .NET generated dispose method.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Hides the inherited advanced button, disables the table selection, and sets the German
		/// labels, caption and description. The panels and picture boxes suspended here belong to
		/// the base page.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelRelationalHdrVon.SuspendLayout();
			this.panelRelationalHdrNach.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRelVon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panelGeocoders.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnErweitert
			// 
			this.btnErweitert.Visible = false;
			// 
			// labelKarte
			// 
			this.labelKarte.Text = "Karte";
			// 
			// labelTabelle
			// 
			this.labelTabelle.Text = "Tabelle";
			// 
			// imageComboBoxTabelle
			// 
			this.imageComboBoxTabelle.Enabled = false;
			// 
			// PagePlatzierungsvorschrift
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "PagePlatzierungsvorschrift";
			this.Caption = "Platzierungsvorgaben";
			this.Description = "Geben Sie hier an, anhand welcher Vorgaben die Punkte platziert werden sollen.";
			this.panelRelationalHdrVon.ResumeLayout(false);
			this.panelRelationalHdrVon.PerformLayout();
			this.panelRelationalHdrNach.ResumeLayout(false);
			this.panelRelationalHdrNach.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxRelVon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panelGeocoders.ResumeLayout(false);
			this.panelGeocoders.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
