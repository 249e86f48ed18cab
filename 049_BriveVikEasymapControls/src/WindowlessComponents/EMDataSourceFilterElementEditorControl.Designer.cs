namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    partial class EMDataSourceFilterElementEditorControl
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

      #region Component Designer generated code

      private void InitializeComponent()
      {
         this.comboBox1 = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
         this.SuspendLayout();
         // 
         // comboBox1
         // 
         this.comboBox1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.comboBox1.FormattingEnabled = true;
         this.comboBox1.Location = new System.Drawing.Point(0, 0);
         this.comboBox1.Name = "comboBox1";
         this.comboBox1.Size = new System.Drawing.Size(231, 21);
         this.comboBox1.TabIndex = 0;
         this.comboBox1.DropDown += new System.EventHandler(this.comboBox1_DropDown);
         this.comboBox1.SelectionChangeCommitted += new System.EventHandler(this.comboBox1_SelectionChangeCommitted);
         this.comboBox1.DropDownClosed += new System.EventHandler(this.comboBox1_DropDownClosed);
         // 
         // EMDataSourceFilterElementEditorControl
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.comboBox1);
         this.Name = "EMDataSourceFilterElementEditorControl";
         this.Size = new System.Drawing.Size(231, 48);
         this.ResumeLayout(false);
      }

      #endregion

      private BriveVik.Common.Controls.Boxes.ComboBoxPlus comboBox1;
    }
}
