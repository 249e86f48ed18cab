namespace BriveVik.Easymap.App.Dialogs.TableSettings
{
	partial class Views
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

		#region Vom Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Views));
            this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
            this.toolOrganize = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolNewView = new System.Windows.Forms.ToolStripMenuItem();
            this.toolShowTableWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolRename = new System.Windows.Forms.ToolStripMenuItem();
            this.toolDeleteView = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolEditView = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.toolCreateView = new System.Windows.Forms.ToolStripButton();
            this.toolEdit2 = new System.Windows.Forms.ToolStripButton();
            this.toolShowTableWindow2 = new System.Windows.Forms.ToolStripButton();
            this.listView1 = new BriveVik.Common.Controls.UIElements.TypeDescriptionListView();
            this.mnuCopy = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.mnuPaste = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolOrganize,
            this.toolCreateView,
            this.toolEdit2,
            this.toolShowTableWindow2});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // toolOrganize
            // 
            this.toolOrganize.DropDown = this.contextMenuStrip1;
            this.toolOrganize.XamlImageDefinition = BriveVik.Common.Resources.DatenVerwalten;
            resources.ApplyResources(this.toolOrganize, "toolOrganize");
            this.toolOrganize.Name = "toolOrganize";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolNewView,
            this.toolShowTableWindow,
            this.toolStripSeparator1,
            this.mnuCopy,
            this.mnuPaste,
            this.toolRename,
            this.toolDeleteView,
            this.toolStripSeparator2,
            this.toolEditView});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.OwnerItem = this.toolOrganize;
            this.contextMenuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // toolNewView
            // 
            this.toolNewView.Name = "toolNewView";
            resources.ApplyResources(this.toolNewView, "toolNewView");
            this.toolNewView.Click += new System.EventHandler(this.toolCreateView_Click);
            // 
            // toolShowTableWindow
            // 
            this.toolShowTableWindow.Name = "toolShowTableWindow";
            resources.ApplyResources(this.toolShowTableWindow, "toolShowTableWindow");
            this.toolShowTableWindow.Click += new System.EventHandler(this.toolShowTableWindow_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolRename
            // 
            this.toolRename.Name = "toolRename";
            resources.ApplyResources(this.toolRename, "toolRename");
            this.toolRename.Click += new System.EventHandler(this.toolRename_Click);
            // 
            // toolDeleteView
            // 
            this.toolDeleteView.XamlImageDefinition = BriveVik.Common.Resources.Delete;
            this.toolDeleteView.Name = "toolDeleteView";
            resources.ApplyResources(this.toolDeleteView, "toolDeleteView");
            this.toolDeleteView.Click += new System.EventHandler(this.toolDeleteView_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolEditView
            // 
            this.toolEditView.XamlImageDefinition = BriveVik.Common.Resources.Properties;
            this.toolEditView.Name = "toolEditView";
            resources.ApplyResources(this.toolEditView, "toolEditView");
            this.toolEditView.Click += new System.EventHandler(this.toolEditView_Click);
            // 
            // toolCreateView
            // 
            this.toolCreateView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolCreateView, "toolCreateView");
            this.toolCreateView.Name = "toolCreateView";
            this.toolCreateView.Click += new System.EventHandler(this.toolCreateView_Click);
            // 
            // toolEdit2
            // 
            this.toolEdit2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolEdit2, "toolEdit2");
            this.toolEdit2.Name = "toolEdit2";
            this.toolEdit2.Click += new System.EventHandler(this.toolEditView_Click);
            // 
            // toolShowTableWindow2
            // 
            this.toolShowTableWindow2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolShowTableWindow2, "toolShowTableWindow2");
            this.toolShowTableWindow2.Name = "toolShowTableWindow2";
            this.toolShowTableWindow2.Click += new System.EventHandler(this.toolShowTableWindow_Click);
            // 
            // listView1
            // 
            this.listView1.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.GroupDepth = 1;
            this.listView1.LabelEdit = true;
            this.listView1.Name = "listView1";
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView1_AfterLabelEdit);
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            // 
            // mnuCopy
            // 
            this.mnuCopy.XamlImageDefinition = BriveVik.Common.Resources.Copy;
            this.mnuCopy.Name = "mnuCopy";
            resources.ApplyResources(this.mnuCopy, "mnuCopy");
            this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
            // 
            // mnuPaste
            // 
            this.mnuPaste.XamlImageDefinition = BriveVik.Common.Resources.Paste;
            this.mnuPaste.Name = "mnuPaste";
            resources.ApplyResources(this.mnuPaste, "mnuPaste");
            this.mnuPaste.Click += new System.EventHandler(this.mnuPaste_Click);
            // 
            // Views
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "Views";
            this.PageActivating += new System.EventHandler(this.Views_PageActivating);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStrip1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripDropDownButton toolOrganize;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolEditView;
		private BriveVik.Common.Controls.UIElements.TypeDescriptionListView listView1;
		private System.Windows.Forms.ToolStripButton toolCreateView;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolDeleteView;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton toolEdit2;
		private System.Windows.Forms.ToolStripMenuItem toolShowTableWindow;
		private System.Windows.Forms.ToolStripButton toolShowTableWindow2;
		private System.Windows.Forms.ToolStripMenuItem toolRename;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem toolNewView;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem mnuCopy;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem mnuPaste;
	}
}
