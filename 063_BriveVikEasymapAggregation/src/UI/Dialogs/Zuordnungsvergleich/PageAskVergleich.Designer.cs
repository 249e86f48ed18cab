namespace BriveVik.Easymap.Aggregation.UI.Dialogs.Zuordnungsvergleich
{
    partial class PageAskVergleich
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskVergleich));
            cbStruktur1 = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            label1 = new System.Windows.Forms.Label();
            cbStruktur2 = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            cbNurUnterschiede = new System.Windows.Forms.CheckBox();
            textBoxTableCaption = new System.Windows.Forms.TextBox();
            horizontalRule2 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(components);
            btnAlleAnzeigen = new System.Windows.Forms.Button();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            cbVeraenderungen = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)errorProvider1).BeginInit();
            this.SuspendLayout();
            // 
            // cbStruktur1
            // 
            resources.ApplyResources(cbStruktur1, "cbStruktur1");
            cbStruktur1.Name = "cbStruktur1";
            cbStruktur1.SelectedItemChanged += cbStruktur1_SelectedItemChanged;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // cbStruktur2
            // 
            resources.ApplyResources(cbStruktur2, "cbStruktur2");
            cbStruktur2.Name = "cbStruktur2";
            cbStruktur2.SelectedItemChanged += cbStruktur2_SelectedItemChanged;
            // 
            // cbNurUnterschiede
            // 
            resources.ApplyResources(cbNurUnterschiede, "cbNurUnterschiede");
            cbNurUnterschiede.Name = "cbNurUnterschiede";
            cbNurUnterschiede.UseVisualStyleBackColor = true;
            // 
            // textBoxTableCaption
            // 
            resources.ApplyResources(textBoxTableCaption, "textBoxTableCaption");
            textBoxTableCaption.Name = "textBoxTableCaption";
            // 
            // horizontalRule2
            // 
            resources.ApplyResources(horizontalRule2, "horizontalRule2");
            horizontalRule2.Name = "horizontalRule2";
            // 
            // errorProvider1
            // 
            errorProvider1.ContainerControl = this;
            errorProvider1.XamlImageDefinition = resources.GetString("errorProvider1.XamlImageDefinition");
            // 
            // btnAlleAnzeigen
            // 
            resources.ApplyResources(btnAlleAnzeigen, "btnAlleAnzeigen");
            btnAlleAnzeigen.Name = "btnAlleAnzeigen";
            toolTip1.SetToolTip(btnAlleAnzeigen, resources.GetString("btnAlleAnzeigen.ToolTip"));
            btnAlleAnzeigen.UseVisualStyleBackColor = true;
            btnAlleAnzeigen.Click += btnAlleAnzeigen_Click;
            // 
            // cbVeraenderungen
            // 
            resources.ApplyResources(cbVeraenderungen, "cbVeraenderungen");
            cbVeraenderungen.Name = "cbVeraenderungen";
            cbVeraenderungen.UseVisualStyleBackColor = true;
            // 
            // PageAskVergleich
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(cbVeraenderungen);
            Controls.Add(btnAlleAnzeigen);
            Controls.Add(textBoxTableCaption);
            Controls.Add(cbNurUnterschiede);
            Controls.Add(cbStruktur2);
            Controls.Add(label1);
            Controls.Add(cbStruktur1);
            Controls.Add(horizontalRule2);
            Name = "PageAskVergleich";
            Load += PageAskVergleich_Load;
            ((System.ComponentModel.ISupportInitialize)errorProvider1).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbStruktur1;
        private System.Windows.Forms.Label label1;
        protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbStruktur2;
        private System.Windows.Forms.CheckBox cbNurUnterschiede;
        private System.Windows.Forms.TextBox textBoxTableCaption;
        protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule2;
        private Common.Controls.HighDPI.ErrorProvider errorProvider1;
        private System.Windows.Forms.Button btnAlleAnzeigen;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox cbVeraenderungen;
    }
}
