using System;
using System.Windows.Forms;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Winforms.MapBrowserControls;

namespace BriveVik.Maps.Providers.Winforms.Dialogs
{
	/// <summary>
	/// Lets the user pick a map layer (Ebene) from the maps found on the search path. The
	/// connection string of the chosen layer is in SelectedEbenen.
	/// </summary>
	public class DlgSelectEbene : Form
	{
		private readonly MapSelectionTree m_tree;
		private readonly Button m_ok;
		private readonly Button m_cancel;

		public DlgSelectEbene()
		{
			m_tree = new MapSelectionTree { Dock = DockStyle.Fill };
			m_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
			m_cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };

			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.Add(m_cancel);
			buttons.Controls.Add(m_ok);

			Text = "Ebene auswählen";
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;
			ClientSize = new System.Drawing.Size(420, 480);
			Controls.Add(m_tree);
			Controls.Add(buttons);
			AcceptButton = m_ok;
			CancelButton = m_cancel;

			m_ok.Enabled = false;
			m_tree.AfterSelect += (s, e) => m_ok.Enabled = SelectedEbenen.Length > 0;
			m_tree.NodeMouseDoubleClick += (s, e) =>
			{
				if (SelectedEbenen.Length > 0)
				{
					DialogResult = DialogResult.OK;
				}
			};
		}

		/// <summary>
		/// Needed by the tree to browse the maps.
		/// </summary>
		public IServiceProvider ServiceProvider
		{
			get { return m_tree.ServiceProvider; }
			set { m_tree.ServiceProvider = value; }
		}

		public Func<IBrowseContext> BrowseContextFactory
		{
			get { return m_tree.BrowseContextFactory; }
			set { m_tree.BrowseContextFactory = value; }
		}

		/// <summary>
		/// Connection strings of the chosen layers; empty when nothing (or a folder) is selected.
		/// </summary>
		public string[] SelectedEbenen
		{
			get { return m_tree.GetSelectedEbenen(); }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			m_tree.Fill();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			m_tree.CancelFill();
			base.OnFormClosed(e);
		}
	}
}
