using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Special.Special.Clipboard
{
	/// <summary>
	/// "Inhalte einfügen": lists the formats of the clipboard data that a registered
	/// <see cref="IClipboardFormat"/> can insert, with their descriptions, and lets the user pick
	/// one. The list is filled when the dialog is shown.
	/// </summary>
	public class DlgChooseClipboardFormat : Form
	{
		private readonly ListBox m_list;
		private readonly Button m_ok;
		private readonly Button m_cancel;

		private class FormatItem
		{
			public string Format;
			public string Description;

			public override string ToString() => Description;
		}

		public DlgChooseClipboardFormat()
		{
			Text = "Inhalte einfügen";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(360, 260);

			m_list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
			m_list.DoubleClick += (s, e) => { if (m_list.SelectedItem != null) { DialogResult = DialogResult.OK; Close(); } };
			m_list.SelectedIndexChanged += (s, e) => m_ok.Enabled = m_list.SelectedItem != null;

			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			m_cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
			m_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
			buttons.Controls.Add(m_cancel);
			buttons.Controls.Add(m_ok);

			Controls.Add(m_list);
			Controls.Add(buttons);
			AcceptButton = m_ok;
			CancelButton = m_cancel;
		}

		/// <summary>
		/// Handed to the clipboard formats while they are asked.
		/// </summary>
		public IServiceProvider ServiceProvider { get; set; }

		/// <summary>
		/// The clipboard data whose formats are offered.
		/// </summary>
		public IDataObject DataObject { get; set; }

		/// <summary>
		/// The format chosen (a name of <see cref="IDataObject.GetFormats()"/>); null when none.
		/// </summary>
		public string SelectedFormat
		{
			get { return (m_list.SelectedItem as FormatItem)?.Format; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			FillList();
		}

		private void FillList()
		{
			m_list.Items.Clear();
			if (DataObject == null)
				return;
			foreach (string format in DataObject.GetFormats())
			{
				IClipboardFormat cf = ClipboardFormatProvider.GetClipboardFormat(ServiceProvider, format, DataObject);
				if (cf == null)
					continue;
				string description = cf.GetFormatDescription(format, DataObject);
				m_list.Items.Add(new FormatItem { Format = format, Description = string.IsNullOrEmpty(description) ? format : description });
			}
			if (m_list.Items.Count > 0)
				m_list.SelectedIndex = 0;
		}
	}
}
