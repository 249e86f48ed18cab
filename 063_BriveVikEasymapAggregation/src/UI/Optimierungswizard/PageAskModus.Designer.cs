namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
    partial class PageAskModus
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskModus));
            this.btnNeuorganisation = new BriveVik.Common.Controls.CommandLink();
            this.btnAusbalancieren = new BriveVik.Common.Controls.CommandLink();
            this.btnOptNachStandorten = new BriveVik.Common.Controls.CommandLink();
            this.btnOptTopDown = new BriveVik.Common.Controls.CommandLink();
            this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnNeuorganisation
            // 
            resources.ApplyResources(this.btnNeuorganisation, "btnNeuorganisation");
            this.btnNeuorganisation.Name = "btnNeuorganisation";
            this.btnNeuorganisation.Click += new System.EventHandler(this.btnNeuorganisation_Click);
            // 
            // btnAusbalancieren
            // 
            resources.ApplyResources(this.btnAusbalancieren, "btnAusbalancieren");
            this.btnAusbalancieren.Name = "btnAusbalancieren";
            this.btnAusbalancieren.Click += new System.EventHandler(this.btnAusbalancieren_Click);
            // 
            // btnOptNachStandorten
            // 
            resources.ApplyResources(this.btnOptNachStandorten, "btnOptNachStandorten");
            this.btnOptNachStandorten.Name = "btnOptNachStandorten";
            this.btnOptNachStandorten.Click += new System.EventHandler(this.btnOptNachStandorten_Click);
            // 
            // btnOptTopDown
            // 
            resources.ApplyResources(this.btnOptTopDown, "btnOptTopDown");
            this.btnOptTopDown.Name = "btnOptTopDown";
            this.btnOptTopDown.Click += new System.EventHandler(this.btnOptTopDown_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // PageAskModus
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnOptTopDown);
            this.Controls.Add(this.btnOptNachStandorten);
            this.Controls.Add(this.btnAusbalancieren);
            this.Controls.Add(this.btnNeuorganisation);
            this.LtHelpProviderEntry = "OptPageAskModus";
            this.Name = "PageAskModus";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        private BriveVik.Common.Controls.CommandLink btnNeuorganisation;
        private BriveVik.Common.Controls.CommandLink btnAusbalancieren;
        private BriveVik.Common.Controls.CommandLink btnOptNachStandorten;
        private BriveVik.Common.Controls.CommandLink btnOptTopDown;
        private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
    }
}
