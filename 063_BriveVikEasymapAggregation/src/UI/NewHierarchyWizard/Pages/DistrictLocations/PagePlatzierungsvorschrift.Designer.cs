namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.DistrictLocations
{
    public class PagePlatzierungsvorschrift : BriveVik.Easymap.App.Analysen.PropertyPages.PageRecordBasedAnalysisSettings
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public PagePlatzierungsvorschrift()
            : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PagePlatzierungsvorschrift));
            this.panelRelationalHdrVon.SuspendLayout();
            this.panelRelationalHdrNach.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRelVon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelGeocoders.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTabelle
            // 
            resources.ApplyResources(this.labelTabelle, "labelTabelle");
            this.toolTip1.SetToolTip(this.labelTabelle, resources.GetString("labelTabelle.ToolTip"));
            // 
            // labelKarte
            // 
            resources.ApplyResources(this.labelKarte, "labelKarte");
            this.toolTip1.SetToolTip(this.labelKarte, resources.GetString("labelKarte.ToolTip"));
            // 
            // imageComboBoxKarten
            // 
            resources.ApplyResources(this.imageComboBoxKarten, "imageComboBoxKarten");
            this.toolTip1.SetToolTip(this.imageComboBoxKarten, resources.GetString("imageComboBoxKarten.ToolTip"));
            // 
            // geocoderSettings1
            // 
            resources.ApplyResources(this.geocoderSettings1, "geocoderSettings1");
            this.toolTip1.SetToolTip(this.geocoderSettings1, resources.GetString("geocoderSettings1.ToolTip"));
            // 
            // panelRelationalHdrVon
            // 
            resources.ApplyResources(this.panelRelationalHdrVon, "panelRelationalHdrVon");
            this.toolTip1.SetToolTip(this.panelRelationalHdrVon, resources.GetString("panelRelationalHdrVon.ToolTip"));
            // 
            // labelVonSpalte
            // 
            resources.ApplyResources(this.labelVonSpalte, "labelVonSpalte");
            this.toolTip1.SetToolTip(this.labelVonSpalte, resources.GetString("labelVonSpalte.ToolTip"));
            // 
            // geocoderSettings2
            // 
            resources.ApplyResources(this.geocoderSettings2, "geocoderSettings2");
            this.toolTip1.SetToolTip(this.geocoderSettings2, resources.GetString("geocoderSettings2.ToolTip"));
            // 
            // panelRelationalHdrNach
            // 
            resources.ApplyResources(this.panelRelationalHdrNach, "panelRelationalHdrNach");
            this.toolTip1.SetToolTip(this.panelRelationalHdrNach, resources.GetString("panelRelationalHdrNach.ToolTip"));
            // 
            // labelNachSpalte
            // 
            resources.ApplyResources(this.labelNachSpalte, "labelNachSpalte");
            this.toolTip1.SetToolTip(this.labelNachSpalte, resources.GetString("labelNachSpalte.ToolTip"));
            // 
            // pictureBoxRelVon
            // 
            resources.ApplyResources(this.pictureBoxRelVon, "pictureBoxRelVon");
            this.toolTip1.SetToolTip(this.pictureBoxRelVon, resources.GetString("pictureBoxRelVon.ToolTip"));
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.toolTip1.SetToolTip(this.pictureBox1, resources.GetString("pictureBox1.ToolTip"));
            // 
            // panelGeocoders
            // 
            resources.ApplyResources(this.panelGeocoders, "panelGeocoders");
            this.toolTip1.SetToolTip(this.panelGeocoders, resources.GetString("panelGeocoders.ToolTip"));
            // 
            // imageComboBoxTabelle
            // 
            resources.ApplyResources(this.imageComboBoxTabelle, "imageComboBoxTabelle");
            this.toolTip1.SetToolTip(this.imageComboBoxTabelle, resources.GetString("imageComboBoxTabelle.ToolTip"));
            // 
            // btnErweitert
            // 
            resources.ApplyResources(this.btnErweitert, "btnErweitert");
            this.toolTip1.SetToolTip(this.btnErweitert, resources.GetString("btnErweitert.ToolTip"));
            // 
            // PagePlatzierungsvorschrift
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PagePlatzierungsvorschrift";
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.panelRelationalHdrVon.ResumeLayout(false);
            this.panelRelationalHdrVon.PerformLayout();
            this.panelRelationalHdrNach.ResumeLayout(false);
            this.panelRelationalHdrNach.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRelVon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelGeocoders.ResumeLayout(false);
            this.panelGeocoders.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }

    public class DlgPlatzierungsvorschrift : BriveVik.Common.Controls.Wizard.WizardDialog
    {
        public DlgPlatzierungsvorschrift()
        {
            var pgHilfstabelle = new BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.DistrictLocations.PagePlatzierungsvorschrift();
            this.Pages.Add(pgHilfstabelle);

            WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.OKOnly;
            Size = MinimumSize;
            Text = pgHilfstabelle.Caption;
        }

        public BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.DistrictLocations.PagePlatzierungsvorschrift PagePlatzierungsvorschrift
        {
            get { return Pages[0] as BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.DistrictLocations.PagePlatzierungsvorschrift; }
        }
    }
}
