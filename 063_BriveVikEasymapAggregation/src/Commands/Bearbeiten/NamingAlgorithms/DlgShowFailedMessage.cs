using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.NamingAlgorithms
{
	/// <summary>
	/// Zeigt nach dem Benennen die Elemente, die keinen Namen bekommen haben: eine fette Überschrift
	/// (<see cref="Title"/>) und darunter die Liste (<see cref="Description"/>) in einem schreibgeschützten Textfeld.
	/// </summary>
	public class DlgShowFailedMessage : Form
	{
		private readonly Label labelTitle;
		private readonly TextBox textDescription;
		private readonly Button btnOk;

		public DlgShowFailedMessage()
		{
			SuspendLayout();
			labelTitle = new Label();
			labelTitle.AutoSize = false;
			labelTitle.Dock = DockStyle.Top;
			labelTitle.Height = 40;
			labelTitle.Padding = new Padding(8, 8, 8, 0);
			labelTitle.Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Bold);

			textDescription = new TextBox();
			textDescription.Multiline = true;
			textDescription.ReadOnly = true;
			textDescription.ScrollBars = ScrollBars.Vertical;
			textDescription.Dock = DockStyle.Fill;

			btnOk = new Button();
			btnOk.Text = "OK";
			btnOk.DialogResult = DialogResult.OK;
			btnOk.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;

			var bottom = new Panel();
			bottom.Dock = DockStyle.Bottom;
			bottom.Height = 40;
			btnOk.Location = new Point(bottom.Width - btnOk.Width - 8, 8);
			bottom.Controls.Add(btnOk);

			var middle = new Panel();
			middle.Dock = DockStyle.Fill;
			middle.Padding = new Padding(8);
			middle.Controls.Add(textDescription);

			Controls.Add(middle);
			Controls.Add(bottom);
			Controls.Add(labelTitle);

			AcceptButton = btnOk;
			CancelButton = btnOk;
			FormBorderStyle = FormBorderStyle.Sizable;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(420, 300);
			ResumeLayout(false);
		}

		/// <summary>Überschrift über der Liste.</summary>
		public string Title
		{
			get { return labelTitle.Text; }
			set { labelTitle.Text = value; }
		}

		/// <summary>Die Liste der nicht benannten Elemente, eine je Zeile.</summary>
		public string Description
		{
			get { return textDescription.Text; }
			set { textDescription.Text = value ?? string.Empty; }
		}
	}
}
