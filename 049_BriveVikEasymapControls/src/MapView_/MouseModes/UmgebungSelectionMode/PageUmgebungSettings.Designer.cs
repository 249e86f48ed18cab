namespace BriveVik.Easymap.Controls.MapView_.MouseModes.UmgebungSelectionMode
{
	partial class PageUmgebungSettings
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

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageUmgebungSettings));
			this.stackPanel1 = new BriveVik.Common.Controls.Containers.StackPanel();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxModus = new BriveVik.Common.Controls.Boxes.ImageComboBox();
			this.textBoxValue = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
			this.stackPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// stackPanel1
			// 
			resources.ApplyResources(this.stackPanel1, "stackPanel1");
			this.stackPanel1.Controls.Add(this.label1);
			this.stackPanel1.Controls.Add(this.comboBoxModus);
			this.stackPanel1.Controls.Add(this.textBoxValue);
			this.stackPanel1.Name = "stackPanel1";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// comboBoxModus
			// 
			resources.ApplyResources(this.comboBoxModus, "comboBoxModus");
			this.comboBoxModus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxModus.FormattingEnabled = true;
			this.comboBoxModus.Items.AddRange(new object[] {
            resources.GetString("comboBoxModus.Items"),
            resources.GetString("comboBoxModus.Items1"),
            resources.GetString("comboBoxModus.Items2")});
			this.comboBoxModus.Name = "comboBoxModus";
			this.comboBoxModus.SelectedIndexChanged += new System.EventHandler(this.comboBoxModus_SelectedIndexChanged);
			// 
			// textBoxValue
			// 
			resources.ApplyResources(this.textBoxValue, "textBoxValue");
			this.textBoxValue.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.UseToString;
			this.textBoxValue.Name = "textBoxValue";
			this.textBoxValue.TypeConverter = null;
			this.textBoxValue.Value = null;
			// 
			// PageUmgebungSettings
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.stackPanel1);
			this.Name = "PageUmgebungSettings";
			this.stackPanel1.ResumeLayout(false);
			this.stackPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private BriveVik.Common.Controls.Containers.StackPanel stackPanel1;
		private System.Windows.Forms.Label label1;
		private BriveVik.Common.Controls.Boxes.ImageComboBox comboBoxModus;
		private BriveVik.Common.Controls.Textfields.ConvertingTextBox textBoxValue;
	}
}
