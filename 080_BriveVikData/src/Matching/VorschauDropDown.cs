/*
 * A small user control that shows one toolbar button whose drop-down hosts a Vorschau preview
 * control. Setting DataSource passes the data to the preview and enables the control and its
 * drop-down items only for a non-null value; the constructor leaves everything disabled. On resize
 * and parent change, the control's Region is clipped to the button, so only the button area is
 * drawn. FlatStyle picks the strip's renderer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Data.Matching
{
    public class VorschauDropDown : UserControl
    {
        private IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private Vorschau m_vorschau = new Vorschau();

        public VorschauDropDown()
        {
            InitializeComponent();
            // The host wraps the preview so it can sit as an item in the drop-down list.
            ToolStripControlHost hblah = new ToolStripControlHost (m_vorschau);
            this.toolStripDropDownButton1.DropDownItems.Add(hblah);
            m_vorschau.PerformLayout();
            hblah.Enabled = false;
            this.Enabled = false;
        }

        /// <summary>
        /// Wired to Resize and ParentChanged in InitializeComponent, so the clip follows every size
        /// or parent change.
        /// </summary>
        private void CalcRegionRequired(object sender, EventArgs e)
        {
            Rectangle r = toolStripDropDownButton1.Bounds;
            // One pixel comes off the height, so the clip leaves out the bottom row of the button
            // bounds.
            r.Height--;
            this.Region = new Region(r);
        }

        [DefaultValue(null)]
        public object DataSource
        {
            get { return m_vorschau.DataSource; }
            set
            {
                m_vorschau.DataSource = value;
                this.Enabled = value != null;
                // This loop also reaches the host item that the constructor disabled, so assigning
                // null disables the preview again.
                foreach (ToolStripItem tsi in toolStripDropDownButton1.DropDownItems)
                    tsi.Enabled = value != null;

            }
        }

        /// <summary>
        /// How the drop-down button shows itself (image, text or both).
        /// </summary>
        [DefaultValue(ToolStripItemDisplayStyle.Image)]
        public ToolStripItemDisplayStyle DisplayStyle
        {
            get { return toolStripDropDownButton1.DisplayStyle; }
            set { toolStripDropDownButton1.DisplayStyle = value; }
        }

        /// <summary>
        /// Standard draws the button strip three-dimensionally (professional renderer); System,
        /// Flat and Popup draw it plainly with the system renderer, the initial look.
        /// </summary>
        [DefaultValue(FlatStyle.System)]
        public FlatStyle FlatStyle
        {
            get { return m_flatStyle; }
            set
            {
                m_flatStyle = value;
                toolStrip1.RenderMode = value == FlatStyle.Standard
                    ? ToolStripRenderMode.Professional : ToolStripRenderMode.System;
            }
        }
        private FlatStyle m_flatStyle = FlatStyle.System;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(40, 32);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButton1.Image = global::BriveVik.Data.Properties.Resources.TableInfos;
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(29, 20);
            this.toolStripDropDownButton1.Text = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.ToolTipText = "Tabellenansicht zeigen";
            // 
            // VorschauDropDown
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.MinimumSize = new System.Drawing.Size(40, 32);
            this.Name = "VorschauDropDown";
            this.Resize += new System.EventHandler(this.CalcRegionRequired);
            this.ParentChanged += new EventHandler(CalcRegionRequired);
            this.Size = new System.Drawing.Size(40, 32);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
