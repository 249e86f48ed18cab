namespace BriveVik.Data.Common.Winforms.Scripting.UI
{
    partial class ScriptSelectorWithDefaults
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
            this.scriptingMultilineTextfield1 = new BriveVik.Data.Common.Scripting.UI.ScriptingMultilineTextfield();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // scriptingMultilineTextfield1
            // 
            this.scriptingMultilineTextfield1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.scriptingMultilineTextfield1.Location = new System.Drawing.Point(0, 367);
            this.scriptingMultilineTextfield1.Name = "scriptingMultilineTextfield1";
            this.scriptingMultilineTextfield1.ScriptingContextProvider = null;
            this.scriptingMultilineTextfield1.Size = new System.Drawing.Size(389, 92);
            this.scriptingMultilineTextfield1.TabIndex = 0;
            // 
            // listBox1
            // 
            this.listBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(0, 0);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(389, 367);
            this.listBox1.TabIndex = 1;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // ScriptSelectorWithDefaults
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.scriptingMultilineTextfield1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ScriptSelectorWithDefaults";
            this.Size = new System.Drawing.Size(389, 459);
            this.ResumeLayout(false);

		}
		#endregion

        private BriveVik.Data.Common.Scripting.UI.ScriptingMultilineTextfield scriptingMultilineTextfield1;
        private System.Windows.Forms.ListBox listBox1;
    }
}
