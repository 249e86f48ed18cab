/*
 * Loads table or view data from a SQL Server database through System.Data.SqlClient, and supplies
 * the connection, command and adapter factories that the SQL base class calls. Server, database
 * and login settings are filled into a connection-string template from resources, and connections
 * come from a pool keyed by the resulting string. Changing the server or the database clears the
 * selections that depend on it, unless XML loading has switched that off, and the setters raise a
 * change notification. Helper queries list databases, tables and views for the wizard pages. The
 * settings are saved to and loaded from XML attributes, with the password stored encrypted.
 */
using Resources = BriveVik.Data.Providers.Properties.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Encryption;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;
using BriveVik.Data.Providers.UI.WinformsPropertyEditors;
using BriveVik.Common;
using DrawingImage = BriveVik.Drawing.IImage;
using LTXmlWriterHelper = BriveVik.Common.Xml.LTXmlWriterHelper;
using XmlReaderDelegate = BriveVik.Common.Xml.XmlReaderDelegate;
using XmlWriterDelegate = BriveVik.Common.Xml.XmlWriterDelegate;
using LTXmlReaderHelper = BriveVik.Common.Xml.LTXmlReaderHelper;

namespace BriveVik.Data.Providers.SQLServerDataProvider
{
	/// <summary>
	/// Der SQLServerDataProvider stellt Möglichkeiten bereit, Daten
	/// aus einer Datenbanktabelle beziehungsweise - ansicht eines MS SQL Servers zu laden.
	/// </summary>
	[Editor(typeof(SQLServerDataProviderEditor), typeof(WinformsPropertyPageEditor))]
	public class SQLServerDataProvider : SQLBasedDataProvider, IExternalResourceDependent, IOffersExtendedDataProviderOptions
	{
		public SQLServerDataProvider()
		{
			Caption = Resources.SQLServerDataProviderCaption;
			// The resource string is a format template, not a finished connection string;
			// GetCurrentConnectionString fills it in from the current settings.
			ConnectionString = Resources.SQLServerDataProviderConnectionString;
		}

		#region IDataProvider Members

		public override string Title
		{
			get { return Resources.SQLServerDataProviderCaption; }
		}

		public override string TableTitle
		{
			get { return Resources.SQLBaseDataProviderTableTitle; }
		}

		public override string Description
		{
			get { return Resources.SQLServerDataProviderDescription; }
		}

		/// <summary>
		/// Method to retrieve the data providers icon.
		/// </summary>
		/// <param name="args">Specifies the size and format of the image</param>
		public override DrawingImage GetIcon(IconProviderArgs args)
		{
			return XamlImage.GetBitmap(Resources.SQLDB, args.Size, args.BackColor, false);
		}

		public override bool CanUseProvider
		{
			get { return true; }
		}

		public override bool CanSerialize
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region ServerName

		private string m_ServerName;

		/// <summary>
		/// Gets or sets the name of the server.
		/// </summary>
		/// <value>The Server Name.</value>
		public string ServerName
		{
			get { return m_ServerName; }
			set
			{
				string old = m_ServerName;
				m_ServerName = value;
				if (m_ServerName != old)
				{
					// The database and table names belong to the previous server, so they are
					// cleared through the fields directly, which leaves only one change
					// notification. ReadXml turns this off so that loaded values survive.
					if (m_AutoChangeProperties)
					{
						m_DatabaseName = null;
						m_TableName = null;
					}
					RaiseSettingsChanged();
				}
			}
		}

		#endregion //ServerName

		#region Database

		private string m_DatabaseName;

		/// <summary>
		/// Gets or sets the name of the database.
		/// </summary>
		/// <value>The name of the database.</value>
		public string DatabaseName
		{
			get { return m_DatabaseName; }
			set
			{
				string old = m_DatabaseName;
				m_DatabaseName = value;
				if (m_DatabaseName != old)
				{
					// Only the table depends on the database; the server is kept.
					if (m_AutoChangeProperties)
					{
						m_TableName = null;
					}
					RaiseSettingsChanged();
				}
			}
		}

		#endregion //Database

		#region Anmelden am Server

		private bool m_UseWindowsAuthentication = true;

		public bool UseWindowsAuthentication
		{
			get { return m_UseWindowsAuthentication; }
			set
			{
				// Unlike the server and database setters, this setter and the login setters raise
				// the notification even when the value has not changed.
				m_UseWindowsAuthentication = value;
				RaiseSettingsChanged();
			}
		}

		private string m_UserName = "Admin";

		public string UserName
		{
			get { return m_UserName; }
			set
			{
				m_UserName = value;
				RaiseSettingsChanged();
			}
		}

		private string m_UserPassword;

		public string UserPassword
		{
			get { return m_UserPassword; }
			set
			{
				m_UserPassword = value;
				RaiseSettingsChanged();
			}
		}
		#endregion Anmelden am Server

		/// <summary>
		/// Eine für DataAdapter, DataReader, DataConnection kompatible ConnectionsString generieren.
		/// </summary>
		public string GetCurrentConnectionString(string dbname)
		{
			// The template arguments are {0} server, {1} database, {2} the literal True or False
			// for Windows authentication, {3} user and {4} password; a null argument formats as
			// empty text.
			string connStr = string.Format(ConnectionString, ServerName, dbname,
				UseWindowsAuthentication ? "True" : "False", UserName, UserPassword);
			// The timeout goes in through a literal [timeout] token rather than a format index,
			// and is replaced after formatting.
			connStr = connStr.Replace("[timeout]", ConnectionTimeout.ToString());
			return connStr;
		}

		protected virtual IDbConnection GetConnection(string dbname)
		{
			string connStr = GetCurrentConnectionString(dbname);
			// The full connection string is passed as the pool key, and the lambda builds a new
			// SqlConnection from it when the pool needs one.
			SqlConnection con = GetConnectionFromPool(connStr, () =>
				{
					return new SqlConnection(connStr);
				});
			return con;
		}

		#region SQLBasedDataProvider

		protected override IDbConnection GetConnection()
		{
			// Uses the currently selected DatabaseName, while GetDatabases passes the system
			// database explicitly.
			return GetConnection(DatabaseName);
		}

		protected override void PatchConnection(IDbConnection con)
		{
			// SET ARITHABORT ON makes SQL Server end a query on arithmetic overflow or division by
			// zero; the cast means this only works with a SqlConnection.
			SqlCommand cmd = new SqlCommand("SET ARITHABORT ON", (SqlConnection)con);
			cmd.CommandTimeout = CommandTimeout;
			cmd.ExecuteNonQuery();
		}

		protected override IDbCommand GetCommand(string sql, IDbConnection conn)
		{
			SqlCommand cmd = new SqlCommand(sql, (SqlConnection)conn);
			// Each factory here applies CommandTimeout, since a new SqlCommand otherwise keeps its
			// own default.
			cmd.CommandTimeout = CommandTimeout;
			return cmd;
		}

		protected override DbDataAdapter GetDataAdapter(string sql, IDbConnection conn)
		{
			SqlDataAdapter adapter = new SqlDataAdapter(sql, (SqlConnection)conn);
			adapter.SelectCommand.CommandTimeout = CommandTimeout;
			return adapter;
		}

		#endregion SQLBasedDataProvider

		#region Server / Database

		///<summary>
		///    Holt verfügbare Datenbanken vom Server.
		///</summary>
		public List<string> GetDatabases()
		{
			// Connects to the master database whatever DatabaseName holds, so the list can be
			// fetched before any database is chosen; names come back ordered by database id.
			SqlConnection conn = (SqlConnection)GetConnection("Master");
			SqlCommand cmd = new SqlCommand("SELECT [name] as DATABASE_NAME FROM SysDatabases WHERE [mode]=0 ORDER BY [dbid]", conn);
			cmd.CommandType = CommandType.Text;
			SqlDataAdapter da = new SqlDataAdapter(cmd);
			DataTable dbs = new DataTable();
			// Fill opens the connection if it is closed, and closes it again afterwards.
			da.Fill(dbs);
			List<string> dbList = new List<string>();
			foreach (DataRow row in dbs.Rows)
			{
				dbList.Add(row["DATABASE_NAME"].ToString());
			}
			return dbList;
		}

		private DataTable Get_sp_tables()
		{
			// Runs against DatabaseName, so TableNames and ViewNames list the objects of the
			// selected database.
			SqlConnection conn = (SqlConnection)GetConnection();
			SqlCommand cmd = new SqlCommand("sp_tables", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlDataAdapter da = new SqlDataAdapter(cmd);
			DataTable names = new DataTable();
			da.Fill(names);
			return names;
		}

		public List<string> TableNames
		{
			get
			{
				// Each read of this property runs sp_tables again; nothing is cached.
				DataTable names = Get_sp_tables();
				List<string> tableNames = new List<string>();
				foreach (DataRow row in names.Rows)
				{
					string owner = row["TABLE_OWNER"].ToString();
					if (row["TABLE_TYPE"].ToString() == "TABLE")
					{
						string table = row["TABLE_NAME"].ToString();
						// Objects owned by dbo keep their bare name and all others get an owner
						// prefix: owner sales with table Orders gives sales.Orders, while owner
						// dbo gives Orders.
						if (owner != "dbo")
						{
							table = String.Format("{0}.{1}", owner, table);
						}
						tableNames.Add(table);
					}
				}
				return tableNames;
			}
		}

		public List<string> ViewNames
		{
			get
			{
				DataTable names = Get_sp_tables();
				List<string> tableNames = new List<string>();
				foreach (DataRow row in names.Rows)
				{
					string owner = row["TABLE_OWNER"].ToString();
					// Same rules as TableNames, but only rows of type VIEW are kept.
					if (row["TABLE_TYPE"].ToString() == "VIEW")
					{
						string table = row["TABLE_NAME"].ToString();
						if (owner != "dbo")
						{
							table = String.Format("{0}.{1}", owner, table);
						}
						tableNames.Add(table);
					}
				}
				return tableNames;
			}
		}

		#endregion Server / Database

		private List<WizardPage> m_WizardPages;

		#region PropertyPages

		public override List<WizardPage> PropertyPages
		{
			get
			{
				// The pages are built on the first read, and later reads return the same list.
				if (m_WizardPages == null)
				{
					m_WizardPages = new List<WizardPage>();
					SQLServerDataProviderPage1 page1 = new SQLServerDataProviderPage1();
					page1.Provider = this;
					m_WizardPages.Add(page1);
					SQLServerDataProviderPage2 page2 = new SQLServerDataProviderPage2();
					page2.Provider = this;
					m_WizardPages.Add(page2);
					// The order and filter pages are only assigned to PageOrder and PageFilter;
					// they are not added to the returned list.
					if (GlobalConfig.DebugFeatures)
					{
						PageOrder = new SQLServerDataProviderPage3();
						PageOrder.Provider = this;
						PageFilter = new PageChooseFilter();
						PageFilter.Provider = this;
					}
				}
				return m_WizardPages;
			}
		}

		#endregion PropertyPages

		#region OrderBy / Filter

		public bool SupportsOrdering
		{
			get { return true; }
		}

		public bool SupportsFiltering
		{
			get { return true; }
		}

		protected override string BuildPreviewSQLStatement()
		{
			// The clause fragments are themselves format strings whose placeholder index differs
			// between the preview ({3}) and the full statement ({2}). If you change an index, it
			// has to match the argument order that the matching base builder uses.
			return BuildPreviewSQLStatement(Resources.SQLServerDataProviderPreviewSQL, " ORDER BY {3}", " WHERE {3}");
		}

		protected override string BuildSQLStatement()
		{
			return BuildSQLStatement(Resources.SQLServerDataProviderDefaultSQL, " ORDER BY {2}", " WHERE {2}");
		}
		#endregion OrderBy / Filter

		#region XmlSerialize

		/// <summary>
		/// Generates an object from its XML representation.
		/// </summary>
		/// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized. </param>
		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);
			// Turning off auto-clearing stops the ServerName setter from wiping the DatabaseName
			// read just after it; the finally block restores the flag even when reading throws.
			m_AutoChangeProperties = false;
			try
			{
				// Each attribute falls back to the current value when it is absent.
				ServerName = xr.GetAttribute("ServerName", ServerName);
				DatabaseName = xr.GetAttribute("DatabaseName", DatabaseName);
				UseWindowsAuthentication = xr.GetAttribute("UseWindowsAuthentication", UseWindowsAuthentication);
				UserName = xr.GetAttribute("UserName", UserName);
				string pw = xr.GetAttribute("UserPassword", UserPassword);
				// A non-empty plain UserPassword attribute wins; otherwise the encrypted Password
				// attribute, which WriteXml produces, is decrypted.
				if (!string.IsNullOrEmpty(pw))
				{
					UserPassword = pw;
				}
				else
				{
					try
					{
						UserPassword = BriveVik.Common.Encryption.SimpleEncryption.Decrypt(xr.GetAttribute("Password", null), "ENCRYPTION_PASSWORD_PLACEHOLDER", "SQLServerProvider", FormattingOptions.None, System.Text.Encoding.Unicode);
					}
					catch (Exception exc)
					{
						// A failed decryption is traced and reported, and loading continues with
						// the password left unchanged.
						TraceHelper.TraceAndReportError(exc, true, true);
					}
				}
				OrderBy = xr.GetAttribute("OrderByString", OrderBy);
				FilterExpression = xr.GetAttribute("FilterExpression", FilterExpression);
				// Child elements are passed to the base class only after all attributes have been
				// read.
				xr.ReadElements(base.ReadXml);
			}
			finally
			{
				m_AutoChangeProperties = true;
			}
		}

		/// <summary>
		/// Converts an object into its XML representation.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized. </param>
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper xw = new LTXmlWriterHelper(writer);
			xw.WriteAttributeString("ServerName", ServerName);
			xw.WriteAttributeString("DatabaseName", DatabaseName);
			xw.WriteAttributeString("UseWindowsAuthentication", UseWindowsAuthentication);
			xw.WriteAttributeString("UserName", UserName);
			// Only the encrypted Password attribute is written, never a plain UserPassword one, so
			// a saved file reloads through the decryption branch.
			xw.WriteAttributeString("Password", BriveVik.Common.Encryption.SimpleEncryption.Encrypt(UserPassword, "ENCRYPTION_PASSWORD_PLACEHOLDER", "SQLServerProvider", FormattingOptions.None, System.Text.Encoding.Unicode));
			xw.WriteAttributeString("OrderByString", OrderBy);
			xw.WriteAttributeString("FilterExpression", FilterExpression);
			// The attributes must be written before the base class writes child content, since an
			// XmlWriter cannot add attributes after element content.
			xw.WriteBaseClass(base.WriteXml);
		}
		#endregion XmlSerialize

		#region external Resources

		IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
		{
			// Yields one connection resource naming the server, or an empty sequence when no
			// server is set; as an iterator, it runs only when it is enumerated.
			if (!string.IsNullOrEmpty(this.ServerName))
			{
				yield return new ExternalConnectionResource(Resources.SQLServerDataProviderCaption, this.ServerName);
			}
		}
		#endregion external Resources
	}
}
