namespace BriveVik.Easymap.App.CalculatedData.UI
{
    partial class TransformExpressionPage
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransformExpressionPage));
            this.cmbTargetColumn = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
            this.lblSourceColumnX = new System.Windows.Forms.Label();
            this.lblSourceColumnY = new System.Windows.Forms.Label();
            this.cmbSourceColumnX = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
            this.cmbSourceColumnY = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2();
            this.pnlErgebnis = new System.Windows.Forms.Panel();
            this.labelZielkoordinate = new System.Windows.Forms.Label();
            this.labelBezeichnung = new System.Windows.Forms.Label();
            this.lblTargetProjection = new System.Windows.Forms.Label();
            this.horizontalRuleErgebnis = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.txtCaption = new System.Windows.Forms.TextBox();
            this.cmbTargetProjection = new BriveVik.WindowlessComponents.Special.UI.SpatialReferenceComboBox();
            this.lblSourceProjection = new System.Windows.Forms.Label();
            this.pnlQuelle = new System.Windows.Forms.Panel();
            this.horizontalRuleQuelle = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.cmbSourceProjection = new BriveVik.WindowlessComponents.Special.UI.SpatialReferenceComboBox();
            this.pnlErgebnis.SuspendLayout();
            this.pnlQuelle.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbTargetColumn
            // 
            resources.ApplyResources(this.cmbTargetColumn, "cmbTargetColumn");
            this.cmbTargetColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTargetColumn.FormattingEnabled = true;
            this.cmbTargetColumn.Items.AddRange(new object[] {
            resources.GetString("cmbTargetColumn.Items"),
            resources.GetString("cmbTargetColumn.Items1"),
            resources.GetString("cmbTargetColumn.Items2")});
            this.cmbTargetColumn.Name = "cmbTargetColumn";
            this.cmbTargetColumn.SelectedIndexChanged += new System.EventHandler(this.cmbTargetColumn_SelectedIndexChanged);
            // 
            // lblSourceColumnX
            // 
            resources.ApplyResources(this.lblSourceColumnX, "lblSourceColumnX");
            this.lblSourceColumnX.Name = "lblSourceColumnX";
            // 
            // lblSourceColumnY
            // 
            resources.ApplyResources(this.lblSourceColumnY, "lblSourceColumnY");
            this.lblSourceColumnY.Name = "lblSourceColumnY";
            // 
            // cmbSourceColumnX
            // 
            resources.ApplyResources(this.cmbSourceColumnX, "cmbSourceColumnX");
            this.cmbSourceColumnX.AutosizeDropDownWidth = false;
            this.cmbSourceColumnX.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cmbSourceColumnX.DropDownControl = null;
            this.cmbSourceColumnX.Name = "cmbSourceColumnX";
            this.cmbSourceColumnX.SelectedItemChanged += new System.EventHandler(this.cmbSourceColumnY_SelectedItemChanged);
            // 
            // cmbSourceColumnY
            // 
            resources.ApplyResources(this.cmbSourceColumnY, "cmbSourceColumnY");
            this.cmbSourceColumnY.AutosizeDropDownWidth = false;
            this.cmbSourceColumnY.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
            this.cmbSourceColumnY.DropDownControl = null;
            this.cmbSourceColumnY.Name = "cmbSourceColumnY";
            this.cmbSourceColumnY.SelectedItemChanged += new System.EventHandler(this.cmbSourceColumnX_SelectedItemChanged);
            // 
            // pnlErgebnis
            // 
            this.pnlErgebnis.Controls.Add(this.labelZielkoordinate);
            this.pnlErgebnis.Controls.Add(this.labelBezeichnung);
            this.pnlErgebnis.Controls.Add(this.lblTargetProjection);
            this.pnlErgebnis.Controls.Add(this.horizontalRuleErgebnis);
            this.pnlErgebnis.Controls.Add(this.txtCaption);
            this.pnlErgebnis.Controls.Add(this.cmbTargetProjection);
            this.pnlErgebnis.Controls.Add(this.cmbTargetColumn);
            resources.ApplyResources(this.pnlErgebnis, "pnlErgebnis");
            this.pnlErgebnis.Name = "pnlErgebnis";
            // 
            // labelZielkoordinate
            // 
            resources.ApplyResources(this.labelZielkoordinate, "labelZielkoordinate");
            this.labelZielkoordinate.Name = "labelZielkoordinate";
            // 
            // labelBezeichnung
            // 
            resources.ApplyResources(this.labelBezeichnung, "labelBezeichnung");
            this.labelBezeichnung.Name = "labelBezeichnung";
            // 
            // lblTargetProjection
            // 
            resources.ApplyResources(this.lblTargetProjection, "lblTargetProjection");
            this.lblTargetProjection.Name = "lblTargetProjection";
            // 
            // horizontalRuleErgebnis
            // 
            resources.ApplyResources(this.horizontalRuleErgebnis, "horizontalRuleErgebnis");
            this.horizontalRuleErgebnis.Name = "horizontalRuleErgebnis";
            // 
            // txtCaption
            // 
            resources.ApplyResources(this.txtCaption, "txtCaption");
            this.txtCaption.Name = "txtCaption";
            // 
            // cmbTargetProjection
            // 
            resources.ApplyResources(this.cmbTargetProjection, "cmbTargetProjection");
            this.cmbTargetProjection.DisplayMember = "Description";
            this.cmbTargetProjection.FormattingEnabled = true;
            this.cmbTargetProjection.Name = "cmbTargetProjection";
            this.cmbTargetProjection.Validating += new System.ComponentModel.CancelEventHandler(this.cmbTargetProjection_Validating);
            // 
            // lblSourceProjection
            // 
            resources.ApplyResources(this.lblSourceProjection, "lblSourceProjection");
            this.lblSourceProjection.Name = "lblSourceProjection";
            // 
            // pnlQuelle
            // 
            this.pnlQuelle.Controls.Add(this.horizontalRuleQuelle);
            this.pnlQuelle.Controls.Add(this.cmbSourceProjection);
            this.pnlQuelle.Controls.Add(this.cmbSourceColumnX);
            this.pnlQuelle.Controls.Add(this.lblSourceColumnX);
            this.pnlQuelle.Controls.Add(this.lblSourceProjection);
            this.pnlQuelle.Controls.Add(this.cmbSourceColumnY);
            this.pnlQuelle.Controls.Add(this.lblSourceColumnY);
            resources.ApplyResources(this.pnlQuelle, "pnlQuelle");
            this.pnlQuelle.Name = "pnlQuelle";
            // 
            // horizontalRuleQuelle
            // 
            resources.ApplyResources(this.horizontalRuleQuelle, "horizontalRuleQuelle");
            this.horizontalRuleQuelle.Name = "horizontalRuleQuelle";
            // 
            // cmbSourceProjection
            // 
            resources.ApplyResources(this.cmbSourceProjection, "cmbSourceProjection");
            this.cmbSourceProjection.DisplayMember = "Description";
            this.cmbSourceProjection.FormattingEnabled = true;
            this.cmbSourceProjection.Name = "cmbSourceProjection";
            this.cmbSourceProjection.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSourceProjection_Validating);
            // 
            // TransformExpressionPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanApply = true;
            this.CanBack = false;
            this.CanNext = false;
            this.Controls.Add(this.pnlErgebnis);
            this.Controls.Add(this.pnlQuelle);
            this.Name = "TransformExpressionPage";
            this.ShowBack = false;
            this.ShowNext = false;
            this.PageActivating += new System.EventHandler(this.TransformExpressionPage_PageActivating);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.TransformExpressionPage_FinishPressed);
            this.pnlErgebnis.ResumeLayout(false);
            this.pnlErgebnis.PerformLayout();
            this.pnlQuelle.ResumeLayout(false);
            this.pnlQuelle.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbTargetColumn;
        private System.Windows.Forms.Label lblSourceColumnX;
        private System.Windows.Forms.Label lblSourceColumnY;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cmbSourceColumnX;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat2 cmbSourceColumnY;
        private System.Windows.Forms.Panel pnlErgebnis;
        private BriveVik.WindowlessComponents.Special.UI.SpatialReferenceComboBox cmbTargetProjection;
        private System.Windows.Forms.Label lblSourceProjection;
        private System.Windows.Forms.Panel pnlQuelle;
        private BriveVik.WindowlessComponents.Special.UI.SpatialReferenceComboBox cmbSourceProjection;
        private System.Windows.Forms.Label lblTargetProjection;
        private System.Windows.Forms.TextBox txtCaption;
        private System.Windows.Forms.Label labelZielkoordinate;
        private System.Windows.Forms.Label labelBezeichnung;
        private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleErgebnis;
        private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleQuelle;
    }
}
