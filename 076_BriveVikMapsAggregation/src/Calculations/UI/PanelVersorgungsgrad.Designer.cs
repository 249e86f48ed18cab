namespace BriveVik.Maps.Aggregation.Calculations.UI
{
    partial class PanelVersorgungsgrad
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PanelVersorgungsgrad));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelKapazitaet = new System.Windows.Forms.Label();
            this.ctbKapazitaet = new BriveVik.Common.Controls.Textfields.EditCommit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.labelKapazitaet);
            this.groupBox1.Controls.Add(this.ctbKapazitaet);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // labelKapazitaet
            // 
            resources.ApplyResources(this.labelKapazitaet, "labelKapazitaet");
            this.labelKapazitaet.Name = "labelKapazitaet";
            // 
            // ctbKapazitaet
            // 
            resources.ApplyResources(this.ctbKapazitaet, "ctbKapazitaet");
            this.ctbKapazitaet.FireCommitEventAtTextPropertyChange = false;
            this.ctbKapazitaet.FireCommitOnLeave = true;
            this.ctbKapazitaet.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Numeric;
            this.ctbKapazitaet.Name = "ctbKapazitaet";
            this.ctbKapazitaet.CommitChange += new System.EventHandler(this.ctbKapazitaet_CommitChange);
            // 
            // PanelVersorgungsgrad
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "PanelVersorgungsgrad";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Designer fields; ctbKapazitaet commits on leave, not on each text change, so partial
        /// input is not written back.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelKapazitaet;
        private BriveVik.Common.Controls.Textfields.EditCommit ctbKapazitaet;
    }
}
