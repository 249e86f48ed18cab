using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Textfields;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Rich-text field shown as a drop-down by <see cref="RTFTextEditor"/>: a
	/// <see cref="RTFBoxToolbar"/> over a rich text box. Ctrl+Enter or OK closes with the text,
	/// Escape or Cancel closes and sets <see cref="Cancelled"/>.
	/// </summary>
	[ToolboxItem(false)]
	public class RTFTextfield : UserControl
	{
		private readonly AdvRichTextBox richTextBox;
		private readonly RTFBoxToolbar toolbar;
		private readonly Panel buttonBar;
		private readonly Button btnOk;
		private readonly Button btnCancel;

		public RTFTextfield()
		{
			richTextBox = new AdvRichTextBox
			{
				AcceptsTab = false,
				WordWrap = true,
				Dock = DockStyle.Fill
			};
			toolbar = new RTFBoxToolbar { Dock = DockStyle.Top };
			toolbar.RichTextBox = richTextBox;
			btnOk = new Button { Text = "OK", Dock = DockStyle.Right, AutoSize = true };
			btnCancel = new Button { Text = "Abbrechen", Dock = DockStyle.Right, AutoSize = true };

			buttonBar = new Panel { Dock = DockStyle.Bottom, Height = 26 };
			buttonBar.Controls.Add(btnOk);
			buttonBar.Controls.Add(btnCancel);

			Controls.Add(richTextBox);
			Controls.Add(toolbar);
			Controls.Add(buttonBar);
			Size = new Size(420, 220);

			richTextBox.KeyDown += richTextBox_KeyDown;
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

		/// <summary>
		/// The edited text as RTF. Plain text is accepted when set and kept as the text.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Rtf
		{
			get { return richTextBox.Rtf; }
			set
			{
				if (string.IsNullOrEmpty(value))
					richTextBox.Clear();
				else if (value.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal))
					richTextBox.Rtf = value;
				else
					richTextBox.Text = value;
			}
		}

		/// <summary>
		/// The rich text box being edited, for derived fields that insert text.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected RichTextBox RichTextBox
		{
			get { return richTextBox; }
		}

		/// <summary>
		/// The bar at the bottom holding OK and Cancel; derived fields add their own tools to it.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected Panel ButtonBar
		{
			get { return buttonBar; }
		}

		private void RequestClose(bool cancelled)
		{
			Cancelled = cancelled;
			CloseRequested?.Invoke(this, EventArgs.Empty);
		}

		private void richTextBox_KeyDown(object sender, KeyEventArgs e)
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
			richTextBox.Focus();
		}
	}
}
