using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Maps.Providers.Winforms.MapBrowserControls;

namespace BriveVik.Easymap.Controls
{
	public partial class LayerAuswahl
	{
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LayerAuswahl));
			this.components = new System.ComponentModel.Container();
			this.melraniaEbenenSelector21 = new BriveVik.Maps.Providers.Winforms.MapBrowserControls.MapSelectionTree();
			this.lblNothing = new System.Windows.Forms.Label();
			this.mruList1 = new BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.lnkMapCatalog = new System.Windows.Forms.LinkLabel();
			this.toolStrip1 = new BriveVik.Easymap.Controls.Toolstrips.EMToolbar();
			this.btnReload = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.cmbFolders = new System.Windows.Forms.ToolStripComboBox();
			this.btnBrowseFolder = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.btnOpenFolder = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
			this.locTextBrowseFolderDlgTitle = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextFmtFolderNichtGefunden = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextLinkEffect = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.locTextNoneEffect = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// melraniaEbenenSelector21
			// 
			this.melraniaEbenenSelector21.AllowDrop = true;
			resources.ApplyResources(this.melraniaEbenenSelector21, "melraniaEbenenSelector21");
			this.melraniaEbenenSelector21.Name = "melraniaEbenenSelector21";
			this.melraniaEbenenSelector21.ShowNodeToolTips = true;
			this.toolTip1.SetToolTip(this.melraniaEbenenSelector21, resources.GetString("melraniaEbenenSelector21.ToolTip"));
			this.melraniaEbenenSelector21.DoubleClick += new System.EventHandler(this.melraniaEbenenSelector21_DoubleClick);
			this.melraniaEbenenSelector21.MouseDown += new System.Windows.Forms.MouseEventHandler(this.melraniaEbenenSelector21_MouseDown);
			this.melraniaEbenenSelector21.MouseMove += new System.Windows.Forms.MouseEventHandler(this.melraniaEbenenSelector21_MouseMove);
			this.melraniaEbenenSelector21.MouseUp += new System.Windows.Forms.MouseEventHandler(this.melraniaEbenenSelector21_MouseUp);
			// 
			// lblNothing
			// 
			this.lblNothing.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.lblNothing, "lblNothing");
			this.lblNothing.Name = "lblNothing";
			this.lblNothing.UseMnemonic = false;
			// 
			// mruList1
			// 
			this.mruList1.MaxItems = 10;
			this.mruList1.SubKey = "MRU\\Layerauswahl";
			// 
			// lnkMapCatalog
			// 
			this.lnkMapCatalog.ActiveLinkColor = System.Drawing.SystemColors.WindowText;
			this.lnkMapCatalog.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.lnkMapCatalog, "lnkMapCatalog");
			this.lnkMapCatalog.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lnkMapCatalog.LinkColor = System.Drawing.SystemColors.WindowText;
			this.lnkMapCatalog.Name = "lnkMapCatalog";
			this.lnkMapCatalog.TabStop = true;
			this.lnkMapCatalog.VisitedLinkColor = System.Drawing.SystemColors.WindowText;
			this.lnkMapCatalog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMapCatalog_LinkClicked);
			// 
			// toolStrip1
			// 
			this.toolStrip1.CanOverflow = false;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnReload,
            this.cmbFolders,
            this.btnBrowseFolder,
            this.btnOpenFolder});
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.TabStop = true;
			this.toolStrip1.Resize += new System.EventHandler(this.toolStrip1_Resize);
			// 
			// btnReload
			// 
			this.btnReload.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnReload, "btnReload");
			this.btnReload.Name = "btnReload";
			this.btnReload.Padding = new System.Windows.Forms.Padding(1);
			this.btnReload.XamlImageDefinition = BriveVik.Common.Resources.Refresh;
			this.btnReload.Click += new System.EventHandler(this.toolReload_Click);
			// 
			// cmbFolders
			// 
			this.cmbFolders.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.cmbFolders.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
			resources.ApplyResources(this.cmbFolders, "cmbFolders");
			this.cmbFolders.Margin = new System.Windows.Forms.Padding(1);
			this.cmbFolders.Name = "cmbFolders";
			this.cmbFolders.Padding = new System.Windows.Forms.Padding(1);
			this.cmbFolders.SelectedIndexChanged += new System.EventHandler(this.cmbFolders_SelectedIndexChanged);
			this.cmbFolders.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cmbFolders_KeyUp);
			// 
			// btnBrowseFolder
			// 
			this.btnBrowseFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnBrowseFolder, "btnBrowseFolder");
			this.btnBrowseFolder.Name = "btnBrowseFolder";
			this.btnBrowseFolder.Padding = new System.Windows.Forms.Padding(1);
			this.btnBrowseFolder.XamlImageDefinition = BriveVik.Common.Resources.pfeil_rechts;
			this.btnBrowseFolder.Click += new System.EventHandler(this.btnBrowseFolder_Click);
			// 
			// btnOpenFolder
			// 
			this.btnOpenFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.btnOpenFolder, "btnOpenFolder");
			this.btnOpenFolder.Name = "btnOpenFolder";
			this.btnOpenFolder.Padding = new System.Windows.Forms.Padding(1);
			this.btnOpenFolder.XamlImageDefinition = BriveVik.Common.Resources.folder_open;
			this.btnOpenFolder.Click += new System.EventHandler(this.btnOpenFolder_Click);
			// 
			// locTextBrowseFolderDlgTitle
			// 
			resources.ApplyResources(this.locTextBrowseFolderDlgTitle, "locTextBrowseFolderDlgTitle");
			// 
			// locTextFmtFolderNichtGefunden
			// 
			resources.ApplyResources(this.locTextFmtFolderNichtGefunden, "locTextFmtFolderNichtGefunden");
			// 
			// locTextLinkEffect
			// 
			resources.ApplyResources(this.locTextLinkEffect, "locTextLinkEffect");
			// 
			// locTextNoneEffect
			// 
			resources.ApplyResources(this.locTextNoneEffect, "locTextNoneEffect");
			// 
			// LayerAuswahl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.lblNothing);
			this.Controls.Add(this.melraniaEbenenSelector21);
			this.Controls.Add(this.lnkMapCatalog);
			this.Controls.Add(this.toolStrip1);
			this.ForeColor = System.Drawing.SystemColors.WindowText;
			this.Name = "LayerAuswahl";
			this.Load += new System.EventHandler(this.LayerAuswahl_Load);
			this.Resize += new System.EventHandler(this.LayerAuswahl_Resize);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}


}
