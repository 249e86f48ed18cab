namespace BriveVik.Easymap.App.Diagnostics.Commands
{
    partial class PageShowUndoTree
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode muss nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.undoBisHierAusführenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoSuchenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markierungEntfernenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.undoContainerInListenUmwandelnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showUndoProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.ShowNodeToolTips = true;
            this.treeView1.Size = new System.Drawing.Size(519, 492);
            this.treeView1.TabIndex = 0;
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            this.treeView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseMove);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoBisHierAusführenToolStripMenuItem,
            this.undoSuchenToolStripMenuItem,
            this.markierungEntfernenToolStripMenuItem,
            this.toolStripSeparator1,
            this.undoContainerInListenUmwandelnToolStripMenuItem,
            this.showUndoProperties});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(324, 128);
            // 
            // undoBisHierAusführenToolStripMenuItem
            // 
            this.undoBisHierAusführenToolStripMenuItem.Name = "undoBisHierAusführenToolStripMenuItem";
            this.undoBisHierAusführenToolStripMenuItem.Size = new System.Drawing.Size(323, 24);
            this.undoBisHierAusführenToolStripMenuItem.Text = "Undo bis hier ausführen";
            this.undoBisHierAusführenToolStripMenuItem.Click += new System.EventHandler(this.undoBisHierAusführenToolStripMenuItem_Click);
            // 
            // undoSuchenToolStripMenuItem
            // 
            this.undoSuchenToolStripMenuItem.Name = "undoSuchenToolStripMenuItem";
            this.undoSuchenToolStripMenuItem.Size = new System.Drawing.Size(323, 24);
            this.undoSuchenToolStripMenuItem.Text = "Undo suchen...";
            this.undoSuchenToolStripMenuItem.Click += new System.EventHandler(this.undoSuchenToolStripMenuItem_Click);
            // 
            // markierungEntfernenToolStripMenuItem
            // 
            this.markierungEntfernenToolStripMenuItem.Name = "markierungEntfernenToolStripMenuItem";
            this.markierungEntfernenToolStripMenuItem.Size = new System.Drawing.Size(323, 24);
            this.markierungEntfernenToolStripMenuItem.Text = "Markierung entfernen";
            this.markierungEntfernenToolStripMenuItem.Click += new System.EventHandler(this.markierungEntfernenToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(320, 6);
            // 
            // undoContainerInListenUmwandelnToolStripMenuItem
            // 
            this.undoContainerInListenUmwandelnToolStripMenuItem.Name = "undoContainerInListenUmwandelnToolStripMenuItem";
            this.undoContainerInListenUmwandelnToolStripMenuItem.Size = new System.Drawing.Size(323, 24);
            this.undoContainerInListenUmwandelnToolStripMenuItem.Text = "Undo-Container in Listen umwandeln";
            this.undoContainerInListenUmwandelnToolStripMenuItem.Click += new System.EventHandler(this.undoContainerInListenUmwandelnToolStripMenuItem_Click);
            // 
            // showUndoProperties
            // 
            this.showUndoProperties.Name = "showUndoPropertiesToolStripMenuItem";
            this.showUndoProperties.Size = new System.Drawing.Size(323, 24);
            this.showUndoProperties.Text = "Eigenschaften...";
            this.showUndoProperties.Click += new System.EventHandler(this.showUndoProperties_Click);
            // 
            // PageShowUndoTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "Undo-Übersicht";
            this.Controls.Add(this.treeView1);
            this.Description = "Zeigt im Detail die gespeicherten Undo-Einträge";
            this.Name = "PageShowUndoTree";
            this.Size = new System.Drawing.Size(519, 492);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem undoBisHierAusführenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem undoSuchenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markierungEntfernenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem undoContainerInListenUmwandelnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showUndoProperties;
    }
}
