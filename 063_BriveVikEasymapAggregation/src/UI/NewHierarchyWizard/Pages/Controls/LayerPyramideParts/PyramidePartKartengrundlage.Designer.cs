 namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.LayerPyramideParts
{
    partial class PyramidePartKartengrundlage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PyramidePartKartengrundlage));
            this.label1 = new System.Windows.Forms.Label();
            this.cbRootLayer = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.panelBkg = new BriveVik.Common.Controls.Containers.PanelWithBorder();
            this.btnAddPointStructure = new BriveVik.Common.Controls.Buttons.XamlImageButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panelBkg.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // cbRootLayer
            // 
            resources.ApplyResources(this.cbRootLayer, "cbRootLayer");
            this.cbRootLayer.Name = "cbRootLayer";
            this.cbRootLayer.ShowDisplayTextCategories = true;
            this.cbRootLayer.SelectedItemChanged += new System.EventHandler(this.cbRootLayer_SelectedItemChanged);
            // 
            // panelBkg
            // 
            this.panelBkg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelBkg.Controls.Add(this.btnAddPointStructure);
            this.panelBkg.Controls.Add(this.label1);
            this.panelBkg.Controls.Add(this.cbRootLayer);
            resources.ApplyResources(this.panelBkg, "panelBkg");
            this.panelBkg.Name = "panelBkg";
            // 
            // btnAddPointStructure
            // 
            resources.ApplyResources(this.btnAddPointStructure, "btnAddPointStructure");
            this.btnAddPointStructure.Name = "btnAddPointStructure";
            this.btnAddPointStructure.UseVisualStyleBackColor = true;
            this.btnAddPointStructure.XamlImageDefinition = Easymap.Aggregation.Commands.PointStructures.PointStructureCommand_Resources.PunktebeneNew;
            this.btnAddPointStructure.Click += new System.EventHandler(this.btnAddPointStructure_Click);
            // 
            // PyramidePartKartengrundlage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelBkg);
            this.Name = "PyramidePartKartengrundlage";
            this.panelBkg.ResumeLayout(false);
            this.panelBkg.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbRootLayer;
        private Common.Controls.Containers.PanelWithBorder panelBkg;
        private Common.Controls.Buttons.XamlImageButton btnAddPointStructure;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
