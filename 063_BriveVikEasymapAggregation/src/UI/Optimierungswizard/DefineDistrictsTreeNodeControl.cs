/*
 * A small WinForms control with a borderless, flow-layout toolstrip holding two image buttons. A
 * click on either button raises DistrictAdded or DistrictDeleted with this control as sender, so
 * the host reacts without touching the buttons. InitializeComponent, run by the constructor,
 * creates the buttons and wires their click handlers, so the properties below are usable only
 * after construction.
 */
using System;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
    public class DefineDistrictsTreeNodeControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnAddDistrict;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton btnDeleteDistrikt;

        public DefineDistrictsTreeNodeControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public event EventHandler DistrictAdded;

        private void btnAddDistrict_Click(object sender, EventArgs e)
        {
            if (DistrictAdded != null)
                DistrictAdded(this, e);
        }

        public event EventHandler DistrictDeleted;

        private void btnDeleteDistrikt_Click(object sender, EventArgs e)
        {
            if (DistrictDeleted != null)
                DistrictDeleted(this, e);
        }

        /// <summary>
        /// Setting Available to false hides the button and takes it out of the toolstrip layout,
        /// rather than just greying it out; the same holds for EnableDeleteDistrict.
        /// </summary>
        public bool EnableAddDistrict
        {
            get { return btnAddDistrict.Available; }
            set { btnAddDistrict.Available = value; }
        }

        public bool EnableDeleteDistrict
        {
            get { return btnDeleteDistrikt.Available; }
            set { btnDeleteDistrikt.Available = value; }
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAddDistrict = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.btnDeleteDistrikt = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAddDistrict,
            this.btnDeleteDistrikt});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(50, 42);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStripNodeOptions";
            // 
            // btnAddDistrict
            // 
            this.btnAddDistrict.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAddDistrict.XamlImageDefinition = BriveVik.Easymap.Aggregation.Commands.Command_Resources.DistriktNew;
            this.btnAddDistrict.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddDistrict.Name = "btnAddDistrict";
            this.btnAddDistrict.Size = new System.Drawing.Size(23, 20);
            this.btnAddDistrict.ToolTipText = "Distrikt hinzufügen";
            this.btnAddDistrict.Click += new System.EventHandler(this.btnAddDistrict_Click);
            // 
            // btnDeleteDistrikt
            // 
            this.btnDeleteDistrikt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnDeleteDistrikt.XamlImageDefinition = BriveVik.Common.Resources.Delete;
            this.btnDeleteDistrikt.Name = "btnDeleteDistrikt";
            this.btnDeleteDistrikt.Size = new System.Drawing.Size(23, 20);
            this.btnDeleteDistrikt.ToolTipText = "Distrikt löschen";
            this.btnDeleteDistrikt.Click += new System.EventHandler(this.btnDeleteDistrikt_Click);
            // 
            // DefineDistrictsTreeNodeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.toolStrip1);
            this.Name = "DefineDistrictsTreeNodeControl";
            this.Size = new System.Drawing.Size(50, 24);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
