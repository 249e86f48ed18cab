using System;
using System.Windows.Forms;

using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Easymap.App.Provider;

namespace BriveVik.Easymap.App
{
	/// <summary>
	/// File save page whose file name may contain scripting macros ({...}); a macro button beside
	/// the file name inserts them from the given scripting context.
	/// </summary>
	public class FileSavePageWithScriptingMacros : FileSavePageWithOpenCheckbox
	{
		private TextMakroToolStrip textMakro;

		public FileSavePageWithScriptingMacros()
		{
			this.textMakro = new TextMakroToolStrip();
			this.textMakro.Name = "textMakro";
			this.textMakro.Dock = DockStyle.Right;
			this.textMakro.Width = this.textMakro.PreferredSize.Width;
			this.textMakro.Visible = false;
			this.textMakro.ExpressionSelected += this.textMakro_ExpressionSelected;
			this.panelFile.Controls.Add(this.textMakro);
		}

		/// <summary>
		/// The context the macros of the file name are offered from.
		/// </summary>
		public IScriptingContextProvider ScriptingContextProvider
		{
			get { return this.textMakro.ScriptingContextProvider; }
			set
			{
				// The file name makes room for the macro button beside the folder button.
				if ((this.textMakro.ScriptingContextProvider != null) != (value != null))
					this.filecomboBox.Width += value != null ? -this.textMakro.Width : this.textMakro.Width;
				this.textMakro.ScriptingContextProvider = value;
				this.textMakro.Visible = value != null;
			}
		}

		/// <summary>
		/// True: the file dialog uses the current (Vista style) dialogs.
		/// </summary>
		public bool UseNewFolderDialogs
		{
			get { return this.fileDialog.AutoUpgradeEnabled; }
			set { this.fileDialog.AutoUpgradeEnabled = value; }
		}

		/// <summary>
		/// The selected macro replaces the selection of the file name (or is inserted at the caret).
		/// </summary>
		private void textMakro_ExpressionSelected(object sender, EventArgs e)
		{
			string expression = this.textMakro.SelectedExpressionText;
			if (string.IsNullOrEmpty(expression))
			{
				return;
			}
			string text = this.filecomboBox.Text ?? "";
			int start = Math.Min(Math.Max(0, this.filecomboBox.SelectionStart), text.Length);
			int length = Math.Min(Math.Max(0, this.filecomboBox.SelectionLength), text.Length - start);
			this.filecomboBox.Text = text.Substring(0, start) + expression + text.Substring(start + length);
			this.filecomboBox.SelectionStart = start + expression.Length;
			this.filecomboBox.SelectionLength = 0;
		}
	}
}
