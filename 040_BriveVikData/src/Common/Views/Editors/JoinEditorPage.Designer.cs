namespace BriveVik.Data.Common.Views.Editors
{
    partial class JoinEditorPage
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox cmbLeftDataSource;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbRightDataSource;
        private System.Windows.Forms.Label label3;
        private BriveVik.Data.Matching.PropertyDescriptorComboBox cmbLeftKeyColumn;
        private System.Windows.Forms.Label label4;
        private BriveVik.Data.Matching.PropertyDescriptorComboBox cmbRightKeyColumn;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cmbMode;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JoinEditorPage));
            this.cmbLeftDataSource = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbRightDataSource = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbLeftKeyColumn = new BriveVik.Data.Matching.PropertyDescriptorComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbRightKeyColumn = new BriveVik.Data.Matching.PropertyDescriptorComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbMode = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cmbLeftDataSource
            // 
            this.cmbLeftDataSource.DisplayMember = "Caption";
            this.cmbLeftDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLeftDataSource.FormattingEnabled = true;
            resources.ApplyResources(this.cmbLeftDataSource, "cmbLeftDataSource");
            this.cmbLeftDataSource.Name = "cmbLeftDataSource";
            this.cmbLeftDataSource.ValueMember = "Name";
            this.cmbLeftDataSource.SelectedIndexChanged += new System.EventHandler(this.cmbLeftDataSource_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cmbRightDataSource
            // 
            this.cmbRightDataSource.DisplayMember = "Caption";
            this.cmbRightDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRightDataSource.FormattingEnabled = true;
            resources.ApplyResources(this.cmbRightDataSource, "cmbRightDataSource");
            this.cmbRightDataSource.Name = "cmbRightDataSource";
            this.cmbRightDataSource.ValueMember = "Name";
            this.cmbRightDataSource.SelectedIndexChanged += new System.EventHandler(this.cmbRightDataSource_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbLeftKeyColumn
            // 
            this.cmbLeftKeyColumn.DisplayMember = "DisplayName";
            this.cmbLeftKeyColumn.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbLeftKeyColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLeftKeyColumn.FormattingEnabled = true;
            this.cmbLeftKeyColumn.ImageToTextPadding = 2;
            this.cmbLeftKeyColumn.ImageWidth = 16;
            resources.ApplyResources(this.cmbLeftKeyColumn, "cmbLeftKeyColumn");
            this.cmbLeftKeyColumn.Name = "cmbLeftKeyColumn";
            this.cmbLeftKeyColumn.ShowImageTextSeparator = true;
            this.cmbLeftKeyColumn.ValueMember = "Name";
            this.cmbLeftKeyColumn.SelectedIndexChanged += new System.EventHandler(this.cmbLeftKeyColumn_SelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cmbRightKeyColumn
            // 
            this.cmbRightKeyColumn.DisplayMember = "DisplayName";
            this.cmbRightKeyColumn.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbRightKeyColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRightKeyColumn.FormattingEnabled = true;
            this.cmbRightKeyColumn.ImageToTextPadding = 2;
            this.cmbRightKeyColumn.ImageWidth = 16;
            resources.ApplyResources(this.cmbRightKeyColumn, "cmbRightKeyColumn");
            this.cmbRightKeyColumn.Name = "cmbRightKeyColumn";
            this.cmbRightKeyColumn.ShowImageTextSeparator = true;
            this.cmbRightKeyColumn.ValueMember = "Name";
            this.cmbRightKeyColumn.SelectedIndexChanged += new System.EventHandler(this.cmbRightKeyColumn_SelectedIndexChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // cmbMode
            // 
            this.cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMode.FormattingEnabled = true;
            this.cmbMode.Items.AddRange(new object[] {
                resources.GetString("cmbMode.Items"),
                resources.GetString("cmbMode.Items1"),
                resources.GetString("cmbMode.Items2")});
            resources.ApplyResources(this.cmbMode, "cmbMode");
            this.cmbMode.Name = "cmbMode";
            // 
            // JoinEditorPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cmbMode);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cmbRightKeyColumn);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbLeftKeyColumn);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbRightDataSource);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbLeftDataSource);
            this.MinimumSize = new System.Drawing.Size(597, 194);
            this.Name = "JoinEditorPage";
            this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.JoinEditorPage_ValidatingPage);
            this.PageActivating += new System.EventHandler(this.JoinEditorPage_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.JoinEditorPage_Apply);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.JoinEditorPage_Apply);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
