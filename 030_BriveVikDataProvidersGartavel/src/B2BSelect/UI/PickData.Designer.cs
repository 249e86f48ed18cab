using System.Windows.Forms;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;

namespace BriveVik.Data.Providers.Gartavel.B2BSelect.UI
{
	partial class PickData
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PickData));
			this.treeView = new System.Windows.Forms.TreeView();
			this.ErrorPanel = new System.Windows.Forms.Panel();
			this.Nochmal = new System.Windows.Forms.Button();
			this.ErrorText = new System.Windows.Forms.Label();
			this.PanelAll = new System.Windows.Forms.Panel();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.btnDatenErwerben = new XamlToolStripButton();
			this.ErrorPanel.SuspendLayout();
			this.PanelAll.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.Name = "treeView";
			this.treeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeSelect);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			// 
			// ErrorPanel
			// 
			this.ErrorPanel.Controls.Add(this.Nochmal);
			this.ErrorPanel.Controls.Add(this.ErrorText);
			resources.ApplyResources(this.ErrorPanel, "ErrorPanel");
			this.ErrorPanel.Name = "ErrorPanel";
			this.ErrorPanel.Resize += new System.EventHandler(this.ErrorPanel_Resize);
			// 
			// Nochmal
			// 
			resources.ApplyResources(this.Nochmal, "Nochmal");
			this.Nochmal.Name = "Nochmal";
			this.Nochmal.UseVisualStyleBackColor = true;
			this.Nochmal.Click += new System.EventHandler(this.NochmalClick);
			// 
			// ErrorText
			// 
			resources.ApplyResources(this.ErrorText, "ErrorText");
			this.ErrorText.Name = "ErrorText";
			this.ErrorText.TextChanged += new System.EventHandler(this.ErrorText_TextChanged);
			// 
			// PanelAll
			// 
			this.PanelAll.Controls.Add(this.ErrorPanel);
			this.PanelAll.Controls.Add(this.treeView);
			this.PanelAll.Controls.Add(this.toolStrip1);
			resources.ApplyResources(this.PanelAll, "PanelAll");
			this.PanelAll.Name = "PanelAll";
			// 
			// toolStrip1
			// 
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnDatenErwerben});
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Name = "toolStrip1";
			// 
			// btnDatenErwerben
			// 
			resources.ApplyResources(this.btnDatenErwerben, "btnDatenErwerben");
			this.btnDatenErwerben.Name = "btnDatenErwerben";
			this.btnDatenErwerben.XamlImageDefinition = global::BriveVik.Common.Resources.Hinzufuegen_16x;
			this.btnDatenErwerben.Click += new System.EventHandler(this.btnDatenErwerben_Click);
			// 
			// PickData
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.PanelAll);
			this.Name = "PickData";
			this.PageActivating += new System.EventHandler(this.PickData_PageActivating);
			this.ErrorPanel.ResumeLayout(false);
			this.ErrorPanel.PerformLayout();
			this.PanelAll.ResumeLayout(false);
			this.PanelAll.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.Panel ErrorPanel;
		private System.Windows.Forms.Label ErrorText;
		private System.Windows.Forms.Button Nochmal;
		private System.Windows.Forms.Panel PanelAll;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private XamlToolStripButton btnDatenErwerben;
	}
}
