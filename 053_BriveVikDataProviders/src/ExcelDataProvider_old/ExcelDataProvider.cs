/*
 * Presents an Excel workbook as a SQL-based data source. UseHeaders selects the driver: OLE DB
 * when it is off, the Access provider's default connection type when it is on. Listing tables or
 * views reads the driver's schema, strips sheet-name decoration for display, and caches a map from
 * each display name back to its raw name; the TableName setter uses that map to turn a display
 * name back into the raw one. GetConnection checks that the file exists (offering redirection
 * once), may read from a copy of the file, and fills a per-extension connection-string template.
 * Readers and previews drop SkipRows leading rows, and settings round-trip through
 * ReadXml/WriteXml.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Providers.AccessDataProvider;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;
using BriveVik.Data.Providers.UI.WinformsPropertyEditors;
using BriveVik.Common.Controls.Wizard;
using ConnectionTypeEnum = BriveVik.Data.Providers.AccessDataProvider.AccessDataProvider.ConnectionTypeEnum;

namespace BriveVik.Data.Providers.ExcelDataProvider_old
{
    [LateProviderCheck]
    [Editor(typeof (ExcelOldDataProviderEditor), typeof (WinformsPropertyPageEditor))]
    public class ExcelDataProvider : SQLBasedDataProvider, IExternalResourceDependent, IFileBasedDataProvider,
        IDataProviderDumpEmptyRows, ILateProviderCheck
    {
        /// <summary>
        /// Built on first access to PropertyPages and reused afterwards.
        /// </summary>
        private List<WizardPage> wizardPages;
        private string filename;
        /// <summary>
        /// Number of leading data rows that readers and Preview discard; it is also added to the
        /// preview row count in BuildPreviewSQLStatement.
        /// </summary>
        private int m_SkipRows;
        /// <summary>
        /// True only while ReadXml runs, so the TableName setter stores the value as given without
        /// opening the file.
        /// </summary>
        private bool m_IgnoreTableNameChange;
        /// <summary>
        /// Display name to raw schema name for sheet tables; rebuilt on every table listing and
        /// null until the first one.
        /// </summary>
        private Dictionary<string /* stripped table name */, string> m_SavedTableNames;
        /// <summary>
        /// Same mapping for names without a $, filled by the view listings.
        /// </summary>
        private Dictionary<string, string> m_SavedViewNames;
        /// <summary>
        /// Cached registry value; null until ShouldCreateFileCopy first reads it.
        /// </summary>
        private bool? _ShouldCreateFileCopy;
        /// <summary>
        /// Set once a missing file has been offered to the redirection service, so later calls
        /// throw directly until Refresh clears it.
        /// </summary>
        private bool m_InError;
        private bool m_UseHeaders = true;
        /// <summary>
        /// Replaced in ReadXml when the reader supplies an IFileRedirection service.
        /// </summary>
        private IFileRedirection _fileRedirection = new NullFileRedirection();

        /// <summary>
        /// New instances dump empty rows, while ReadXml defaults DumpEmptyRows to false when the
        /// attribute is absent.
        /// </summary>
        public ExcelDataProvider()
        {
            m_UseHeaders = true;
            Caption = Resources.ExcelDataProviderCaption;
            ConnectionString = Resources.ExcelDataProviderDefaultConnectionString;
            DumpEmptyRows = true;
        }

        public override string Title
        {
            get { return Resources.ExcelDataProviderCaption; }
        }

        public override string Description
        {
            get { return Resources.ExcelDataProviderDescription; }
        }

        public override string TableTitle
        {
            get { return Resources.ExcelDataProviderTableTitle; }
        }

        public override BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
        {
            return Resources.MSEXCEL.ToBitmap(args);
        }

        public override bool CanSerialize
        {
            get { return true; }
        }

        public override bool CanUseProvider
        {
            get { return true; }
        }

        public override List<WizardPage> PropertyPages
        {
            get
            {
                // Both pages get a back reference to this provider, so their edits land directly
                // on its properties.
                if (wizardPages == null)
                {
                    wizardPages = new List<WizardPage>();

                    ExcelDataProviderPage1 p1 = new ExcelDataProviderPage1();
                    p1.Provider = this;
                    wizardPages.Add(p1);

                    ExcelDataProviderPage2 p2 = new ExcelDataProviderPage2();
                    p2.Provider = this;
                    wizardPages.Add(p2);
                }
                return wizardPages;
            }
        }

        /// <summary>
        /// Assigning the current value does nothing; a real change clears the table name (unless
        /// ReadXml has suspended auto changes), rebuilds the connection-string template and raises
        /// SettingsChanged.
        /// </summary>
        public string Filename
        {
            get { return filename; }
            set
            {
                string ofn = filename;
                filename = value;
                if (ofn != filename)
                {
                    if (m_AutoChangeProperties)
                    {
                        m_TableName = null;
                    }
                    m_connectionString = GetConnectionStringFromFilename(filename, ConnectionType);
                    RaiseSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Raises SettingsChanged on every assignment, changed or not; it also switches
        /// ConnectionType, and with it the connection, command and adapter classes used.
        /// </summary>
        public bool UseHeaders
        {
            get { return m_UseHeaders; }
            set
            {
                m_UseHeaders = value;
                RaiseSettingsChanged();
            }
        }

        /// <summary>
        /// Unlike UseHeaders, changing this raises no SettingsChanged.
        /// </summary>
        public int SkipRows
        {
            get { return m_SkipRows; }
            set { m_SkipRows = value; }
        }

        protected ConnectionTypeEnum ConnectionType
        {
            get { return UseHeaders ? AccessDataProvider.AccessDataProvider.DefaultConnectionType : ConnectionTypeEnum.OLEDB; }
        }

        /// <summary>
        /// The getter always returns the stripped form, so callers never see the $ or quote
        /// decoration stored in the base property.
        /// </summary>
        public override string TableName
        {
            get
            {
                return StripTableName(base.TableName);
            }
            set
            {
                string v = value;
                if (m_IgnoreTableNameChange)
                {
                    base.TableName = v;
                    return;
                }
                try
                {
                    // Reading TableNames and ViewNames only for their side effect fills the two
                    // maps; this opens the file, and any failure is traced so the value is still
                    // stored below.
                    if (m_SavedTableNames == null && v != null)
                    {
                        string[] names = TableNames;
                    }
                    if (m_SavedViewNames == null && v != null)
                    {
                        string[] names = ViewNames;
                    }
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex, true);
                }
                // The sheet map is checked before the view map, so a name present in both resolves
                // to the sheet.
                if (m_SavedTableNames != null && v != null && m_SavedTableNames.ContainsKey(v))
                {
                    base.TableName = m_SavedTableNames[v];
                    return;
                }
                if (m_SavedViewNames != null && v != null && m_SavedViewNames.ContainsKey(v))
                {
                    base.TableName = m_SavedViewNames[v];
                    return;
                }
                // Names in neither map, and null, are stored unchanged.
                base.TableName = v;
            }
        }

        /// <summary>
        /// Opens a fresh connection per call and closes it in the finally block even when the
        /// schema read fails; each call also replaces m_SavedTableNames.
        /// </summary>
        public string[] TableNames
        {
            get
            {
                ConnectionTypeEnum cType = ConnectionType;
                string[] names;
                switch (cType)
                {
                    case ConnectionTypeEnum.OLEDB:
                        OleDbConnection conn = (OleDbConnection) GetConnection();
                        conn.Open();
                        try
                        {
                            names = GetTableNames(conn).ToArray();
                        }
                        finally
                        {
                            conn.Close();
                        }
                        break;
                    default:
                        OdbcConnection conn2 = (OdbcConnection) GetConnection();
                        conn2.Open();
                        try
                        {
                            List<string> namesl = GetOdbcTableNames(conn2);
                            names = namesl.ToArray();
                        }
                        finally
                        {
                            conn2.Close();
                        }
                        break;
                }

                return names;
            }
        }

        /// <summary>
        /// Column 2 of the OLE DB Tables schema row is the table name. Only names containing a $
        /// and ending in $ or $' are kept; for example "'My Sheet$'" becomes the display name "My
        /// Sheet", while "Sheet1$A1:B5" is skipped. The list is sorted before returning.
        /// </summary>
        internal List<string> GetTableNames(OleDbConnection conn)
        {
            DataTable tempTableNames =
                conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables,
                                         new object[] {null, null, null, "TABLE"});
            List<string> tableNames = new List<string>();
            m_SavedTableNames = new Dictionary<string, string>();
            foreach (DataRow dr in tempTableNames.Rows)
            {
                string tableName = (string) dr[2];
                if (tableName.Contains("$"))
                {
                    if (tableName.EndsWith("$") || tableName.EndsWith("$'"))
                    {
                        string stableName = StripTableName(tableName);
                        if (!m_SavedTableNames.ContainsValue(tableName))
                        {
                            m_SavedTableNames.Add(stableName, tableName);
                            tableNames.Add(stableName);
                        }
                    }
                }
            }
            tableNames.Sort();
            return tableNames;
        }


        public string[] ViewNames
        {
            get
            {
                ConnectionTypeEnum cType = ConnectionType;
                string[] names;
                switch (cType)
                {
                    case ConnectionTypeEnum.OLEDB:
                        OleDbConnection conn = (OleDbConnection) GetConnection();
                        conn.Open();
                        try
                        {
                            names = GetViewNames(conn).ToArray();
                        }
                        finally
                        {
                            conn.Close();
                        }
                        break;
                    default:
                        OdbcConnection conn2 = (OdbcConnection) GetConnection();
                        conn2.Open();
                        try
                        {
                            List<string> namesl = GetOdbcViewNames(conn2);
                            names = namesl.ToArray();
                        }
                        finally
                        {
                            conn2.Close();
                        }
                        break;
                }

                return names;
            }
        }

        /// <summary>
        /// Unlike GetTableNames, no type restriction is passed, and only names with no $ are kept,
        /// deduplicated by their stripped form.
        /// </summary>
        internal List<string> GetViewNames(OleDbConnection conn)
        {
            DataTable tempTableNames = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] {});
            List<string> tableNames = new List<string>();
            m_SavedViewNames = new Dictionary<string, string>();
            foreach (DataRow dr in tempTableNames.Rows)
            {
                string tableName = (string) dr[2];
                if (!tableName.Contains("$"))
                {
                    string ttableName = StripTableName(tableName);
                    if (!m_SavedViewNames.ContainsKey(ttableName))
                    {
                        m_SavedViewNames.Add(ttableName, tableName);
                        tableNames.Add(ttableName);
                    }
                }
            }
            tableNames.Sort();
            return tableNames;
        }

        /// <summary>
        /// ODBC counterpart of GetTableNames, reading the TABLE_NAME column of GetSchema("Tables")
        /// with the same $ filter and stripping.
        /// </summary>
        internal List<string> GetOdbcTableNames(OdbcConnection c)
        {
            DataTable schema = c.GetSchema("Tables");
            List<string> tableNames = new List<string>();
            m_SavedTableNames = new Dictionary<string, string>();
            foreach (DataRow row in schema.Rows)
            {
                string tableName = row["TABLE_NAME"].ToString();
                if (tableName.Contains("$"))
                {
                    if (tableName.EndsWith("$") || tableName.EndsWith("$'"))
                    {
                        string stableName = StripTableName(tableName);
                        if (!m_SavedTableNames.ContainsValue(tableName))
                        {
                            m_SavedTableNames.Add(stableName, tableName);
                            tableNames.Add(stableName);
                        }
                    } 
                }
            }
            tableNames.Sort();
            return tableNames;
        }

        /// <summary>
        /// ODBC counterpart of GetViewNames, but it skips duplicates by raw name rather than by
        /// stripped name.
        /// </summary>
        internal List<string> GetOdbcViewNames(OdbcConnection c)
        {
            DataTable schema = c.GetSchema("Tables");
            List<string> tableNames = new List<string>();
            m_SavedViewNames = new Dictionary<string, string>();
            foreach (DataRow row in schema.Rows)
            {
                string tableName = row["TABLE_NAME"].ToString();
                if (!tableName.Contains("$"))
                {
                    string ttableName = StripTableName(tableName);
                    if (!m_SavedViewNames.ContainsValue(tableName))
                    {
                        m_SavedViewNames.Add(ttableName, tableName);
                        tableNames.Add(ttableName);
                    }
                }
            }
            tableNames.Sort();
            return tableNames;
        }

        /// <summary>
        /// Removes every $, collapses doubled quotes, and only when the result contains a space,
        /// hyphen or underscore trims the surrounding quotes. "Sheet1$" gives "Sheet1" and "'My
        /// Sheet$'" gives "My Sheet", but "'O''Brien$'" gives "'O'Brien'" and keeps its quotes.
        /// Null is returned unchanged.
        /// </summary>
        public static string StripTableName(string name)
        {
            if (name == null)
            {
                return name;
            }
            string ret = name.Replace("$", "");
            ret = ret.Replace("''", "'");
            if (ret.Contains(" ") || ret.Contains("-") || ret.Contains("_"))
            {
                if ((ret.Length > 0) && (ret[0] == '\'') && (ret[ret.Length - 1] == '\''))
                {
                    ret = ret.Trim(new char[] {'\''});
                }
            }
            return ret;
        }

    	/// <summary>
    	/// Returns a format template, not a finished string; GetConnection and GetConnectionString
    	/// fill its slots later. Null or empty filenames give null.
    	/// </summary>
    	public static string GetConnectionStringFromFilename(string filename, ConnectionTypeEnum connectionType)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return null;
            }
            string ext = Path.GetExtension(filename).ToLowerInvariant();
            if (connectionType == ConnectionTypeEnum.OLEDB)
            {
                // IsBadJetDriver is always false, so the Excel 12 template is chosen for .xlsx,
                // .xlsb and .xlsm files or in a 64-bit process. A .xls file in a 32-bit process
                // gets the default template.
                if ((ext == ".xlsx") || (ext == ".xlsb") || (ext == ".xlsm") || IsBadJetDriver.Value || Environment.Is64BitProcess)
                {
                    string ret = Resources.Excel12DataProviderDefaultConnectionString;
                    // The {oledbservices} slot becomes -2 when the Access provider's
                    // DisableOleDbConnectionPool is set, otherwise -1.
                    ret = ret.Replace("{oledbservices}", AccessDataProvider.AccessDataProvider.DisableOleDbConnectionPool ? "-2" : "-1");
                    return ret;

                }
                return Resources.ExcelDataProviderDefaultConnectionString;
            }
            // ODBC uses a single template whatever the extension.
            return Resources.ExcelODBCConnectionString;
        }

        /// <summary>
        /// The registry value defaults to true and is read once per instance, and a copy is only
        /// used under OLE DB.
        /// </summary>
        private bool ShouldCreateFileCopy
        {
            get
            {
                if (_ShouldCreateFileCopy == null)
                {
                    _ShouldCreateFileCopy = Registry.Default.ReadValue(GetType().FullName, "CreateFileCopy", true);
                }
                return (ConnectionType == ConnectionTypeEnum.OLEDB) && _ShouldCreateFileCopy.Value;
            }
        }

        protected override IDbConnection GetConnection()
        {
            
            // The redirection service receives the filename field by reference, so a redirected
            // path bypasses the Filename setter: no SettingsChanged is raised and the table name
            // is kept.
            if (!m_InError && !FileHelper.Exists(Filename))
            {
                m_InError = true;
                if (_fileRedirection.FoundFileOrRedirected(ref filename, Resources.ExcelDataProviderDefaultExtension, Resources.ExcelDataProviderFileDialogFilter))
                {
                    m_InError = false;
                }
            }
            // This runs even after a successful redirection, so a redirected path that also does
            // not exist still fails here.
            if (!FileHelper.Exists(Filename))
            {
                throw new FileNotFoundException(string.Format(Resources.File0NotFound, Filename), Filename);
            }
            string shareMode = "Share deny none";
            
            // The copy path goes into the connection string, while the template is still chosen
            // from the original Filename's extension.
            string useFilename = ShouldCreateFileCopy ? FileCopyManager.GetFileCopy(Filename) : Filename;
            m_connectionString = GetConnectionStringFromFilename(Filename, ConnectionType);
            switch (ConnectionType)
            {
                case ConnectionTypeEnum.OLEDB:
                    {
                        string xl12 = UseHeaders ? "Yes" : "No";
                        // Fills the template's format slots with the file path, Yes or No for
                        // headers, and the share mode.
                        string cstr = string.Format(m_connectionString, useFilename, xl12, shareMode);
                        // Obtained through the inherited pool helper, keyed by the finished
                        // connection string, with a factory for a new OleDbConnection.
                        var conn = GetConnectionFromPool(cstr, ()=> new OleDbConnection(cstr));
                        return conn;
                    }
                default:
                    {
                        // The ODBC template is given only the file path.
                        string cstr = string.Format(m_connectionString, useFilename);
                        var conn = GetConnectionFromPool(cstr, () => new OdbcConnection(cstr));
                        return conn;
                    }
            }           
        }

        /// <summary>
        /// Clearing m_InError and the redirection status lets the next GetConnection offer
        /// redirection again before the base refresh runs.
        /// </summary>
        public override void Refresh()
        {
            m_InError = false;
            _fileRedirection.ResetFileStatus(Filename);
            base.Refresh();
        }

        /// <summary>
        /// The cast assumes the connection was created under the same ConnectionType; toggling
        /// UseHeaders in between makes the cast throw InvalidCastException.
        /// </summary>
        protected override IDbCommand GetCommand(string sql, IDbConnection conn)
        {
            switch (ConnectionType)
            {
                case ConnectionTypeEnum.OLEDB:
                    OleDbCommand cmd = new OleDbCommand(sql, (OleDbConnection) conn);
                    cmd.CommandTimeout = CommandTimeout;
                    return cmd;
                default:
                    OdbcCommand cmd2 = new OdbcCommand(sql, (OdbcConnection) conn);
                    cmd2.CommandTimeout = CommandTimeout;
                    return cmd2;
            }
        }

        protected override DbDataAdapter GetDataAdapter(string sql, IDbConnection conn)
        {
            switch (ConnectionType)
            {
                case ConnectionTypeEnum.OLEDB:
                    OleDbDataAdapter result = new OleDbDataAdapter(sql, (OleDbConnection)conn);
                    result.SelectCommand.CommandTimeout = CommandTimeout;
                    return result;
                default:
                    OdbcDataAdapter result2 = new OdbcDataAdapter(sql, (OdbcConnection)conn);
                    result2.SelectCommand.CommandTimeout = CommandTimeout;
                    return result2;
            }
        }

        /// <summary>
        /// Always evaluates to false, so it never affects template selection in
        /// GetConnectionStringFromFilename.
        /// </summary>
        private static Lazy<bool> IsBadJetDriver = new Lazy<bool>(() => { return false; });

        /// <summary>
        /// ODBC errors are checked in order. Native codes -1024 and -1028 become the access-denied
        /// message, 0 and 63 are passed over, and any other code throws with the driver's message.
        /// Only when no error throws, or the exception is not ODBC, does the base handler run.
        /// </summary>
        protected override void HandleException(Exception e)
        {
            if (e is OdbcException)
            {
                OdbcException oe = (OdbcException) e;
                foreach (OdbcError err in oe.Errors.Cast<OdbcError>())
                {
                    switch (err.NativeError)
                    {
                        case -1024:
                        case -1028:
                            throw new Exception(Resources.ErrAccessDenied, e);
                        case 0:
                        case 63:
                            break;
                        default:
                            throw new Exception(err.Message, e);
                    }
                }
            }
            base.HandleException(e);
        }

        protected override string BuildPreviewSQLStatement(string DefaultSQL, string OrderBySql = "", string FilterSQL = "")
        {
            // The order and filter arguments are ignored, and the raw base m_TableName is used.
            // Requesting 60 + SkipRows rows leaves up to 60 after Preview drops the skipped ones;
            // for example, SkipRows 5 requests 65.
            return string.Format(DefaultSQL, m_TableName, "*", 60 + m_SkipRows);
        }

        protected override string BuildPreviewSQLStatement()
        {
            return BuildPreviewSQLStatement(Resources.ExcelDataProviderPreviewSQL);
        }

        protected override string BuildSQLStatement()
        {
            return BuildSQLStatement(Resources.ExcelDataProviderDefaultSQLStatement);
        }


        /// <summary>
        /// The adapter is ignored and the schema is derived from Preview, whose skipped rows are
        /// already removed. Each string column may get a more specific type inferred from the
        /// preview values under CultureInfo.
        /// </summary>
        protected override DataTable GetSchemaTable(DbDataAdapter adp)
        {
            DataTable preview = Preview;
            DataTable newSchema = preview.Clone();
            foreach (DataColumn c in newSchema.Columns)
            {
                if (c.DataType == typeof(string))
                {
                    Type bestType = GetBestTypeForColumn(preview, c, CultureInfo);
                    if (c.DataType != bestType)
                    {
                        c.DataType = bestType;
                    }
                }
            }
            ModifyColumnCaptions(newSchema);
            return newSchema;
        }

        /// <summary>
        /// Advances the reader past SkipRows rows, stopping early at the end of data, so its next
        /// Read returns the first kept row; for example, SkipRows 2 consumes two rows.
        /// </summary>
        public override IDataReader CreatePreviewReader()
        {
            IDataReader res = base.CreatePreviewReader();
            if (res != null)
            {
                for (int i = 1; i <= m_SkipRows; ++i)
                {
                    if (!res.Read())
                    {
                        break;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Same skipping as CreatePreviewReader, applied to the full reader.
        /// </summary>
        public override IDataReader CreateReader()
        {
            IDataReader res = base.CreateReader();
            if (res != null)
            {
                for (int i = 1; i <= m_SkipRows; ++i)
                {
                    if (!res.Read())
                    {
                        break;
                    }
                }
            }
            return res;
        }

        public override DataTable Preview
        {
            get
            {
                // Captions are rewritten, then the first SkipRows rows are removed; the count
                // check turns an oversized SkipRows into an empty table instead of an exception.
                DataTable res = base.Preview;
                if (res != null)
                {
                    ModifyColumnCaptions(res);
                    for (int i = 1; i <= SkipRows; ++i)
                    {
                        if (res.Rows.Count > 0)
                        {
                            res.Rows.Remove(res.Rows[0]);
                        }
                    }
                    res.AcceptChanges();
                }
                return res;
            }
        }

        /// <summary>
        /// Only captions change, so "Unit#Price" is shown as "Unit.Price" while the column name
        /// stays "Unit#Price".
        /// </summary>
        private void ModifyColumnCaptions(DataTable tbl)
        {
            if (tbl == null)
            {
                return;
            }
            foreach (DataColumn c in tbl.Columns)
            {
                c.Caption = c.Caption.Replace('#', '.');
            }
        }

        /// <summary>
        /// Unlike GetConnection, this uses the original file (never the copy), does no existence
        /// check or redirection, and returns a string instead of opening a connection. An empty
        /// Filename yields a null template, which string.Format rejects with ArgumentNullException.
        /// </summary>
        public override string GetConnectionString(bool bReadOnly)
        {
            string cstr = GetConnectionStringFromFilename(Filename, ConnectionType);
            string shareMode = "Share Deny None";
            string xl12 = UseHeaders ? "Yes" : "No";
            string ret = string.Format(cstr,
                                       Filename, xl12, shareMode);
            // For write access, the share-mode clause and ";IMEX=1" are removed if the template
            // contains them; the case-sensitive Replace matches the "Share Deny None" text
            // inserted above.
            if (!bReadOnly)
            {
                ret = ret.Replace("Mode=Share Deny None;", "");
                ret = ret.Replace(";IMEX=1", "");
            }


            return ret;
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
            // Turning auto changes off keeps the Filename setter from clearing the table name
            // while settings load.
            m_AutoChangeProperties = false;
            try
            {
                Filename = rh.GetAttribute("Filename");
                var rp = rh.GetService<RelativePath>();
                if (null != rp)
                {
                    // Filename is set twice: first raw, then resolved against the reader's
                    // RelativePath service when present.
                    Filename = rp.ResolveFilename(Filename);
                }
                string xl12 = rh.GetAttribute("UseHeaders");
                // A missing UseHeaders attribute means true; each assignment raises
                // SettingsChanged.
                UseHeaders = true;
                if (!string.IsNullOrEmpty(xl12))
                {
                    UseHeaders = bool.Parse(xl12);
                }
                string tablename = rh.GetAttribute("ExcelTableName");
                m_SkipRows = rh.GetAttribute("SkipRows", m_SkipRows);
                _DumpEmptyRows = rh.GetAttribute("DumpEmptyRows", false);
                // The saved table name is stored without querying the file, after the base
                // elements are read so that this value is the one kept.
                m_IgnoreTableNameChange = true;
                try
                {
                    rh.ReadElements(base.ReadXml);
                    TableName = tablename;
                }
                finally
                {
                    m_IgnoreTableNameChange = false;
                }
            }
            finally
            {
                m_AutoChangeProperties = true;
            }
            // Picked up after loading, so the existing redirection object stays when the reader
            // offers none.
            _fileRedirection = rh.GetService<IFileRedirection>(_fileRedirection);
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper ww = new LTXmlWriterHelper(writer);
            ww.WriteAttributeString("Filename", Filename);
            ww.WriteAttributeString("UseHeaders", UseHeaders);
            // The stripped display name is written; ReadXml stores it back unchanged, and the
            // getter strips it again, so the same name is shown.
            ww.WriteAttributeString("ExcelTableName", TableName);
            ww.WriteAttributeString("SkipRows", m_SkipRows);
            ww.WriteAttributeString("DumpEmptyRows", _DumpEmptyRows);
            ww.WriteBaseClass(base.WriteXml);
        }

        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            // Yields one file resource when Filename is set and nothing otherwise.
            if (!string.IsNullOrEmpty(Filename))
            {
                yield return new ExternalFileResource(Filename);
            }
        }

        private bool _DumpEmptyRows;

        public bool DumpEmptyRows
        {
            get { return _DumpEmptyRows; }
            internal set { _DumpEmptyRows = value; }
        }

        /// <summary>
        /// Checks only that the Access OLE DB provider reports a version, whatever the
        /// ConnectionType; if not, it shows an error box owned by wnd and returns false.
        /// </summary>
        public bool CheckCanUseProvider(System.Windows.Forms.IWin32Window wnd)
        {
            Version v = AccessDataProvider.AccessDataProvider.GetAccessOleDbProviderVersion();
            if (v == null)
            {
                System.Windows.Forms.MessageBox.Show(wnd, Resources.ErrAccessDatabaseEngine,
                                                     System.Windows.Forms.Application.ProductName,
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
    }
}
