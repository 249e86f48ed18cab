namespace BriveVik.Data.FormatSettings
{
    partial class ProzentFormatSettingControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProzentFormatSettingControl));
            this.numDezimalstellen = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numDezimalstellen)).BeginInit();
            this.SuspendLayout();
            // 
            // numDezimalstellen
            // 
            this.numDezimalstellen.AccessibleDescription = null;
            this.numDezimalstellen.AccessibleName = null;
            resources.ApplyResources(this.numDezimalstellen, "numDezimalstellen");
            this.numDezimalstellen.Font = null;
            this.numDezimalstellen.Name = "numDezimalstellen";
            this.numDezimalstellen.ValueChanged += new System.EventHandler(this.numDezimalstellen_ValueChanged);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // ProzentFormatSettingControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CaptionImage = null;
            this.Controls.Add(this.numDezimalstellen);
            this.Controls.Add(this.label1);
            this.Font = null;
            this.MinimumSize = new System.Drawing.Size(207, 93);
            this.Name = "ProzentFormatSettingControl";
            this.Load += new System.EventHandler(this.BooleanFormatSettingControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numDezimalstellen)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.NumericUpDown numDezimalstellen;
        private System.Windows.Forms.Label label1;
    }
}
