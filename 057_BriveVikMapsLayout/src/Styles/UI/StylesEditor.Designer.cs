using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.HighDPI;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Maps.Layout.Styles.UI {
  partial class StylesEditor {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private IContainer components;


    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StylesEditor));
      this.colorDialog1 = new System.Windows.Forms.ColorDialog();
      this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
      this.localizedTextErrDarstellungAnlegen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextNeuGeklammert = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextFmtKopieVon = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextAskDelete = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.localizedTextMsgNichtAlleGeloescht = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
      this.splitContainer1 = new BriveVik.Common.Controls.Containers.ExpandableSplitter();
      this.listBox1 = new System.Windows.Forms.ListBox();
      this.panel3 = new System.Windows.Forms.Panel();
      this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DialogControlsToolStrip();
      this.toolStripButtonNew = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolStripButtonDuplicate = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolStripButtonDelete = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolStripButtonCopy = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.toolStripButtonPaste = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
      this.propertyGrid1 = new BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.panel3.SuspendLayout();
      this.toolStrip1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.propertyGrid1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
      this.SuspendLayout();
      // 
      // colorDialog1
      // 
      this.colorDialog1.FullOpen = true;
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      this.errorProvider1.XamlImageDefinition = resources.GetString("errorProvider1.XamlImageDefinition");
      // 
      // localizedTextErrDarstellungAnlegen
      // 
      resources.ApplyResources(this.localizedTextErrDarstellungAnlegen, "localizedTextErrDarstellungAnlegen");
      // 
      // localizedTextNeuGeklammert
      // 
      resources.ApplyResources(this.localizedTextNeuGeklammert, "localizedTextNeuGeklammert");
      // 
      // localizedTextFmtKopieVon
      // 
      resources.ApplyResources(this.localizedTextFmtKopieVon, "localizedTextFmtKopieVon");
      // 
      // localizedTextAskDelete
      // 
      resources.ApplyResources(this.localizedTextAskDelete, "localizedTextAskDelete");
      // 
      // localizedTextMsgNichtAlleGeloescht
      // 
      resources.ApplyResources(this.localizedTextMsgNichtAlleGeloescht, "localizedTextMsgNichtAlleGeloescht");
      // 
      // splitContainer1
      // 
      this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      resources.ApplyResources(this.splitContainer1, "splitContainer1");
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.listBox1);
      this.splitContainer1.Panel1.Controls.Add(this.panel3);
      resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.propertyGrid1);
      resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
      this.splitContainer1.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
      this.splitContainer1.SplitState = BriveVik.Common.Controls.Containers.SplitState.Normal;
      // 
      // listBox1
      // 
      resources.ApplyResources(this.listBox1, "listBox1");
      this.listBox1.FormattingEnabled = true;
      this.listBox1.Name = "listBox1";
      this.listBox1.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
      this.listBox1.Sorted = true;
      this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
      this.listBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBox1_MouseDown);
      this.listBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBox1_MouseMove);
      this.listBox1.DragOver += new System.Windows.Forms.DragEventHandler(this.listBox1_DragOver);
      this.listBox1.DragDrop += new System.Windows.Forms.DragEventHandler(this.listBox1_DragDrop);
      // 
      // panel3
      // 
      this.panel3.Controls.Add(this.toolStrip1);
      resources.ApplyResources(this.panel3, "panel3");
      this.panel3.Name = "panel3";
      // 
      // toolStrip1
      // 
      resources.ApplyResources(this.toolStrip1, "toolStrip1");
      this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonNew,
            this.toolStripButtonDuplicate,
            this.toolStripButtonDelete,
            this.toolStripButtonCopy,
            this.toolStripButtonPaste});
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      // 
      // toolStripButtonNew
      // 
      this.toolStripButtonNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonNew, "toolStripButtonNew");
      this.toolStripButtonNew.Name = "toolStripButtonNew";
      this.toolStripButtonNew.Padding = new System.Windows.Forms.Padding(1);
      this.toolStripButtonNew.XamlImageDefinition = BriveVik.Common.Resources.Hinzufuegen_16x;
      this.toolStripButtonNew.Click += new System.EventHandler(this.toolStripButtonNew_Click);
      // 
      // toolStripButtonDuplicate
      // 
      this.toolStripButtonDuplicate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonDuplicate, "toolStripButtonDuplicate");
      this.toolStripButtonDuplicate.Name = "toolStripButtonDuplicate";
      this.toolStripButtonDuplicate.Padding = new System.Windows.Forms.Padding(1);
      this.toolStripButtonDuplicate.XamlImageDefinition = BriveVik.Common.Resources.Copy;
      this.toolStripButtonDuplicate.Click += new System.EventHandler(this.toolStripButtonDuplicate_Click);
      // 
      // toolStripButtonDelete
      // 
      this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonDelete, "toolStripButtonDelete");
      this.toolStripButtonDelete.Name = "toolStripButtonDelete";
      this.toolStripButtonDelete.Padding = new System.Windows.Forms.Padding(1);
      this.toolStripButtonDelete.XamlImageDefinition = BriveVik.Common.Resources.Delete;
      this.toolStripButtonDelete.Click += new System.EventHandler(this.toolStripButtonDelete_Click);
      // 
      // toolStripButtonCopy
      // 
      this.toolStripButtonCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonCopy, "toolStripButtonCopy");
      this.toolStripButtonCopy.Name = "toolStripButtonCopy";
      this.toolStripButtonCopy.Padding = new System.Windows.Forms.Padding(1);
      this.toolStripButtonCopy.XamlImageDefinition = BriveVik.Common.Resources.Copy;
      this.toolStripButtonCopy.Click += new System.EventHandler(this.toolStripButtonCopy_Click);
      // 
      // toolStripButtonPaste
      // 
      this.toolStripButtonPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.toolStripButtonPaste, "toolStripButtonPaste");
      this.toolStripButtonPaste.Name = "toolStripButtonPaste";
      this.toolStripButtonPaste.Padding = new System.Windows.Forms.Padding(1);
      this.toolStripButtonPaste.XamlImageDefinition = BriveVik.Common.Resources.Paste;
      this.toolStripButtonPaste.Click += new System.EventHandler(this.toolStripButtonPaste_Click);
      // 
      // propertyGrid1
      // 
      this.propertyGrid1.CategoryForeColor = System.Drawing.Color.Empty;
      this.propertyGrid1.CommandsForeColor = System.Drawing.Color.Empty;
      resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
      this.propertyGrid1.Name = "propertyGrid1";
      this.propertyGrid1.SelectedObject = null;
      this.propertyGrid1.SelectedObjects = null;
      // 
      // StylesEditor
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.splitContainer1);
      this.Name = "StylesEditor";
      this.MouseEnter += new System.EventHandler(this.SymboldarstellungenEditor_MouseEnter);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel1.PerformLayout();
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.Panel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.panel3.ResumeLayout(false);
      this.panel3.PerformLayout();
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.propertyGrid1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    private CommitablePropertyGrid propertyGrid1;
    private ColorDialog colorDialog1;
    private ExpandableSplitter splitContainer1;
    private ListBox listBox1;
    private Panel panel3;
    private DialogControlsToolStrip toolStrip1;
    private XamlToolStripButton toolStripButtonNew;
    private XamlToolStripButton toolStripButtonDuplicate;
    private XamlToolStripButton toolStripButtonDelete;
    private XamlToolStripButton toolStripButtonCopy;
    private XamlToolStripButton toolStripButtonPaste;
    private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
    private Common.Controls.Localization.LocalizedText localizedTextErrDarstellungAnlegen;
    private Common.Controls.Localization.LocalizedText localizedTextNeuGeklammert;
    private Common.Controls.Localization.LocalizedText localizedTextFmtKopieVon;
    private Common.Controls.Localization.LocalizedText localizedTextAskDelete;
    private Common.Controls.Localization.LocalizedText localizedTextMsgNichtAlleGeloescht;
  }
}
