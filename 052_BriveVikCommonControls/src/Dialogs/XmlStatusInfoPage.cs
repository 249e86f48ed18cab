/*
 * A wizard page that shows status messages in a three-column list, with a read-only box below it
 * for the full text of the selected entry. The list is rebuilt from `XmlStatusInfoList` when the
 * page is activated, and when it becomes visible while the shown row count differs from the list.
 * Each row keeps its entry in `Tag`, and the selection handler reads it back from there.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Xml;

namespace BriveVik.Common.Controls.Dialogs
{
	/// <summary>
	/// Lists the messages collected while reading a document (errors, warnings, notes). The
	/// caller fills <see cref="XmlStatusInfoList"/> before the page is shown; selecting an entry
	/// shows its full text below.
	/// </summary>
	public class XmlStatusInfoPage : WizardPage
	{
		private readonly List<XmlStatusInfo> m_list = new List<XmlStatusInfo>();
		private readonly ListView listView;
		private readonly TextBox textBoxDetails;

		public XmlStatusInfoPage()
		{
			listView = new ListView
			{
				Dock = DockStyle.Fill,
				View = View.Details,
				FullRowSelect = true,
				MultiSelect = false,
				HideSelection = false,
			};
			listView.Columns.Add("Art", 90);
			listView.Columns.Add("Titel", 160);
			listView.Columns.Add("Meldung", 300);
			listView.SelectedIndexChanged += listView_SelectedIndexChanged;

			textBoxDetails = new TextBox
			{
				Dock = DockStyle.Bottom,
				Height = 80,
				Multiline = true,
				ReadOnly = true,
				ScrollBars = ScrollBars.Vertical,
			};

			// Docking is done in reverse order of the collection, so the text box added last takes
			// the bottom strip first and the list view fills what remains.
			Controls.Add(listView);
			Controls.Add(textBoxDetails);
			Caption = "Meldungen";
			Size = new System.Drawing.Size(560, 320);
		}

		public List<XmlStatusInfo> XmlStatusInfoList
		{
			get { return m_list; }
		}

		private static string GetTypeText(XmlStatusInfoType type)
		{
			switch (type)
			{
				case XmlStatusInfoType.Error:
					return "Fehler";
				case XmlStatusInfoType.Warning:
					return "Warnung";
				case XmlStatusInfoType.Information:
					return "Information";
				default:
					return "Meldung";
			}
		}

		private void FillList()
		{
			listView.BeginUpdate();
			try
			{
				listView.Items.Clear();
				foreach (var info in m_list)
				{
					var item = new ListViewItem(GetTypeText(info.XmlStatusInfoType));
					// Null titles and messages become empty cells.
					item.SubItems.Add(info.Title ?? string.Empty);
					item.SubItems.Add(info.Message ?? string.Empty);
					item.Tag = info;
					listView.Items.Add(item);
				}
			}
			finally
			{
				listView.EndUpdate();
			}
			// Rebuilding drops the selection, so the details box is cleared to match.
			textBoxDetails.Text = string.Empty;
		}

		protected override void OnPageActivating()
		{
			base.OnPageActivating();
			FillList();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Covers a page shown without activation. Example: the list holds 3 entries while the
			// view still shows 0 rows, so the view is rebuilt.
			if (Visible && listView.Items.Count != m_list.Count)
				FillList();
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (listView.SelectedItems.Count == 0)
			{
				textBoxDetails.Text = string.Empty;
				return;
			}
			var info = (XmlStatusInfo)listView.SelectedItems[0].Tag;
			string text = info.Message ?? string.Empty;
			// An attached exception adds its message on a new line below the entry's own message.
			if (info.Exception != null)
				text += Environment.NewLine + info.Exception.Message;
			textBoxDetails.Text = text;
		}
	}
}
