namespace BriveVik.Easymap.Aggregation.UI.Dialogs.Kartenformat
{
    partial class PageSaveKartenformat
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSaveKartenformat));
            labelx1 = new System.Windows.Forms.Label();
            cbBezeichnung = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            labelx2 = new System.Windows.Forms.Label();
            cbThema = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            labelx3 = new System.Windows.Forms.Label();
            cbZeitstand = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            panelHinweis = new BriveVik.Common.Controls.Textfields.HintPanel();
            horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            checkBoxIncludeDependencies = new System.Windows.Forms.CheckBox();
            horizontalRule2 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            ((System.ComponentModel.ISupportInitialize)errorProvider1).BeginInit();
            panelFile.SuspendLayout();
            panelSpacerTop.SuspendLayout();
            SuspendLayout();
            // 
            // btnFolder
            // 
            resources.ApplyResources(btnFolder, "btnFolder");
            // 
            // filecomboBox
            // 
            resources.ApplyResources(filecomboBox, "filecomboBox");
            // 
            // lblTitle
            // 
            resources.ApplyResources(lblTitle, "lblTitle");
            // 
            // richTextBoxHinweise
            // 
            resources.ApplyResources(richTextBoxHinweise, "richTextBoxHinweise");
            // 
            // panelSpacerFileBottom
            // 
            resources.ApplyResources(panelSpacerFileBottom, "panelSpacerFileBottom");
            // 
            // panelFile
            // 
            resources.ApplyResources(panelFile, "panelFile");
            // 
            // panelSpacerFolderButton
            // 
            resources.ApplyResources(panelSpacerFolderButton, "panelSpacerFolderButton");
            // 
            // panelSpacerTop
            // 
            panelSpacerTop.Controls.Add(labelx2);
            panelSpacerTop.Controls.Add(horizontalRule2);
            panelSpacerTop.Controls.Add(checkBoxIncludeDependencies);
            panelSpacerTop.Controls.Add(cbThema);
            panelSpacerTop.Controls.Add(horizontalRule1);
            panelSpacerTop.Controls.Add(panelHinweis);
            panelSpacerTop.Controls.Add(labelx1);
            panelSpacerTop.Controls.Add(cbZeitstand);
            panelSpacerTop.Controls.Add(cbBezeichnung);
            panelSpacerTop.Controls.Add(labelx3);
            resources.ApplyResources(panelSpacerTop, "panelSpacerTop");
            // 
            // labelx1
            // 
            resources.ApplyResources(labelx1, "labelx1");
            labelx1.Name = "labelx1";
            // 
            // cbBezeichnung
            // 
            resources.ApplyResources(cbBezeichnung, "cbBezeichnung");
            cbBezeichnung.Name = "cbBezeichnung";
            // 
            // labelx2
            // 
            resources.ApplyResources(labelx2, "labelx2");
            labelx2.Name = "labelx2";
            // 
            // cbThema
            // 
            resources.ApplyResources(cbThema, "cbThema");
            cbThema.Name = "cbThema";
            // 
            // labelx3
            // 
            resources.ApplyResources(labelx3, "labelx3");
            labelx3.Name = "labelx3";
            // 
            // cbZeitstand
            // 
            resources.ApplyResources(cbZeitstand, "cbZeitstand");
            cbZeitstand.Name = "cbZeitstand";
            // 
            // panelHinweis
            // 
            resources.ApplyResources(panelHinweis, "panelHinweis");
            panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
            panelHinweis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panelHinweis.Name = "panelHinweis";
            // 
            // horizontalRule1
            // 
            resources.ApplyResources(horizontalRule1, "horizontalRule1");
            horizontalRule1.Name = "horizontalRule1";
            // 
            // checkBoxIncludeDependencies
            // 
            resources.ApplyResources(checkBoxIncludeDependencies, "checkBoxIncludeDependencies");
            checkBoxIncludeDependencies.Name = "checkBoxIncludeDependencies";
            checkBoxIncludeDependencies.UseVisualStyleBackColor = true;
            // 
            // horizontalRule2
            // 
            resources.ApplyResources(horizontalRule2, "horizontalRule2");
            horizontalRule2.Name = "horizontalRule2";
            // 
            // PageSaveKartenformat
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "PageSaveKartenformat";
            ((System.ComponentModel.ISupportInitialize)errorProvider1).EndInit();
            panelFile.ResumeLayout(false);
            panelFile.PerformLayout();
            panelSpacerTop.ResumeLayout(false);
            panelSpacerTop.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelx1;
        private Common.Controls.Boxes.ComboBoxPlus cbBezeichnung;
        private System.Windows.Forms.Label labelx2;
        private Common.Controls.Boxes.ComboBoxPlus cbThema;
        private System.Windows.Forms.Label labelx3;
        private Common.Controls.Boxes.ComboBoxPlus cbZeitstand;
        private Common.Controls.Textfields.HintPanel panelHinweis;
        protected Common.Controls.Boxes.HorizontalRule horizontalRule1;
        private System.Windows.Forms.CheckBox checkBoxIncludeDependencies;
        protected Common.Controls.Boxes.HorizontalRule horizontalRule2;
    }
}
