namespace BriveVik.Maps.Providers.Winforms.MapBrowserControls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class MapSelectionTree
    {
        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapSelectionTree));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.browseResultTimer = new System.Windows.Forms.Timer(this.components);
            this.treeViewUIInputScaler1 = new BriveVik.Common.Controls.HighDPI.TreeViewUIInputScaler(this.components);
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.imageList, "imageList");
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // browseResultTimer
            // 
            this.browseResultTimer.Interval = 500;
            this.browseResultTimer.Tick += new System.EventHandler(this.browseResultTimer_Tick);
            // 
            // treeViewUIInputScaler1
            // 
            this.treeViewUIInputScaler1.TreeView = this;
            // 
            // MelraniaEbenenSelector2
            // 
            resources.ApplyResources(this, "$this");
            this.ImageList = this.imageList;
            this.LineColor = System.Drawing.Color.Black;
            this.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.MelraniaEbenenSelector2_AfterCollapse);
            this.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.MelraniaEbenenSelector2_AfterExpand);
            this.ResumeLayout(false);

        }

        #endregion

        #region Private fields

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Timer browseResultTimer;
        private BriveVik.Common.Controls.HighDPI.TreeViewUIInputScaler treeViewUIInputScaler1;

        #endregion
    }
}
