/*
 * Shows a tile export document in a property grid that fills the page, with a link below it that
 * recalculates the zoom level range. The grid is bound only in the Document setter, so Document
 * must be set before the page can edit anything.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.App.Export.TileExport
{
	public class PageTileExportSettings : WizardPage
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid propertyGrid1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.LinkLabel linkLabelAutoSetZoomlevel;
		private TileExportDocument m_ted;

		public PageTileExportSettings()
		{
			InitializeComponent();
		}

		public TileExportDocument Document
		{
			get { return this.m_ted; }
			set
			{
				this.m_ted = value;
				// Edits made in the grid go straight into this object, and a null value leaves the
				// grid empty.
				this.propertyGrid1.SelectedObject = this.m_ted;
			}
		}

		private void linkLabelAutoSetZoomlevel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (Document != null)
				Document.AutoCalcZoomlevelMinMax();
			// The recalculation changes values behind the grid's back, so the grid must re-read
			// them to show the new range.
			this.propertyGrid1.Refresh();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.propertyGrid1 = new BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid();
			this.panel1 = new System.Windows.Forms.Panel();
			this.linkLabelAutoSetZoomlevel = new System.Windows.Forms.LinkLabel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid1.HelpVisible = false;
			this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(411, 308);
			this.propertyGrid1.TabIndex = 0;
			this.propertyGrid1.ToolbarVisible = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.linkLabelAutoSetZoomlevel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 308);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(411, 24);
			this.panel1.TabIndex = 1;
			// 
			// linkLabelAutoSetZoomlevel
			// 
			this.linkLabelAutoSetZoomlevel.AutoSize = true;
			this.linkLabelAutoSetZoomlevel.Location = new System.Drawing.Point(3, 3);
			this.linkLabelAutoSetZoomlevel.Name = "linkLabelAutoSetZoomlevel";
			this.linkLabelAutoSetZoomlevel.Size = new System.Drawing.Size(205, 13);
			this.linkLabelAutoSetZoomlevel.TabIndex = 0;
			this.linkLabelAutoSetZoomlevel.TabStop = true;
			this.linkLabelAutoSetZoomlevel.Text = "Zoomlevelbereich automatisch berechnen";
			this.linkLabelAutoSetZoomlevel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelAutoSetZoomlevel_LinkClicked);
			// 
			// PageTileExportSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Caption = "Kachelexport";
			this.Controls.Add(this.propertyGrid1);
			this.Controls.Add(this.panel1);
			this.Description = "Geben Sie hier die Parameter für die Erzeugung des Kachelsets vor.";
			this.Name = "PageTileExportSettings";
			this.Size = new System.Drawing.Size(411, 332);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
