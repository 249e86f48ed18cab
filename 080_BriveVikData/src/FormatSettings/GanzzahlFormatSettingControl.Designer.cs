namespace BriveVik.Data.FormatSettings
{
    partial class GanzzahlFormatSettingControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GanzzahlFormatSettingControl));
            this.chkTausendertrennzeichen = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // chkTausendertrennzeichen
            // 
            this.chkTausendertrennzeichen.AccessibleDescription = null;
            this.chkTausendertrennzeichen.AccessibleName = null;
            resources.ApplyResources(this.chkTausendertrennzeichen, "chkTausendertrennzeichen");
            this.chkTausendertrennzeichen.BackgroundImage = null;
            this.chkTausendertrennzeichen.Font = null;
            this.chkTausendertrennzeichen.Name = "chkTausendertrennzeichen";
            this.chkTausendertrennzeichen.UseVisualStyleBackColor = true;
            this.chkTausendertrennzeichen.CheckedChanged += new System.EventHandler(this.chkTausendertrennzeichen_CheckedChanged);
            // 
            // GanzzahlFormatSettingControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CaptionImage = null;
            this.Controls.Add(this.chkTausendertrennzeichen);
            this.Font = null;
            this.MinimumSize = new System.Drawing.Size(207, 93);
            this.Name = "GanzzahlFormatSettingControl";
            this.Load += new System.EventHandler(this.GanzzahlFormatSettingControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox chkTausendertrennzeichen;
    }
}
