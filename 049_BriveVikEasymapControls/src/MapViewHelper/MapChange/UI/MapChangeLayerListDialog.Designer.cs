namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.UI
{
    partial class MapChangeLayerListDialog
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MapChangeLayerListDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "Kartengrundlagen wechseln";
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.ConstantHeader = true;
            this.Description = "Die Folgenden Zuordnungen wurden für die einzelnen Ebenen ermittelt. Prüfen Sie bitte die Zuordnungen. Sie können auch Ebenen vom Wechsel der Kartengrundlagen ausnehmen.";
            this.MinimumSize = new System.Drawing.Size(21, 153);
            this.Name = "MapChangeLayerListDialog";
            this.Text = "";
            this.UsePageCaptionAsTitle = true;
            this.WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.OkCancel;
            this.ResumeLayout(false);
        }
    }
}
