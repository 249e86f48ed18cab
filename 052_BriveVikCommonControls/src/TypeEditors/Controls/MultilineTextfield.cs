using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Multi-line text field shown as a drop-down by the text editors. Ctrl+Enter or OK closes
	/// with the text, Escape or Cancel closes and sets <see cref="Cancelled"/>.
	/// </summary>
	[ToolboxItem(false)]
	public class MultilineTextfield : UserControl
	{
		private readonly TextBox textBox;
		private readonly Button btnOk;
		private readonly Button btnCancel;

		public MultilineTextfield()
		{
			textBox = new TextBox
			{
				Multiline = true,
				AcceptsReturn = true,
				AcceptsTab = false,
				ScrollBars = ScrollBars.Vertical,
				WordWrap = true,
				Dock = DockStyle.Fill
			};
			btnOk = new Button { Text = "OK", Dock = DockStyle.Right, AutoSize = true };
			btnCancel = new Button { Text = "Abbrechen", Dock = DockStyle.Right, AutoSize = true };

			var bar = new Panel { Dock = DockStyle.Bottom, Height = 26 };
			bar.Controls.Add(btnOk);
			bar.Controls.Add(btnCancel);

			Controls.Add(textBox);
			Controls.Add(bar);
			Size = new Size(300, 120);

			textBox.KeyDown += textBox_KeyDown;
			btnOk.Click += (s, e) => RequestClose(false);
			btnCancel.Click += (s, e) => RequestClose(true);
		}

		/// <summary>
		/// Raised when the field wants to be closed (OK, Cancel, Ctrl+Enter, Escape).
		/// </summary>
		public event EventHandler CloseRequested;

		/// <summary>
		/// True when the field was closed with Cancel or Escape.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Cancelled { get; private set; }

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get { return textBox.Text; }
			set { textBox.Text = value; }
		}

		private void RequestClose(bool cancelled)
		{
			Cancelled = cancelled;
			CloseRequested?.Invoke(this, EventArgs.Empty);
		}

		private void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				RequestClose(true);
			}
			else if (e.KeyCode == Keys.Enter && e.Control)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				RequestClose(false);
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			Cancelled = false;
			textBox.Focus();
		}
	}
}
