/*
 * Shows a read-only table of map change results, one row per changed object with its icon, its
 * path from MapChangeCommands.GetObjectPath and a comment. A caller fills it by assigning Content,
 * and each assignment appends rows to the existing ones. Children of a CompoundLayer are shown as
 * their parent layer. MapChangeProtokollDlg creates this page and hosts it.
 */
namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using BriveVik.Common.Controls.Wizard;
    using BriveVik.Common.Graphics;
    using BriveVik.Easymap.Controls.Properties;
    using BriveVik.WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined;

    public class MapChangeProtokoll : WizardPage
    {
        private IContainer components;
        private DataGridView dataGridView1;
        private DataGridViewImageColumn ColIcon;
        private DataGridViewTextBoxColumn ColGeographicLayer;
        private DataGridViewTextBoxColumn ColComment;
        private bool m_bShowCompoundLayersIfAvalable = true;

        public MapChangeProtokoll()
        {
            this.InitializeComponent();
        }

        public bool ShowCompoundLayersIfAvailable
        {
            get {return m_bShowCompoundLayersIfAvalable;}
            set {m_bShowCompoundLayersIfAvalable = value;}
        }

        public Dictionary<object, string> Content
        {
            set
            {
                // Tracks the compound layer that produced the last row, so that children of the
                // same layer which come one after another in the key order give a single row. For
                // example, keys A and B (both children of layer C) followed by D give the rows C
                // and D, and C's row carries A's comment. If another key comes between A and B, C
                // gets two rows.
                WindowlessComponent lastLayer = null;
                foreach (object o in value.Keys)
                {
                    WindowlessComponent wl = o as WindowlessComponent;
                    if (wl != null && wl.Parent is CompoundLayer)
                    {
                        wl = wl.Parent as WindowlessComponent;
                        if (wl == lastLayer)
                            continue;
                        lastLayer = wl;
                    }
                    int index = this.dataGridView1.Rows.Add();
                    DataGridViewRow row = this.dataGridView1.Rows[index];
                    // A key that is not a WindowlessComponent leaves wl null, so the key itself is
                    // shown.
                    object shown = (object)wl ?? o;
                    // The icon is square and two pixels smaller than the row, so a row of height
                    // 22 gets a 20 by 20 icon. Objects that do not provide an icon leave the cell
                    // empty.
                    if (shown is IIconProvider)
                        row.Cells[0].Value = ((IIconProvider)shown).GetIcon(new Size(row.Height - 2, row.Height - 2));
                    // The row shows the path of the parent layer when the key is a child of a
                    // compound layer.
                    row.Cells[1].Value = MapChangeCommands.GetObjectPath(shown);
                    row.Cells[2].Value = value[o];
                }
            }
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Fill weights of 5, 25 and 70 split the grid width between icon, layer and comment in
        /// proportion. Rows can't be added, deleted or edited.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapChangeProtokoll));
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColIcon = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColGeographicLayer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColComment = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AccessibleDescription = null;
            this.dataGridView1.AccessibleName = null;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.BackgroundImage = null;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColIcon,
            this.ColGeographicLayer,
            this.ColComment});
            this.dataGridView1.Font = null;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            // 
            // ColIcon
            // 
            this.ColIcon.FillWeight = 5F;
            resources.ApplyResources(this.ColIcon, "ColIcon");
            this.ColIcon.Name = "ColIcon";
            this.ColIcon.ReadOnly = true;
            // 
            // ColGeographicLayer
            // 
            this.ColGeographicLayer.FillWeight = 25F;
            resources.ApplyResources(this.ColGeographicLayer, "ColGeographicLayer");
            this.ColGeographicLayer.Name = "ColGeographicLayer";
            this.ColGeographicLayer.ReadOnly = true;
            // 
            // ColComment
            // 
            this.ColComment.FillWeight = 70F;
            resources.ApplyResources(this.ColComment, "ColComment");
            this.ColComment.Name = "ColComment";
            this.ColComment.ReadOnly = true;
            // 
            // $this
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CaptionImage = null;
            this.Controls.Add(this.dataGridView1);
            this.Font = null;
            this.Name = "MapChangeProtokoll";
            this.ShowCancel = false;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
    
}
