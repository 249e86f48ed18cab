using System;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors
{
    partial class SymboldarstellungenEditor
    {







        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SymboldarstellungenEditor));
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
            this.panelMitLinks = new System.Windows.Forms.Panel();
            this.linkLabelSymbolgroesseWieText = new System.Windows.Forms.LinkLabel();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
            this.localizedTextNichtAlleKonntenGeloeschtWerden = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextZuerstKopieren = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panelMitLinks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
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
            this.splitContainer1.Panel2.Controls.Add(this.panelMitLinks);
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.splitContainer1.SplitState = BriveVik.Common.Controls.Containers.SplitState.Panel2MinimumSize;
            // 
            // listBox1
            // 
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Name = "listBox1";
            this.listBox1.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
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
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonNew,
            this.toolStripButtonDuplicate,
            this.toolStripButtonDelete,
            this.toolStripButtonCopy,
            this.toolStripButtonPaste});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.TextDirection = System.Windows.Forms.ToolStripTextDirection.Vertical90;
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
            resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
            this.propertyGrid1.Name = "propertyGrid1";
            // 
            // panelMitLinks
            // 
            this.panelMitLinks.Controls.Add(this.linkLabelSymbolgroesseWieText);
            resources.ApplyResources(this.panelMitLinks, "panelMitLinks");
            this.panelMitLinks.Name = "panelMitLinks";
            // 
            // linkLabelSymbolgroesseWieText
            // 
            resources.ApplyResources(this.linkLabelSymbolgroesseWieText, "linkLabelSymbolgroesseWieText");
            this.linkLabelSymbolgroesseWieText.Name = "linkLabelSymbolgroesseWieText";
            this.linkLabelSymbolgroesseWieText.TabStop = true;
            this.linkLabelSymbolgroesseWieText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSymbolgroesseWieText_LinkClicked);
            // 
            // colorDialog1
            // 
            this.colorDialog1.FullOpen = true;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // localizedTextNichtAlleKonntenGeloeschtWerden
            // 
            resources.ApplyResources(this.localizedTextNichtAlleKonntenGeloeschtWerden, "localizedTextNichtAlleKonntenGeloeschtWerden");
            // 
            // localizedTextZuerstKopieren
            // 
            resources.ApplyResources(this.localizedTextZuerstKopieren, "localizedTextZuerstKopieren");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "SymboldarstellungenEditor";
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
            this.panelMitLinks.ResumeLayout(false);
            this.panelMitLinks.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Vom Komponenten-Designer generierter Code

        private BriveVik.Common.Controls.Containers.ExpandableSplitter splitContainer1;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
        private System.Windows.Forms.ListBox listBox1;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonNew;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonDuplicate;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonDelete;
        private BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid propertyGrid1;
        private System.Windows.Forms.Panel panel3;
        private BriveVik.Common.Controls.Toolstrips.DialogControlsToolStrip toolStrip1;
        private System.Windows.Forms.Panel panelMitLinks;
        private System.Windows.Forms.LinkLabel linkLabelSymbolgroesseWieText;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextNichtAlleKonntenGeloeschtWerden;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextZuerstKopieren;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonCopy;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonPaste;
    }
}
