/*
 * A toolbar with two image buttons that expand or collapse every node in the tree of the
 * Organigramansicht assigned to OrgaAnsicht. Until a view is assigned, both buttons do nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Easymap.Controls.Toolstrips;

namespace BriveVik.Easymap.Aggregation.UI.OrganigramView
{
    internal class OrganigrammToolStrip : EMToolbar
    {
        private XamlToolStripButton btnExpandAll;
        private XamlToolStripButton btnCollapseAll;
        private Organigramansicht m_orgaAnsicht;

        public OrganigrammToolStrip()
        {
            // Allgemeine Initialisierung
            this.InitializeComponent();
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnExpandAll = new XamlToolStripButton();
            this.btnCollapseAll = new XamlToolStripButton();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrganigrammToolStrip));
            this.SuspendLayout();
            //
            // btnExpandAll
            //
            resources.ApplyResources(this.btnExpandAll, "btnExpandAll");
            this.btnExpandAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnExpandAll.XamlImageDefinition = BriveVik.Common.Resources.Expand;
            this.btnExpandAll.Name = "btnExpandAll";
            this.btnExpandAll.Padding = new Padding(1);
            this.btnExpandAll.Click += new System.EventHandler(this.btnExpandAll_Click);
            //
            // btnCollapseAll
            //
            resources.ApplyResources(this.btnCollapseAll, "btnCollapseAll");
            this.btnCollapseAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnCollapseAll.XamlImageDefinition = BriveVik.Common.Resources.Collapse;
            this.btnCollapseAll.Name = "btnCollapseAll";
            this.btnCollapseAll.Padding = new Padding(1);
            this.btnCollapseAll.Click += new System.EventHandler(this.btnCollapseAll_Click);
            //
            // current
            //
            resources.ApplyResources(this, "$this");
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {

         this.btnExpandAll,
         this.btnCollapseAll});
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Not set by the constructor; the owner must assign it.
        /// </summary>
        public Organigramansicht OrgaAnsicht
        {
            get { return this.m_orgaAnsicht; }
            set { this.m_orgaAnsicht = value; }
        }
        /// <summary>
        /// Acts on the view's Tree property, the inner OrganigrammTreeView.
        /// </summary>
        private void btnExpandAll_Click(object sender, EventArgs e)
        {
            if (OrgaAnsicht == null) return;
            this.OrgaAnsicht.Tree.ExpandAll();
        }
        private void btnCollapseAll_Click(object sender, EventArgs e)
        {
            if (OrgaAnsicht == null) return;
            this.OrgaAnsicht.Tree.CollapseAll();
        }
    }
}
