/*
 * Shows a modal prompt with one text box and OK and Cancel buttons. Clicking OK runs the optional
 * validator before the form closes. If the check fails, DialogResult is reset, so the form stays
 * open with the text selected for retyping. The static Show fills in the caption, prompt and
 * current value and installs a uint check. After OK it parses the same trimmed text into the ref
 * argument, and on Cancel it leaves the argument unchanged.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs
{
	/// <summary>
	/// Small dialog that asks for one value with a prompt. The value is changed only on OK and
	/// only when the text can be read as the value's type.
	/// </summary>
	public class InputDialog : Form
	{
		private readonly Label m_Prompt;
		private readonly TextBox m_Input;
		private readonly Button m_OK;
		private readonly Button m_Cancel;
		/// <summary>
		/// Null accepts any text; only the static Show sets a check.
		/// </summary>
		private Func<string, bool> m_Validate;

		public InputDialog()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(340, 110);
			Padding = new Padding(10);

			m_Prompt = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 36 };
			m_Input = new TextBox { Dock = DockStyle.Top };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			m_Cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
			m_OK = new Button { Text = "OK", DialogResult = DialogResult.OK };
			m_OK.Click += OK_Click;
			buttons.Controls.Add(m_Cancel);
			buttons.Controls.Add(m_OK);
			Controls.Add(m_Input);
			// Docking is laid out starting from the last added control. The buttons therefore take
			// the bottom first, and the prompt, added after the text box, ends up above it.
			Controls.Add(m_Prompt);
			Controls.Add(buttons);
			AcceptButton = m_OK;
			CancelButton = m_Cancel;
		}

		public string Prompt
		{
			get { return m_Prompt.Text; }
			set { m_Prompt.Text = value; }
		}

		public string Value
		{
			get { return m_Input.Text; }
			set { m_Input.Text = value; }
		}

		private void OK_Click(object sender, EventArgs e)
		{
			if (m_Validate != null && !m_Validate(m_Input.Text))
			{
				// Wrong input keeps the dialog open.
				DialogResult = DialogResult.None;
				// Selecting the whole text lets the user overwrite the rejected input at once.
				m_Input.Focus();
				m_Input.SelectAll();
			}
		}

		/// <summary>
		/// Asks for a non-negative whole number.
		/// </summary>
		public static DialogResult Show(IWin32Window owner, string caption, string prompt, ref uint value)
		{
			using (InputDialog dlg = new InputDialog())
			{
				dlg.Text = caption;
				dlg.Prompt = prompt;
				dlg.Value = value.ToString(CultureInfo.CurrentCulture);
				uint parsed;
				// The trimmed text is checked under the current culture's integer rules: " 42 "
				// passes, while "-3", "abc" or "4294967296" fail because they are not valid uint
				// values. This only decides acceptance, and the value is parsed again below from
				// the same text, which this check has already passed.
				dlg.m_Validate = s => uint.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out parsed);
				DialogResult result = dlg.ShowDialog(owner);
				if (result == DialogResult.OK)
				{
					value = uint.Parse(dlg.Value.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture);
				}
				return result;
			}
		}
	}
}
