namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.UI
{
    partial class MapChangeDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapChangeDialog));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.ApplyPageCaption = false;
            this.ApplyPageDescription = false;
            this.ApplyPageImage = false;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MapChangeDialog";
            this.UsePageCaptionAsTitle = true;
            this.ResumeLayout(false);
        }
    }
}
