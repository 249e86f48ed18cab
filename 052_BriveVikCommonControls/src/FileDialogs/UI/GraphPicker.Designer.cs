using System.Windows.Forms;

namespace BriveVik.Common.Controls.FileDialogs.UI;

partial class GraphPicker
{
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
		_fontBig?.Dispose();

		IsInsideFolderChanged = null;
		PinnedChanged = null;
	}


	#region Vom Komponenten-Designer generierter Code

	/// <summary> 
	/// Erforderliche Designervariable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	/// <summary> 
	/// Erforderliche Methode für die Designerunterstützung. 
	/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		var resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphPicker));
		this.panel = new System.Windows.Forms.Panel();
		this.panelMsg = new System.Windows.Forms.Panel();
		this.lblMsgNoItems = new BriveVik.Common.Controls.Buttons.AlwaysEnabledLabel();
		this.lblMsgError = new BriveVik.Common.Controls.Buttons.AlwaysEnabledLabel();
		this.lblMsgLoading = new BriveVik.Common.Controls.Buttons.AlwaysEnabledLabel();
		this.listView1 = new System.Windows.Forms.ListView();
		this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
		this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
		this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
		this.imageListLarge = new System.Windows.Forms.ImageList(this.components);
		this.imageListSmall = new System.Windows.Forms.ImageList(this.components);
		this.panelTop = new System.Windows.Forms.Panel();
		this.panelFolder = new System.Windows.Forms.Panel();
		this.labelFolder = new System.Windows.Forms.TextBox();
		this.copyButton = new System.Windows.Forms.Button();
		this.upButton = new BriveVik.Common.Controls.Buttons.XamlImageButton();
		this.addFolderButton = new System.Windows.Forms.Button();
		this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.toolPin = new System.Windows.Forms.ToolStripMenuItem();
		this.toolUnpin = new System.Windows.Forms.ToolStripMenuItem();
		this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.panel.SuspendLayout();
		this.panelMsg.SuspendLayout();
		this.panelTop.SuspendLayout();
		this.panelFolder.SuspendLayout();
		this.contextMenu.SuspendLayout();
		this.SuspendLayout();
		// 
		// panel
		// 
		this.panel.Controls.Add(this.panelMsg);
		this.panel.Controls.Add(this.listView1);
		this.panel.Controls.Add(this.panelTop);
		resources.ApplyResources(this.panel, "panel");
		this.panel.Name = "panel";
		// 
		// panelMsg
		// 
		this.panelMsg.Controls.Add(this.lblMsgNoItems);
		this.panelMsg.Controls.Add(this.lblMsgError);
		this.panelMsg.Controls.Add(this.lblMsgLoading);
		resources.ApplyResources(this.panelMsg, "panelMsg");
		this.panelMsg.Name = "panelMsg";
		// 
		// lblMsgNoItems
		// 
		resources.ApplyResources(this.lblMsgNoItems, "lblMsgNoItems");
		this.lblMsgNoItems.Name = "lblMsgNoItems";
		// 
		// lblMsgError
		// 
		resources.ApplyResources(this.lblMsgError, "lblMsgError");
		this.lblMsgError.Name = "lblMsgError";
		// 
		// lblMsgLoading
		// 
		resources.ApplyResources(this.lblMsgLoading, "lblMsgLoading");
		this.lblMsgLoading.Name = "lblMsgLoading";
		// 
		// listView1
		// 
		this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1,
			this.columnHeader2,
			this.columnHeader3});
		resources.ApplyResources(this.listView1, "listView1");
		this.listView1.HideSelection = false;
		this.listView1.LargeImageList = this.imageListLarge;
		this.listView1.MultiSelect = false;
		this.listView1.Name = "listView1";
		this.listView1.ShowGroups = false;
		this.listView1.ShowItemToolTips = true;
		this.listView1.SmallImageList = this.imageListSmall;
		this.listView1.StateImageList = this.imageListLarge;
		this.listView1.TileSize = new System.Drawing.Size(500, 50);
		this.listView1.UseCompatibleStateImageBehavior = false;
		this.listView1.View = System.Windows.Forms.View.Tile;
		this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
		this.listView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseClick);
		this.listView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDoubleClick);
		this.listView1.Resize += new System.EventHandler(this.listView1_Resize);
		// 
		// columnHeader1
		// 
		resources.ApplyResources(this.columnHeader1, "columnHeader1");
		// 
		// columnHeader2
		// 
		resources.ApplyResources(this.columnHeader2, "columnHeader2");
		// 
		// columnHeader3
		// 
		resources.ApplyResources(this.columnHeader3, "columnHeader3");
		// 
		// imageListLarge
		// 
		this.imageListLarge.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
		resources.ApplyResources(this.imageListLarge, "imageListLarge");
		this.imageListLarge.TransparentColor = System.Drawing.Color.Transparent;
		// 
		// imageListSmall
		// 
		this.imageListSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
		resources.ApplyResources(this.imageListSmall, "imageListSmall");
		this.imageListSmall.TransparentColor = System.Drawing.Color.Transparent;
		// 
		// panelTop
		// 
		this.panelTop.Controls.Add(this.panelFolder);
		this.panelTop.Controls.Add(this.copyButton);
		this.panelTop.Controls.Add(this.upButton);
		this.panelTop.Controls.Add(this.addFolderButton);
		resources.ApplyResources(this.panelTop, "panelTop");
		this.panelTop.Name = "panelTop";
		// 
		// panelFolder
		// 
		this.panelFolder.Controls.Add(this.labelFolder);
		resources.ApplyResources(this.panelFolder, "panelFolder");
		this.panelFolder.Name = "panelFolder";
		// 
		// labelFolder
		// 
		this.labelFolder.BorderStyle = System.Windows.Forms.BorderStyle.None;
		resources.ApplyResources(this.labelFolder, "labelFolder");
		this.labelFolder.Name = "labelFolder";
		this.labelFolder.ReadOnly = true;
		// 
		// copyButton
		// 
		resources.ApplyResources(this.copyButton, "copyButton");
		this.copyButton.Name = "copyButton";
		this.toolTip.SetToolTip(this.copyButton, resources.GetString("copyButton.ToolTip"));
		this.copyButton.Click += new System.EventHandler(this.copyButton_Click);
		// 
		// upButton
		// 
		resources.ApplyResources(this.upButton, "upButton");
		this.upButton.Name = "upButton";
		this.toolTip.SetToolTip(this.upButton, resources.GetString("upButton.ToolTip"));
		this.upButton.XamlImageDefinition = BriveVik.Common.Controls.FileDialogs.Properties.Resources.up;
		this.upButton.Click += new System.EventHandler(this.up_click);
		// 
		// addFolderButton
		// 
		resources.ApplyResources(this.addFolderButton, "addFolderButton");
		this.addFolderButton.Name = "addFolderButton";
		this.toolTip.SetToolTip(this.addFolderButton, resources.GetString("addFolderButton.ToolTip"));
		this.addFolderButton.Click += new System.EventHandler(this.addFolderButton_Click);
		// 
		// contextMenu
		// 
		this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolPin,
			this.toolUnpin});
		this.contextMenu.Name = "contextMenu";
		resources.ApplyResources(this.contextMenu, "contextMenu");
		this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_Opening);
		// 
		// toolPin
		// 
		this.toolPin.Name = "toolPin";
		resources.ApplyResources(this.toolPin, "toolPin");
		this.toolPin.Click += new System.EventHandler(this.toolPin_Click);
		// 
		// toolUnpin
		// 
		this.toolUnpin.Name = "toolUnpin";
		resources.ApplyResources(this.toolUnpin, "toolUnpin");
		this.toolUnpin.Click += new System.EventHandler(this.toolUnpin_Click);
		// 
		// GraphPicker
		// 
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.panel);
		this.Name = "GraphPicker";
		this.Load += new System.EventHandler(this.GraphPicker_Load);
		this.Resize += new System.EventHandler(this.GraphPicker_Resize);
		this.panel.ResumeLayout(false);
		this.panelMsg.ResumeLayout(false);
		this.panelTop.ResumeLayout(false);
		this.panelTop.PerformLayout();
		this.panelFolder.ResumeLayout(false);
		this.panelFolder.PerformLayout();
		this.contextMenu.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	#endregion

	private System.Windows.Forms.Panel panel;
	private System.Windows.Forms.ListView listView1;
	private System.Windows.Forms.Panel panelTop;
	private BriveVik.Common.Controls.Buttons.XamlImageButton upButton;
	private System.Windows.Forms.Button addFolderButton;
	private System.Windows.Forms.ImageList imageListSmall;
	private System.Windows.Forms.ImageList imageListLarge;
	private System.Windows.Forms.ColumnHeader columnHeader1;
	private System.Windows.Forms.ColumnHeader columnHeader2;
	private System.Windows.Forms.ColumnHeader columnHeader3;
	private System.Windows.Forms.Panel panelMsg;
	private BriveVik.Common.Controls.Buttons.AlwaysEnabledLabel lblMsgError;
	private BriveVik.Common.Controls.Buttons.AlwaysEnabledLabel lblMsgLoading;
	private BriveVik.Common.Controls.Buttons.AlwaysEnabledLabel lblMsgNoItems;
	private System.Windows.Forms.ContextMenuStrip contextMenu;
	private System.Windows.Forms.ToolStripMenuItem toolPin;
	private System.Windows.Forms.ToolStripMenuItem toolUnpin;
	private System.Windows.Forms.Button copyButton;
	private System.Windows.Forms.ToolTip toolTip;
	private System.Windows.Forms.TextBox labelFolder;
	private System.Windows.Forms.Panel panelFolder;
}
