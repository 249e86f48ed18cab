namespace BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu
{
    partial class ColumnHeaderContextMenuStrip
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
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnHeaderContextMenuStrip));
            this.toolSortAsc = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.toolSortDesc = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolRemoveFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTextfilter = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTextFilterGleich = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTextFilterNichtGleich = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolTextFilterBeginntMit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTextFilterEndetMit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolTextFilterEnthaelt = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTextFilterEnhaeltNicht = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolTextFilterBenutzerdefiniert = new System.Windows.Forms.ToolStripMenuItem();
            this.toolZahlenfilter = new System.Windows.Forms.ToolStripMenuItem();
            this.toolZahlenFilterIstGleich = new System.Windows.Forms.ToolStripMenuItem();
            this.toolZahlenFilterIstNichtGleich = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolZahlenFilterGroesserAls = new System.Windows.Forms.ToolStripMenuItem();
            this.toolZahlenFilterGroesserGleich = new System.Windows.Forms.ToolStripMenuItem();
            this.toolZahlenFilterKleinerAls = new System.Windows.Forms.ToolStripMenuItem();
            this.toolZahlenFilterKleinerGleich = new System.Windows.Forms.ToolStripMenuItem();
            this.toolZahlenFilterZwischen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolZahlenFilterBenutzerdefiniert = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStatistik = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.SuspendLayout();
            // 
            // toolSortAsc
            // 
            this.toolSortAsc.XamlImageDefinition = BriveVik.Common.Resources.SortAscending;
            resources.ApplyResources(this.toolSortAsc, "toolSortAsc");
            this.toolSortAsc.Name = "toolSortAsc";
            // 
            // toolSortDesc
            // 
            this.toolSortDesc.XamlImageDefinition = BriveVik.Common.Resources.SortDescending;
            resources.ApplyResources(this.toolSortDesc, "toolSortDesc");
            this.toolSortDesc.Name = "toolSortDesc";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolRemoveFilter
            // 
            resources.ApplyResources(this.toolRemoveFilter, "toolRemoveFilter");
            this.toolRemoveFilter.Name = "toolRemoveFilter";
            // 
            // toolTextfilter
            // 
            this.toolTextfilter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolTextFilterGleich,
            this.toolTextFilterNichtGleich,
            this.toolStripSeparator4,
            this.toolTextFilterBeginntMit,
            this.toolTextFilterEndetMit,
            this.toolStripSeparator5,
            this.toolTextFilterEnthaelt,
            this.toolTextFilterEnhaeltNicht,
            this.toolStripSeparator6,
            this.toolTextFilterBenutzerdefiniert});
            this.toolTextfilter.Name = "toolTextfilter";
            resources.ApplyResources(this.toolTextfilter, "toolTextfilter");
            // 
            // toolTextFilterGleich
            // 
            this.toolTextFilterGleich.Name = "toolTextFilterGleich";
            resources.ApplyResources(this.toolTextFilterGleich, "toolTextFilterGleich");
            this.toolTextFilterGleich.Tag = "Equal";
            // 
            // toolTextFilterNichtGleich
            // 
            this.toolTextFilterNichtGleich.Name = "toolTextFilterNichtGleich";
            resources.ApplyResources(this.toolTextFilterNichtGleich, "toolTextFilterNichtGleich");
            this.toolTextFilterNichtGleich.Tag = "NotEqual";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // toolTextFilterBeginntMit
            // 
            this.toolTextFilterBeginntMit.Name = "toolTextFilterBeginntMit";
            resources.ApplyResources(this.toolTextFilterBeginntMit, "toolTextFilterBeginntMit");
            this.toolTextFilterBeginntMit.Tag = "Begin";
            // 
            // toolTextFilterEndetMit
            // 
            this.toolTextFilterEndetMit.Name = "toolTextFilterEndetMit";
            resources.ApplyResources(this.toolTextFilterEndetMit, "toolTextFilterEndetMit");
            this.toolTextFilterEndetMit.Tag = "End";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolTextFilterEnthaelt
            // 
            this.toolTextFilterEnthaelt.Name = "toolTextFilterEnthaelt";
            resources.ApplyResources(this.toolTextFilterEnthaelt, "toolTextFilterEnthaelt");
            this.toolTextFilterEnthaelt.Tag = "Contain";
            // 
            // toolTextFilterEnhaeltNicht
            // 
            this.toolTextFilterEnhaeltNicht.Name = "toolTextFilterEnhaeltNicht";
            resources.ApplyResources(this.toolTextFilterEnhaeltNicht, "toolTextFilterEnhaeltNicht");
            this.toolTextFilterEnhaeltNicht.Tag = "NotContain";
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // toolTextFilterBenutzerdefiniert
            // 
            this.toolTextFilterBenutzerdefiniert.Name = "toolTextFilterBenutzerdefiniert";
            resources.ApplyResources(this.toolTextFilterBenutzerdefiniert, "toolTextFilterBenutzerdefiniert");
            this.toolTextFilterBenutzerdefiniert.Tag = "User";
            // 
            // toolZahlenfilter
            // 
            this.toolZahlenfilter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolZahlenFilterIstGleich,
            this.toolZahlenFilterIstNichtGleich,
            this.toolStripSeparator7,
            this.toolZahlenFilterGroesserAls,
            this.toolZahlenFilterGroesserGleich,
            this.toolZahlenFilterKleinerAls,
            this.toolZahlenFilterKleinerGleich,
            this.toolZahlenFilterZwischen,
            this.toolStripSeparator8,
            this.toolZahlenFilterBenutzerdefiniert});
            this.toolZahlenfilter.Name = "toolZahlenfilter";
            resources.ApplyResources(this.toolZahlenfilter, "toolZahlenfilter");
            // 
            // toolZahlenFilterIstGleich
            // 
            this.toolZahlenFilterIstGleich.Name = "toolZahlenFilterIstGleich";
            resources.ApplyResources(this.toolZahlenFilterIstGleich, "toolZahlenFilterIstGleich");
            this.toolZahlenFilterIstGleich.Tag = "Equal";
            // 
            // toolZahlenFilterIstNichtGleich
            // 
            this.toolZahlenFilterIstNichtGleich.Name = "toolZahlenFilterIstNichtGleich";
            resources.ApplyResources(this.toolZahlenFilterIstNichtGleich, "toolZahlenFilterIstNichtGleich");
            this.toolZahlenFilterIstNichtGleich.Tag = "notEqual";
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // toolZahlenFilterGroesserAls
            // 
            this.toolZahlenFilterGroesserAls.Name = "toolZahlenFilterGroesserAls";
            resources.ApplyResources(this.toolZahlenFilterGroesserAls, "toolZahlenFilterGroesserAls");
            this.toolZahlenFilterGroesserAls.Tag = "Greater";
            // 
            // toolZahlenFilterGroesserGleich
            // 
            this.toolZahlenFilterGroesserGleich.Name = "toolZahlenFilterGroesserGleich";
            resources.ApplyResources(this.toolZahlenFilterGroesserGleich, "toolZahlenFilterGroesserGleich");
            this.toolZahlenFilterGroesserGleich.Tag = "GreaterEqual";
            // 
            // toolZahlenFilterKleinerAls
            // 
            this.toolZahlenFilterKleinerAls.Name = "toolZahlenFilterKleinerAls";
            resources.ApplyResources(this.toolZahlenFilterKleinerAls, "toolZahlenFilterKleinerAls");
            this.toolZahlenFilterKleinerAls.Tag = "Less";
            // 
            // toolZahlenFilterKleinerGleich
            // 
            this.toolZahlenFilterKleinerGleich.Name = "toolZahlenFilterKleinerGleich";
            resources.ApplyResources(this.toolZahlenFilterKleinerGleich, "toolZahlenFilterKleinerGleich");
            this.toolZahlenFilterKleinerGleich.Tag = "LessEqual";
            // 
            // toolZahlenFilterZwischen
            // 
            this.toolZahlenFilterZwischen.Name = "toolZahlenFilterZwischen";
            resources.ApplyResources(this.toolZahlenFilterZwischen, "toolZahlenFilterZwischen");
            this.toolZahlenFilterZwischen.Tag = "Between";
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // toolZahlenFilterBenutzerdefiniert
            // 
            this.toolZahlenFilterBenutzerdefiniert.Name = "toolZahlenFilterBenutzerdefiniert";
            resources.ApplyResources(this.toolZahlenFilterBenutzerdefiniert, "toolZahlenFilterBenutzerdefiniert");
            this.toolZahlenFilterBenutzerdefiniert.Tag = "User";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStatistik
            // 
            this.toolStatistik.XamlImageDefinition = BriveVik.Common.Resources.Info;
            resources.ApplyResources(this.toolStatistik, "toolStatistik");
            this.toolStatistik.Name = "toolStatistik";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // $this
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolSortAsc,
            this.toolSortDesc,
            this.toolStripSeparator3,
            this.toolStatistik,
            this.toolStripSeparator1,
            this.toolRemoveFilter,
            this.toolTextfilter,
            this.toolZahlenfilter,
            this.toolStripSeparator2});
            resources.ApplyResources(this, "$this");
            this.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.ColumnHeaderContextMenuStrip_Closed);
            this.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.ColumnHeaderContextMenuStrip_Closing);
            this.Opening += new System.ComponentModel.CancelEventHandler(this.ColumnHeaderContextMenuStrip_Opening);
            this.Opened += new System.EventHandler(this.ColumnHeaderContextMenuStrip_Opened);
            this.ResumeLayout(false);

        }

        #endregion

        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolSortAsc;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolSortDesc;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolRemoveFilter;
        private System.Windows.Forms.ToolStripMenuItem toolTextfilter;
        private System.Windows.Forms.ToolStripMenuItem toolZahlenfilter;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem toolTextFilterGleich;
        private System.Windows.Forms.ToolStripMenuItem toolZahlenFilterIstGleich;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripMenuItem toolStatistik;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem toolTextFilterNichtGleich;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolTextFilterBeginntMit;
        private System.Windows.Forms.ToolStripMenuItem toolTextFilterEndetMit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem toolTextFilterEnthaelt;
        private System.Windows.Forms.ToolStripMenuItem toolTextFilterEnhaeltNicht;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem toolTextFilterBenutzerdefiniert;
        private System.Windows.Forms.ToolStripMenuItem toolZahlenFilterIstNichtGleich;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem toolZahlenFilterGroesserAls;
        private System.Windows.Forms.ToolStripMenuItem toolZahlenFilterGroesserGleich;
        private System.Windows.Forms.ToolStripMenuItem toolZahlenFilterKleinerAls;
        private System.Windows.Forms.ToolStripMenuItem toolZahlenFilterKleinerGleich;
        private System.Windows.Forms.ToolStripMenuItem toolZahlenFilterZwischen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem toolZahlenFilterBenutzerdefiniert;
    }
}
