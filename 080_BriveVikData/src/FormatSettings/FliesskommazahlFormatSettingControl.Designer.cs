namespace BriveVik.Data.FormatSettings
{
    partial class FliesskommazahlFormatSettingControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FliesskommazahlFormatSettingControl));
            this.label1 = new System.Windows.Forms.Label();
            this.numDezimalstellen = new System.Windows.Forms.NumericUpDown();
            this.chkTausendertrennzeichen = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numDezimalstellen)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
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
            // FliesskommazahlFormatSettingControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CaptionImage = null;
            this.Controls.Add(this.chkTausendertrennzeichen);
            this.Controls.Add(this.numDezimalstellen);
            this.Controls.Add(this.label1);
            this.Font = null;
            this.MinimumSize = new System.Drawing.Size(207, 93);
            this.Name = "FliesskommazahlFormatSettingControl";
            this.Load += new System.EventHandler(this.ZahlFormatSettingControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numDezimalstellen)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numDezimalstellen;
        private System.Windows.Forms.CheckBox chkTausendertrennzeichen;
    }
}
