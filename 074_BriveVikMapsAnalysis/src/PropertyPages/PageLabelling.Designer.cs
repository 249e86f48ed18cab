namespace BriveVik.Maps.Analysis.PropertyPages
{
	partial class PageLabelling
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageLabelling));
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.textBoxBausteinContextMenu1 = new BriveVik.Common.Controls.Textfields.TextBoxBausteinContextMenu(this.components);
			this.cbAggregat = new BriveVik.Common.Controls.Boxes.ImageComboBox();
			this.button1 = new System.Windows.Forms.Button();
			this.cbSpalte = new BriveVik.Common.Controls.Boxes.ImageComboBox();
			this.propertyGrid1 = new BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid(this.components);
			this.btnInsertMapMakro = new System.Windows.Forms.Button();
			this.cbMapMakros = new System.Windows.Forms.ComboBox();
			this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxMissingDataText = new BriveVik.Common.Controls.Textfields.EditCommit();
			this.labelErlaeuterung = new System.Windows.Forms.Label();
			this.horizontalRule2 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.label5 = new System.Windows.Forms.Label();
			this.textBoxTabelle = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.horizontalRule3 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.label7 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.ContextMenuStrip = this.textBoxBausteinContextMenu1;
			this.textBox1.Name = "textBox1";
			this.textBox1.AcceptsReturn = true;
			this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			// 
			// textBoxBausteinContextMenu1
			// 
			this.textBoxBausteinContextMenu1.Name = "textBoxBausteinContextMenu1";
			this.textBoxBausteinContextMenu1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			resources.ApplyResources(this.textBoxBausteinContextMenu1, "textBoxBausteinContextMenu1");
			this.textBoxBausteinContextMenu1.Textbox = this.textBox1;
			// 
			// cbAggregat
			// 
			resources.ApplyResources(this.cbAggregat, "cbAggregat");
			this.cbAggregat.DisplayMember = "Description";
			this.cbAggregat.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbAggregat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAggregat.FormattingEnabled = true;
			this.cbAggregat.ImageToTextPadding = 2;
			this.cbAggregat.ImageWidth = 16;
			this.cbAggregat.Name = "cbAggregat";
			this.cbAggregat.ShowImageTextSeparator = true;
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// cbSpalte
			// 
			resources.ApplyResources(this.cbSpalte, "cbSpalte");
			this.cbSpalte.DisplayMember = "Caption";
			this.cbSpalte.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbSpalte.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSpalte.FormattingEnabled = true;
			this.cbSpalte.ImageToTextPadding = 2;
			this.cbSpalte.ImageWidth = 16;
			this.cbSpalte.Name = "cbSpalte";
			this.cbSpalte.ShowImageTextSeparator = true;
			this.cbSpalte.ImageRequested += new BriveVik.Common.Controls.Boxes.ImageComboBox.RequestImageDelegate(this.cbSpalte_ImageRequested);
			this.cbSpalte.SelectedIndexChanged += new System.EventHandler(this.cbSpalte_SelectedIndexChanged);
			// 
			// propertyGrid1
			// 
			resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
			this.propertyGrid1.CommandsForeColor = System.Drawing.SystemColors.Control;
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGrid1.ToolbarVisible = false;
			this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
			// 
			// btnInsertMapMakro
			// 
			resources.ApplyResources(this.btnInsertMapMakro, "btnInsertMapMakro");
			this.btnInsertMapMakro.Name = "btnInsertMapMakro";
			this.btnInsertMapMakro.UseVisualStyleBackColor = true;
			this.btnInsertMapMakro.Click += new System.EventHandler(this.btnInsertMapMakro_Click);
			// 
			// cbMapMakros
			// 
			resources.ApplyResources(this.cbMapMakros, "cbMapMakros");
			this.cbMapMakros.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMapMakros.FormattingEnabled = true;
			this.cbMapMakros.Name = "cbMapMakros";
			// 
			// horizontalRule1
			// 
			resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
			this.horizontalRule1.BackColor = System.Drawing.SystemColors.Control;
			this.horizontalRule1.Name = "horizontalRule1";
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
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// textBoxMissingDataText
			// 
			resources.ApplyResources(this.textBoxMissingDataText, "textBoxMissingDataText");
			this.textBoxMissingDataText.FireCommitEventAtTextPropertyChange = false;
			this.textBoxMissingDataText.FireCommitOnLeave = true;
			this.textBoxMissingDataText.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Text;
			this.textBoxMissingDataText.Name = "textBoxMissingDataText";
			this.textBoxMissingDataText.CommitChange += new System.EventHandler(this.textBoxMissingDataText_CommitChange);
			// 
			// labelErlaeuterung
			// 
			resources.ApplyResources(this.labelErlaeuterung, "labelErlaeuterung");
			this.labelErlaeuterung.BackColor = System.Drawing.Color.Transparent;
			this.labelErlaeuterung.Name = "labelErlaeuterung";
			// 
			// horizontalRule2
			// 
			resources.ApplyResources(this.horizontalRule2, "horizontalRule2");
			this.horizontalRule2.BackColor = System.Drawing.SystemColors.Control;
			this.horizontalRule2.Name = "horizontalRule2";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// textBoxTabelle
			// 
			resources.ApplyResources(this.textBoxTabelle, "textBoxTabelle");
			this.textBoxTabelle.Name = "textBoxTabelle";
			this.textBoxTabelle.ReadOnly = true;
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// horizontalRule3
			// 
			resources.ApplyResources(this.horizontalRule3, "horizontalRule3");
			this.horizontalRule3.BackColor = System.Drawing.SystemColors.Control;
			this.horizontalRule3.Name = "horizontalRule3";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.BackColor = System.Drawing.Color.Transparent;
			this.label7.Name = "label7";
			// 
			// PageLabelling
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label7);
			this.Controls.Add(this.horizontalRule3);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.textBoxTabelle);
			this.Controls.Add(this.horizontalRule2);
			this.Controls.Add(this.textBoxMissingDataText);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.propertyGrid1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cbAggregat);
			this.Controls.Add(this.horizontalRule1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.btnInsertMapMakro);
			this.Controls.Add(this.cbSpalte);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.cbMapMakros);
			this.Controls.Add(this.labelErlaeuterung);
			this.MinimumSize = new System.Drawing.Size(480, 435);
			this.Name = "PageLabelling";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		protected System.Windows.Forms.TextBox textBox1;
		protected BriveVik.Common.Controls.Boxes.ImageComboBox cbSpalte;
		protected System.Windows.Forms.Button button1;
		protected BriveVik.Common.Controls.Boxes.ImageComboBox cbAggregat;
		private BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid propertyGrid1;
		private System.Windows.Forms.Button btnInsertMapMakro;
		private System.Windows.Forms.ComboBox cbMapMakros;
		private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private BriveVik.Common.Controls.Textfields.EditCommit textBoxMissingDataText;
		private System.Windows.Forms.Label labelErlaeuterung;
		private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textBoxTabelle;
		private System.Windows.Forms.Label label6;
		private BriveVik.Common.Controls.Textfields.TextBoxBausteinContextMenu textBoxBausteinContextMenu1;
		private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule3;
		private System.Windows.Forms.Label label7;
	}
}
