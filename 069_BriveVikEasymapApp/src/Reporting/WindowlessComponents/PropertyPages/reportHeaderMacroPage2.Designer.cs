namespace BriveVik.Easymap.App.Reporting.WindowlessComponents.PropertyPages {
	partial class ReportHeaderMacroPage2 {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) { this.components.Dispose(); }

			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportHeaderMacroPage2));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
