using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu
{
    partial class DlgTextUserFilter
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Button btnOk;
        private Button btnCancel;
        private Label label1;
        private Label lblColumn;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbType1;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbType2;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbValue1;
        private BriveVik.Common.Controls.Boxes.ComboBoxPlus cmbValue2;
        private Label lblInfo;
        private Panel panel1;
        private RadioButton radioOder;
        private RadioButton radioUnd;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
        {
			ColumnHeaderContextMenuStrip = null;
			Filter = null;
			DistinctWerte = null;
			if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


		#region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgTextUserFilter));
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.label1 = new Label();
			this.lblColumn = new Label();
			this.cmbType1 = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
			this.cmbType2 = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
			this.cmbValue1 = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
			this.cmbValue2 = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
			this.lblInfo = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.radioOder = new System.Windows.Forms.RadioButton();
			this.radioUnd = new System.Windows.Forms.RadioButton();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// lblColumn
			// 
			resources.ApplyResources(this.lblColumn, "lblColumn");
			this.lblColumn.Name = "lblColumn";
			// 
			// cmbType1
			// 
			this.cmbType1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType1.FormattingEnabled = true;
			this.cmbType1.Items.AddRange(new object[] {
            resources.GetString("cmbType1.Items"),
            resources.GetString("cmbType1.Items1"),
            resources.GetString("cmbType1.Items2"),
            resources.GetString("cmbType1.Items3"),
            resources.GetString("cmbType1.Items4"),
            resources.GetString("cmbType1.Items5")});
			resources.ApplyResources(this.cmbType1, "cmbType1");
			this.cmbType1.Name = "cmbType1";
			// 
			// cmbType2
			// 
			this.cmbType2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType2.FormattingEnabled = true;
			resources.ApplyResources(this.cmbType2, "cmbType2");
			this.cmbType2.Name = "cmbType2";
			// 
			// cmbValue1
			// 
			resources.ApplyResources(this.cmbValue1, "cmbValue1");
			this.cmbValue1.FormattingEnabled = true;
			this.cmbValue1.Name = "cmbValue1";
			// 
			// cmbValue2
			// 
			resources.ApplyResources(this.cmbValue2, "cmbValue2");
			this.cmbValue2.FormattingEnabled = true;
			this.cmbValue2.Name = "cmbValue2";
			// 
			// lblInfo
			// 
			resources.ApplyResources(this.lblInfo, "lblInfo");
			this.lblInfo.Name = "lblInfo";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.radioOder);
			this.panel1.Controls.Add(this.radioUnd);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// radioOder
			// 
			resources.ApplyResources(this.radioOder, "radioOder");
			this.radioOder.Name = "radioOder";
			this.radioOder.UseVisualStyleBackColor = true;
			// 
			// radioUnd
			// 
			resources.ApplyResources(this.radioUnd, "radioUnd");
			this.radioUnd.Checked = true;
			this.radioUnd.Name = "radioUnd";
			this.radioUnd.TabStop = true;
			this.radioUnd.UseVisualStyleBackColor = true;
			// 
			// DlgTextUserFilter
			// 
			this.AcceptButton = btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = btnCancel;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.cmbValue2);
			this.Controls.Add(this.cmbValue1);
			this.Controls.Add(this.cmbType2);
			this.Controls.Add(this.cmbType1);
			this.Controls.Add(this.lblColumn);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgTextUserFilter";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.DlgUserFilter_Load);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

		#endregion
    }
}
