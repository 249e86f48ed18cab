using System.Windows.Forms;

using BriveVik.Common.Controls.Wizard.Special;

namespace BriveVik.Easymap.App.Provider
{
	/// <summary>
	/// File save page of the export wizards with a check box whether the result is opened after
	/// the export, and an optional hint text (RTF) below the file name.
	/// </summary>
	public class FileSavePageWithOpenCheckbox : FileSaveWizardPage
	{
		private CheckBox chkOpenBrowser;

		public FileSavePageWithOpenCheckbox()
		{
			this.chkOpenBrowser = new CheckBox();
			this.chkOpenBrowser.Name = "chkOpenBrowser";
			this.chkOpenBrowser.Text = "Ergebnis nach dem Export öffnen";
			this.chkOpenBrowser.AutoSize = true;
			this.chkOpenBrowser.Dock = DockStyle.Top;
			this.chkOpenBrowser.UseVisualStyleBackColor = true;
			this.Controls.Add(this.chkOpenBrowser);
			this.Controls.SetChildIndex(this.chkOpenBrowser, 0);
			this.Controls.SetChildIndex(this.richTextBoxHinweise, 0);
			this.OpenInBrowser = true;
		}

		/// <summary>
		/// True: the result is opened after the export.
		/// </summary>
		public bool OpenInBrowser
		{
			get { return this.chkOpenBrowser.Checked; }
			set { this.chkOpenBrowser.Checked = value; }
		}

		/// <summary>
		/// Hint shown below the file name (RTF); empty hides it.
		/// </summary>
		public string HinweiseRtf
		{
			get { return this.richTextBoxHinweise.Visible ? this.richTextBoxHinweise.Rtf : ""; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					this.richTextBoxHinweise.Clear();
					this.richTextBoxHinweise.Visible = false;
				}
				else
				{
					this.richTextBoxHinweise.Rtf = value;
					this.richTextBoxHinweise.Visible = true;
				}
			}
		}
	}
}
