using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Encryption;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Oracle.UI;
using BriveVik.Drawing;
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Text;
using BriveVik.Common.Xml;
using System.Xml;
using Oracle.DataAccess.Client;
using System.Windows.Forms;

namespace BriveVik.Data.Providers.Oracle
{
   /// <summary>
   /// A provider for a data access to and a Oracle database
   /// </summary>
   [LateProviderCheck]
   [Editor(typeof(OracleDataProviderEditor), typeof(WinformsPropertyPageEditor))]
   public class OracleDataProvider : SQLBasedDataProvider, IExternalResourceDependent, ILateProviderCheck,IOffersExtendedDataProviderOptions
   {
      /// <summary>
      /// Determines which protocol is used when connection to the datase
      /// </summary>
      public enum Protocols
      {
         TCP,
      }

      private static bool s_testedCanUse = false;
      private static bool s_canUse = false;
      private string m_NamedInstance = null;
      private string m_SID = "orcl";
      private string m_ServerName = null;
      private int m_nPort = 1521;
      private Protocols m_protocol = Protocols.TCP;
      private string m_UserName = "SYSTEM";
      private bool m_UseOSAuthentication = false;
      private string m_UserPassword = null;
      private List<WizardPage> m_WizardPages = null;


      /// <summary>
      /// Initializes a new instance of the <see cref="OracleDataProvider"/> class.
      /// </summary>
      public OracleDataProvider()
      {
         Caption = Resources.OracleDatenbank;
      }

      /// <summary>
      /// Gets the title of the Oracle Database Provider.
      /// </summary>
      public override string Title
      {
         get { return Resources.OracleDatenbank; }
      }
      /// <summary>
      /// Gets the title used for a table or query of the Oracle database.
      /// </summary>
      public override string TableTitle
      {
         get { return Resources.OracleTabelleAbfrage; }
      }
      /// <summary>
      /// Gets a short description of the Oracle Database Provider.
      /// </summary>
      public override string Description
      {
         get { return Resources.ProviderDescription; }
      }
      /// <summary>
      /// Gets a bitmap representing a provider instance
      /// </summary>
      /// <param name="args">The arguments stating which size is requested</param>
      /// <returns>A new or cached IImage instance</returns>
      public override IImage GetIcon(IconProviderArgs args)
      {
         return XamlImage.GetBitmap(Resources.Oracle, args.Size, args.BackColor, false);
      }
      /// <summary>
      /// Oracle does not support brackets.
      /// </summary>
      public override bool UseSQLBrackets
      {
         get
         {
            return false;
         }
      }
      /// <summary>
      /// Gets whether or not this provider is available on the running machine.
      /// </summary>
      public override bool CanUseProvider
      {
         get
         {
            if ( s_testedCanUse )
               return s_canUse;
            s_testedCanUse = true;
            try {
               s_canUse = OracleEnvironment.Oracle102OrHigherIsInstalled();
            }
            catch ( Exception ) {
               s_canUse = false;
            }
            return s_canUse;
         }
      }
      /// <summary>
      /// Checks if this provider can be serialized.
      /// </summary>
      public override bool CanSerialize
      {
         get
         {
            return true;
         }
      }
      /// <summary>
      /// Initializes the provider settings with the information about the first
      /// known instance.
      /// </summary>
      /// <returns>Found valid known instance</returns>
      public bool InitWithFirstInstance()
      {
         try {
            List<OracleBrowser.KnownOracleInstance> list = OracleBrowser.KnownOracleInstances;
            if ( list.Count == 0 )
               return false;
            OracleBrowser.KnownOracleInstance i = list[0];
            ServerName = i.ServerName;
            SID = i.ServiceName;
            Port = i.Port;
            NamedInstance = i.InstanceName;
            return true;
         }
         catch {
            return false;
         }
      }
      
      /// <summary>
      /// Gets or sets the name of the named instance.
      /// </summary>
      public string NamedInstance
      {
         get { return m_NamedInstance; }
         set
         {
            string old = m_NamedInstance;
            m_NamedInstance = value;
            if ( m_NamedInstance != old ) {
               if ( m_AutoChangeProperties )
                  m_TableName = null;
               RaiseSettingsChanged();
            }
         }
      }

      /// <summary>
      /// Gets or sets the server name or IP Address
      /// </summary>
      public string ServerName
      {
         get { return m_ServerName; }
         set
         {
            string old = m_ServerName;
            m_ServerName = value;
            if ( m_ServerName != old ) {
               if ( m_AutoChangeProperties )
                  m_TableName = null;
               RaiseSettingsChanged();
            }
         }
      }

      /// <summary>
      /// Gets or sets the SID or Service name
      /// </summary>
      public string SID
      {
         get { return m_SID; }
         set
         {
            string old = m_SID;
            m_SID = value;
            if ( m_SID != old ) {
               if ( m_AutoChangeProperties )
                  m_TableName = null;
               RaiseSettingsChanged();
            }
         }
      }

      /// <summary>
      /// Gets or sets the port (only used when no named instance is set).
      /// </summary>
      public int Port
      {
         get { return m_nPort; }
         set
         {
            m_nPort = value;
            RaiseSettingsChanged();
         }
      }

      /// <summary>
      /// Determines the protocol used when connecting to the database.
      /// </summary>
      public Protocols Protocol
      {
         get { return m_protocol; }
         set
         {
            m_protocol = value;
            RaiseSettingsChanged();
         }
      }

      /// <summary>
      /// Gets or sets whether or not the UserName is used or if OS authentication does the authentication.
      /// </summary>
      public bool UseOSAuthentication
      {
         get { return m_UseOSAuthentication; }
         set
         {
            m_UseOSAuthentication = value;
            RaiseSettingsChanged();
         }
      }
      /// <summary>
      /// Gets or sets the user name used when connecting.
      /// </summary>
      public string UserName
      {
         get { return m_UserName; }
         set
         {
            m_UserName = value;
            RaiseSettingsChanged();
         }
      }
      /// <summary>
      /// Gets or sets the password to use.
      /// </summary>
      public string UserPassword
      {
         get { return m_UserPassword; }
         set
         {
            m_UserPassword = value;
            RaiseSettingsChanged();
         }
      }
      /// <summary>
      /// Gets the current connection string to use
      /// </summary>
      public string CurrentConnectionString
      {
         get
         {
            OracleConnectionStringBuilder sb = new OracleConnectionStringBuilder();
            if ( !string.IsNullOrEmpty(NamedInstance) ) {
               sb.DataSource = NamedInstance;
            }
            else
               sb.DataSource = string.Format("(DESCRIPTION=" +
                    "(ADDRESS_LIST=" +
                    "(ADDRESS=(PROTOCOL={0})(HOST={1})(PORT={2})))" +
                    "(CONNECT_DATA=(SERVER=DEDICATED)(SERVICE_NAME={3})))",
                    Protocol.ToString(), ServerName, Port, SID);
            sb.UserID = UseOSAuthentication ? "/" : UserName;
            sb.Password = UserPassword;
            sb.ConnectionTimeout = ConnectionTimeout;
            return sb.ConnectionString;
         }
      }

      /// <summary>
      /// Gets a new connection instance. The connection has not been opened.
      /// </summary>
      /// <returns></returns>
      protected virtual IDbConnection GetConnection(string dbname)
      {
         string connStr = CurrentConnectionString;

         return GetConnectionFromPool<OracleConnection>(connStr, () => { return new OracleConnection(connStr); });
      }
      /// <summary>
      /// Gets a new connection instance. The connection has not been opened.
      /// </summary>
      /// <returns></returns>
      protected override IDbConnection GetConnection()
      {
         IDbConnection cn = GetConnection(SID);
         return cn;
      }
      /// <summary>
      /// Gets a new command for the given sql using the given connection
      /// </summary>
      /// <param name="sql">The command string</param>
      /// <param name="conn">The open connection</param>
      /// <returns>A command object</returns>
      protected override IDbCommand GetCommand(string sql, IDbConnection conn)
      {
         OracleCommand cmd = new OracleCommand(sql, (OracleConnection)conn);
         cmd.CommandTimeout = CommandTimeout;
         return cmd;
      }
      /// <summary>
      /// Gets a new data adapter.
      /// </summary>
      /// <param name="sql">The command string</param>
      /// <param name="conn">The open connection</param>
      /// <returns>A data adapter</returns>
      protected override System.Data.Common.DbDataAdapter GetDataAdapter(string sql, IDbConnection conn)
      {
         OracleDataAdapter da = new OracleDataAdapter(sql, (OracleConnection)conn);
         da.SelectCommand.CommandTimeout = CommandTimeout;
         return da;
      }

      /// <summary>
      /// Gets a list of all tables available in the database
      /// </summary>
      public List<string> TableNames
      {
         get
         {
            OracleConnection cn = (OracleConnection)GetConnection();
            cn.Open();
            try {
               DataTable tbl = cn.GetSchema("Tables");
               List<string> lst = new List<string>();
               bool useOwner = tbl.Columns.Contains("OWNER");
               foreach ( DataRow row in tbl.Rows ) {
                  if ( (string)row["TYPE"] == "System" )
                     continue;
                  string tableName = row["TABLE_NAME"].ToString();
                  if ( useOwner ) {
                     string owner = row["OWNER"].ToString();
                     if ( !string.IsNullOrEmpty(owner) )
                        tableName = string.Format("{0}.{1}", owner, tableName);
                  }
                  lst.Add(tableName);
               }
               return lst;
            }
            finally {
               cn.Close();
            }
         }
      }

      /// <summary>
      /// Gets a list of all views available in the database
      /// </summary>
      public List<string> ViewNames
      {
         get
         {
            OracleConnection cn = (OracleConnection)GetConnection();
            cn.Open();
            try {
               DataTable tbl = cn.GetSchema("Views");
               List<string> lst = new List<string>();
               bool useOwner = tbl.Columns.Contains("OWNER");
               foreach ( DataRow row in tbl.Rows ) {
                  string viewName = row["VIEW_NAME"].ToString();
                  if ( useOwner ) {
                     string owner = row["OWNER"].ToString();
                     if ( !string.IsNullOrEmpty(owner) )
                        viewName = string.Format("{0}.{1}", owner, viewName);
                  }
                  lst.Add(viewName);
               }
               return lst;
            }
            finally {
               cn.Close();
            }
         }
      }

      /// <summary>
      /// Gets the Provider's pages for the wizard.
      /// </summary>
      public override List<WizardPage> PropertyPages
      {
         get
         {
            if ( m_WizardPages == null ) {
               m_WizardPages = new List<WizardPage>();
               OracleDataProviderPage1 page1 = new OracleDataProviderPage1();
               page1.Provider = this;
               m_WizardPages.Add(page1);
               OracleDataProviderPage2 page2 = new OracleDataProviderPage2();
               page2.Provider = this;
               m_WizardPages.Add(page2);
               if ( GlobalConfig.DebugFeatures ) {
                  this.PageOrder = new OracleDataProviderPage3();
                  this.PageOrder.Provider = this;
                  this.PageFilter = new PageChooseFilter();
                  this.PageFilter.Provider = this;
               }

            }
            return m_WizardPages;
         }
      }

      /// <summary>
      /// Indicates whether or not the implementing provider support ordering
      /// </summary>
      public bool SupportsOrdering
      {
         get { return true; }
      }

      /// <summary>
      /// Indicates whether or not the implementing provider support filtering/searching the data.
      /// </summary>
      public bool SupportsFiltering
      {
         get { return true; }
      }

      /// <summary>
      /// Builds the flushing SQL Statement for retrieving preview records fast.
      /// </summary>
      /// <returns>The complete, prepared statement or NULL if nothing must be selected.</returns>
      /// <remarks> May raise an exception if DataSource, TableName or SelectedFields are not set (null).</remarks>
      protected override string BuildPreviewSQLStatement()
      {
         return BuildPreviewSQLStatement("SELECT {1} FROM {0} WHERE ROWNUM<{2}", " ORDER BY {3}", " WHERE {3}");
      }

      /// <summary>
      /// Builds the flushing SQL Statement for retrieving the records.
      /// </summary>
      /// <returns></returns>
      /// <remarks> May raise an exception if DataSource, TableName or SelectedFields are not set (null).</remarks>
      protected override string BuildSQLStatement()
      {
         return BuildSQLStatement("SELECT {1} FROM {0}", " ORDER BY {2}", " WHERE {2}");
      }

      /// <summary>
      /// Fills this instance with the xml read by the given <see cref="XmlReader"/>.
      /// The reader's current node is the <c>DataSource</c> element.
      /// </summary>
      /// <param name="reader">The reader to read from.</param>
      public override void ReadXml(XmlReader reader)
      {
         LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
         m_AutoChangeProperties = false;
         try {
            NamedInstance = helper.GetAttribute("NamedInstance", NamedInstance);
            ServerName = helper.GetAttribute("ServerName", ServerName);
            SID = helper.GetAttribute("DatabaseName", SID);
            Port = helper.GetAttribute("Port", Port);
            Protocol = helper.GetEnumValue<Protocols>("Protocol", Protocol);
            UserName = helper.GetAttribute("UserName", UserName);

            // legacy conversion:
            string newkey = helper.GetAttribute("UserPassword", UserPassword);
            if ( !string.IsNullOrEmpty(newkey) )
               UserPassword = newkey;
            else {
               try {
                  UserPassword = SimpleEncryption.Decrypt(helper.GetAttribute("Password", null), "<encryption-key>", "OracleProvider", FormattingOptions.None, Encoding.Unicode);
               }
               catch ( Exception ex ) {
                  ex.TraceAndReportError(true);
               }
            }


            OrderBy = helper.GetAttribute("OrderByString", OrderBy);
            FilterExpression = helper.GetAttribute("FilterExpression", FilterExpression);

            helper.ReadElements(base.ReadXml);
         }
         finally {
            m_AutoChangeProperties = true;
         }
      }

      /// <summary>
      /// Writes this instance to the given <paramref name="writer" />.
      /// </summary>
      /// <param name="writer">The writer.</param>
      public override void WriteXml(XmlWriter writer)
      {
         LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
         helper.WriteAttributeString("NamedInstance", NamedInstance);
         helper.WriteAttributeString("ServerName", ServerName);
         helper.WriteAttributeString("DatabaseName", SID);
         helper.WriteAttributeString("Port", Port);
         helper.WriteEnumValue<Protocols>("Protocol", Protocol);
         helper.WriteAttributeString("UserName", UserName);
         helper.WriteAttributeString("Password", SimpleEncryption.Encrypt(UserPassword, "<encryption-key>", "OracleProvider", FormattingOptions.None, Encoding.Unicode));
         helper.WriteAttributeString("OrderByString", OrderBy);
         helper.WriteAttributeString("FilterExpression", FilterExpression);
         helper.WriteBaseClass(base.WriteXml);
      }

      IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
      {
         string detail = Resources.OracleDatenbank;
         if ( !string.IsNullOrEmpty(NamedInstance) )
            detail = string.Format(Resources.FmtOracleDatenbank1, NamedInstance);
         else if ( !string.IsNullOrEmpty(ServerName) && !string.IsNullOrEmpty(SID) )
            detail = string.Format(Resources.FmtOracleDatenbank2, ServerName, SID);
         yield return new ExternalGenericResource(Resources.OracleDatenbank, detail);
      }

      /// <summary>
      /// Let's the provider check if it can be used or not.
      /// </summary>
      /// <param name="wnd"></param>
      /// <returns></returns>
      public bool CheckCanUseProvider(System.Windows.Forms.IWin32Window wnd)
      {
         bool b = CanUseProvider;
         if ( !b )
            MessageBox.Show(wnd, Resources.ErrNotInstalled, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
         return b;
      }
   }
}
