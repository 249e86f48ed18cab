/*
 * Wizard page where the user picks a SQL Server, an authentication mode and a database, and writes
 * each choice straight into the shared SQLServerDataProvider. On activation it snapshots the
 * provider as XML so that Cancel can roll back every change, shows the provider's current server
 * and database, then replays the last server and database saved in the registry. Handlers that
 * change connection details (server, credentials, mode) empty the database list, so the next
 * drop-down lists databases again with the new settings. m_IgnoreUpdate is set while code fills
 * controls, so the control event handlers do not write back into the provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Sql;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.Xml;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.SQLServerDataProvider
{
	public partial class SQLServerDataProviderPage1 : BriveVik.Common.Controls.Wizard.WizardPage
	{
		/// <summary>
		/// Must be a SQLServerDataProvider, because every handler casts it to that type.
		/// </summary>
		private IDataProvider m_Provider;
		/// <summary>
		/// XML snapshot of the provider taken in PageActivating and read back in CancelPressed.
		/// </summary>
		private string m_SavedXML;
		/// <summary>
		/// While true, the control event handlers return at once, so setting control values from
		/// code does not change the provider or trigger reloads.
		/// </summary>
		private bool m_IgnoreUpdate;

		public SQLServerDataProviderPage1()
		{
			InitializeComponent();

			this.CaptionXamlImageDefinition = Properties.Resources.SQLDB;
		}

		public IDataProvider Provider
		{
			get { return m_Provider; }
			set { this.m_Provider = value; }
		}

		private void SQLServerDataProviderPage1_PageActivating(object sender, EventArgs e)
		{
			using (new WaitCursor())
			{
				SQLServerDataProvider provider = (SQLServerDataProvider)Provider;

				// The provider's XML is wrapped in a "prv" element after the document start;
				// CancelPressed reads past the same two nodes before calling ReadXml.
				StringWriter stringWriter = new StringWriter();
				LTXmlTextWriter writer = new LTXmlTextWriter(stringWriter);
				writer.WriteStartDocument();
				writer.WriteStartElement("prv");
				Provider.WriteXml(writer);
				writer.Close();
				m_SavedXML = stringWriter.ToString();
				stringWriter.Close();

				// Guards the combo Text changes below so cmbServers_SelectedIndexChanged does not
				// set ServerName and query databases.
				m_IgnoreUpdate = true;
				if (provider.ServerName != null)
				{
					// A value missing from the list is added first so the combo can show it as an
					// existing entry.
					if (!this.cmbServers.Items.Contains(provider.ServerName))
						this.cmbServers.Items.Add(provider.ServerName);
					this.cmbServers.Text = provider.ServerName;
				}
				if (provider.DatabaseName != null)
				{
					if (!this.cmbDatabases.Items.Contains(provider.DatabaseName))
						this.cmbDatabases.Items.Add(provider.DatabaseName);
					this.cmbDatabases.Text = provider.DatabaseName;
				}
				m_IgnoreUpdate = false;
				this.cmbServers.Focus();
				// Runs after the guard is cleared, so the registry's last server and database go
				// through the normal handlers and can replace the values just shown.
				RestoreLastSettings();
				ValidatePage(false);
			}
		}

		/// <summary>
		/// Copies the provider's authentication settings back into the controls under the guard,
		/// then allows Next only with a server, a database name and an entry selected in
		/// cmbDatabases.
		/// </summary>
		private void SQLServerDataProviderPage1_ValidatingPage(object sender, CancelEventArgs e)
		{
			if (m_IgnoreUpdate)
				return;

			m_IgnoreUpdate = true;
			SQLServerDataProvider provider = (SQLServerDataProvider)Provider;

			this.radioWindows.Checked = provider.UseWindowsAuthentication;
			this.radioSQL.Checked = !provider.UseWindowsAuthentication;
			this.txtPassword.Text = provider.UserPassword;
			this.txtUsername.Text = provider.UserName;
			this.groupUserData.Enabled= this.radioSQL.Checked;

			// A database name typed or restored without a selected list entry (SelectedIndex -1)
			// keeps Next disabled.
			this.CanNext = !string.IsNullOrEmpty(provider.ServerName) && !string.IsNullOrEmpty(provider.DatabaseName) && this.cmbDatabases.SelectedIndex >= 0;

			m_IgnoreUpdate = false;
		}

		private void radioSQL_CheckedChanged(object sender, EventArgs e)
		{
			if (m_IgnoreUpdate)
				return;

			SQLServerDataProvider provider = (SQLServerDataProvider)Provider;
			// Each radio handler sets the other radio as well; the database list is emptied
			// because it was fetched with the previous authentication mode.
			provider.UseWindowsAuthentication= !this.radioSQL.Checked;
			this.radioWindows.Checked = !this.radioSQL.Checked;
			this.cmbDatabases.Items.Clear();
			ValidatePage(false);
		}

		private void radioWindows_CheckedChanged(object sender, EventArgs e)
		{
			if (m_IgnoreUpdate)
				return;

			SQLServerDataProvider provider = (SQLServerDataProvider)Provider;
			provider.UseWindowsAuthentication = this.radioWindows.Checked;
			this.radioSQL.Checked = !this.radioWindows.Checked;
			this.cmbDatabases.Items.Clear();
			ValidatePage(false);
		}

		private void FillDatabaseList()
		{
			SQLServerDataProvider provider = (SQLServerDataProvider)Provider;
			// Emptied before the early return, so an empty server name also leaves an empty list;
			// if GetDatabases throws, the list stays empty as well.
			this.cmbDatabases.Items.Clear();
			if (string.IsNullOrEmpty(provider.ServerName))
				return;
			List<string> list = provider.GetDatabases();
			foreach (string name in list)
			{
				this.cmbDatabases.Items.Add(name);
			}
			// Saved only after the database list was fetched without an exception, so an
			// unreachable server is not remembered.
			Registry.Default.WriteValue(Provider.GetType().FullName, "LastMssqlServer", provider.ServerName);
		}

		private void cmbServers_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_IgnoreUpdate)
				return;

			using (new WaitCursor())
			{
				SQLServerDataProvider provider = (SQLServerDataProvider)Provider;
				// Selecting the same server again only revalidates and keeps the current database
				// list.
				if (provider.ServerName == this.cmbServers.Text)
				{
					ValidatePage(false);
					return;
				}
				provider.ServerName = this.cmbServers.Text;

				try
				{
					// Errors are swallowed here; the emptied database list then shows that the
					// server could not be listed.
					FillDatabaseList();
				}
				catch { }
				ValidatePage(false);
			}
		}

		private void cmbServers_DropDown(object sender, EventArgs e)
		{
			// Network enumeration runs only while the list is empty; btnRefresh_Click empties it
			// to force a new scan.
			if (this.cmbServers.Items.Count > 0)
				return;

			using (new WaitCursor())
			{
				SqlDataSourceEnumerator instance = SqlDataSourceEnumerator.Instance;
				DataTable table = instance.GetDataSources();

				this.cmbServers.Items.Clear();

				foreach (DataRow row in table.Rows)
				{
					string servername = row["ServerName"].ToString();
					string instancename = row["InstanceName"].ToString();
					string server = servername;
					// A named instance is joined with a backslash, for example ServerName "HOST"
					// and InstanceName "INST" give "HOST\INST"; a default instance gives just
					// "HOST".
					if (instancename != "")
					{
						server = server + @"\" + instancename;
					}
					this.cmbServers.Items.Add(server);
				}

				this.cmbDatabases.SelectedIndex = -1;
			}
			this.cmbServers.Cursor = Cursors.Default;
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			cmbServers.Items.Clear();
			cmbServers_DropDown(null, null);
		}

		private void cmbDatabases_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_IgnoreUpdate)
				return;

			SQLServerDataProvider provider = (SQLServerDataProvider)Provider;
			try
			{
				// Reading TableNames makes the provider use the chosen database; if that or
				// setting DatabaseName throws, the catch clears the choice and the registry write
				// is skipped.
				provider.DatabaseName = this.cmbDatabases.Text;
				List<string> tableList = provider.TableNames;
				Registry.Default.WriteValue(Provider.GetType().FullName, "LastMssqlDatabase", provider.DatabaseName);
			}
			catch (Exception ex)
			{
				this.cmbDatabases.Text = string.Empty;
				provider.DatabaseName = string.Empty;
				TraceHelper.DisplayError(this.ToIWindow(), ex);
			}
			ValidatePage(false);
		}

		private void cmbDatabases_DropDown(object sender, EventArgs e)
		{
			// Fills the list only when it is empty, which happens after a server, credential or
			// mode change.
			if (this.cmbDatabases.Items.Count == 0)
			{
				try
				{
					FillDatabaseList();
				}
				catch (Exception ex)
				{
					TraceHelper.DisplayError(this.ToIWindow(), ex);
				}
			}
		}

		private void txtUsername_TextChanged(object sender, EventArgs e)
		{
			if (m_IgnoreUpdate)
				return;

			// Both text boxes share this handler, so either change copies both values into the
			// provider.
			SQLServerDataProvider provider = (SQLServerDataProvider)Provider;
			provider.UserName = this.txtUsername.Text;
			provider.UserPassword = this.txtPassword.Text;
			this.cmbDatabases.Items.Clear();
		}

		private void SQLServerDataProviderPage1_CancelPressed(object sender, CancelEventArgs e)
		{
			// Rolls the provider back to the state captured when the page was activated, undoing
			// every change made on this page.
			StringReader stringReader = new StringReader(m_SavedXML);
			using (EvtaRix reader = new EvtaRix(stringReader))
			{
				reader.WhitespaceHandling = WhitespaceHandling.None;
				reader.Read();
				reader.Read();
				Provider.ReadXml(reader);
			}
			stringReader.Close();
		}

		private void cmbServers_Validated(object sender, EventArgs e)
		{
			// Validation and the Enter key both reuse the selection handler, so a typed server
			// name is taken up like one picked from the list.
			cmbServers_SelectedIndexChanged(sender, e);
		}

		private void cmbServers_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				cmbServers_Validated(sender, e);
		}

		/// <summary>
		/// Any failure is swallowed, so a stale registry entry only leaves the page without a
		/// restored selection.
		/// </summary>
		private void RestoreLastSettings()
		{
			string server = Registry.Default.ReadValue(this.Provider.GetType().FullName, "LastMssqlServer", string.Empty);
			if (string.IsNullOrEmpty(server))
				return;
			try
			{
				string database = Registry.Default.ReadValue(this.Provider.GetType().FullName, "LastMssqlDatabase", string.Empty);
				this.cmbServers.Text = server;
				// Replays the server choice, which fills the database list when the server differs
				// from the provider's.
				cmbServers_SelectedIndexChanged(null, EventArgs.Empty);
				// Fills the list only if it is still empty, for example when the provider already
				// had this server.
				cmbDatabases_DropDown(null, EventArgs.Empty);
				foreach (object item in this.cmbDatabases.Items)
				{
					// Setting SelectedItem fires cmbDatabases_SelectedIndexChanged, which sets
					// DatabaseName and saves it again.
					if (object.Equals(item, database))
						this.cmbDatabases.SelectedItem = item;
				}
			}
			catch
			{
			}
		}
	}
}
