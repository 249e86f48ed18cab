/*
 * Provides an empty designer-built user control of 554 by 434 pixels, with no child controls,
 * events or behaviour beyond disposing its component container.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Classify
{
    public class SelectImage : UserControl
    {
        private System.ComponentModel.IContainer components;

        public SelectImage()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SelectImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SelectImage";
            this.Size = new System.Drawing.Size(554, 434);
            this.ResumeLayout(false);
        }
    }
}
