using BriveVik.Common.Controls;
namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.DistrictLocations
{
    partial class PageAskGivenLocationData
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(PageAskGivenLocationData));
            this.localizedTextErstTabelleAuswaehlen = new global::BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.groupBox1.SuspendLayout();
            this.panelGivenDistrictData.SuspendLayout();
            this.panelBasisentscheidung.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelFarbvorgabespalte
            // 
            resources.ApplyResources(this.labelFarbvorgabespalte, "labelFarbvorgabespalte");
            // 
            // cbColors
            // 
            resources.ApplyResources(this.cbColors, "cbColors");
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            // 
            // horizontalRuleSpalten
            // 
            resources.ApplyResources(this.horizontalRuleSpalten, "horizontalRuleSpalten");
            // 
            // localizedTextErstTabelleAuswaehlen
            // 
            resources.ApplyResources(this.localizedTextErstTabelleAuswaehlen, "localizedTextErstTabelleAuswaehlen");
            // 
            // PageAskGivenLocationData
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "PageAskGivenLocationData";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panelGivenDistrictData.ResumeLayout(false);
            this.panelGivenDistrictData.PerformLayout();
            this.panelBasisentscheidung.ResumeLayout(false);
            this.panelBasisentscheidung.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private global::BriveVik.Common.Controls.Localization.LocalizedText localizedTextErstTabelleAuswaehlen;
    }
}
