using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu
{
    partial class GridColumnHeaderDropDownControl
    {

        private System.ComponentModel.IContainer components = null;
        private BriveVik.Common.Controls.Textfields.CueProvider cueProvider1;

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
        {
			ColumnHeaderContextMenuStrip = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


		private Button btnOk;
		private Button btnCancel;
		private TreeView treeSelection;
		private TextBox txtSearch;
		private Panel panel1;
		private Panel panel2;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextAllesAuswaehlen;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextLeere;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridColumnHeaderDropDownControl));
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.treeSelection = new System.Windows.Forms.TreeView();
			this.txtSearch = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cueProvider1 = new BriveVik.Common.Controls.Textfields.CueProvider(this.components);
			this.panel2 = new System.Windows.Forms.Panel();
			this.localizedTextAllesAuswaehlen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.localizedTextLeere = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// treeSelection
			// 
			this.treeSelection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeSelection.CheckBoxes = true;
			resources.ApplyResources(this.treeSelection, "treeSelection");
			this.treeSelection.Name = "treeSelection";
			this.treeSelection.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeSelection.Nodes"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeSelection.Nodes1")))});
			this.treeSelection.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeSelection_AfterCheck);
			// 
			// txtSearch
			// 
			this.txtSearch.AcceptsReturn = true;
			this.txtSearch.AcceptsTab = true;
			this.cueProvider1.SetCue(this.txtSearch, resources.GetString("txtSearch.Cue"));
			resources.ApplyResources(this.txtSearch, "txtSearch");
			this.txtSearch.Name = "txtSearch";
			this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.btnOk);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// localizedTextAllesAuswaehlen
			// 
			resources.ApplyResources(this.localizedTextAllesAuswaehlen, "localizedTextAllesAuswaehlen");
			// 
			// localizedTextLeere
			// 
			resources.ApplyResources(this.localizedTextLeere, "localizedTextLeere");
			// 
			// GridColumnHeaderDropDownControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.treeSelection);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.txtSearch);
			this.ForeColor = System.Drawing.SystemColors.WindowText;
			this.MinimumSize = new System.Drawing.Size(200, 201);
			this.Name = "GridColumnHeaderDropDownControl";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion
    }
}
