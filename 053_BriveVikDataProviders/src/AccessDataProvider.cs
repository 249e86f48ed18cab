/*
 * Exposes a Microsoft Access database as a data source on top of the shared SQL-based provider.
 * The configured file is resolved to a local copy through the file manager, and a missing file may
 * be redirected through an IFileRedirection service. A process-wide registry setting chooses OLE
 * DB or ODBC, and that choice picks the connection string template, the connection, command and
 * adapter types, and the schema queries used to list tables, views and functions. Connections come
 * from the base class pool, keyed by the fully formatted connection string. Settings round-trip
 * through XML, and the first wizard page writes the chosen file back into Filename.
 */
using System.Threading.Tasks;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Resources = BriveVik.Data.Providers.Properties.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.WinApi;
using Microsoft.Win32;
using Registry = BriveVik.Common.Registry.Registry;
using System.Windows.Forms;using System.Xml;using System.Xml.Serialization;namespace BriveVik.Data.Providers.AccessDataProvider
{
    [LateProviderCheck]
    [System.ComponentModel.Editor(typeof(UI.WinformsPropertyEditors.AccessDataProviderEditor), typeof(WinformsPropertyPageEditor))]
    public sealed class AccessDataProvider : SQLBasedDataProvider, IExternalResourceDependent, IFileBasedDataProvider, IOffersExtendedDataProviderOptions, ILateProviderCheck, IServiceProviderSite
    {
        /// <summary>
        /// Caption and the initial connection string come from resources; GetConnection later
        /// overwrites the stored string with the template chosen for the actual file.
        /// </summary>
        public AccessDataProvider()
        {
            Caption = Resources.AccessDataProviderCaption;
            ConnectionString = Resources.AccessDataProviderDefaultConnectionString;
        }

        /// <summary>
        /// Built lazily on the first read of PropertyPages and kept for the provider's lifetime.
        /// </summary>
        private List<WizardPage>? wizardPages;

        /// <summary>
        /// Set while a missing file is being redirected so that a second lookup skips the
        /// redirection prompt and goes straight to FileNotFoundException; Refresh clears it.
        /// </summary>
        private bool m_InError;

        /// <summary>
        /// Starts as a do-nothing redirection and is replaced either from the service provider on
        /// the first missing file or from the XML reader's services in ReadXml.
        /// </summary>
        private IFileRedirection _fileRedirection = new NullFileRedirection();

        public override string Title => Resources.AccessDataProviderCaption;

        public override string TableTitle => Resources.AccessDataProviderTableTitle;

        public override string Description => Resources.AccessDataProviderDescription;

        public override IImage GetIcon(IconProviderArgs args)
        {
            return Resources.MSACCESS.ToBitmap(args);
        }

        public override bool CanUseProvider => true;

        public override bool CanSerialize => true;

        /// <summary>
        /// Only pages 1 and 2 go into the returned list; with debug features on, the ordering and
        /// filter pages are assigned to PageOrder and PageFilter instead, and the list does not
        /// include them.
        /// </summary>
        public override List<WizardPage> PropertyPages
        {
            get
            {
                if (wizardPages == null)
                {
                    wizardPages = new List<WizardPage>();
                    var page1 = new AccessDataProviderPage1();
                    page1.Provider = this;
                    wizardPages.Add(page1);

                    var page2 = new AccessDataProviderPage2();
                    page2.Provider = this;
                    wizardPages.Add(page2);

                    if (GlobalConfig.DebugFeatures)
                    {
                        this.PageOrder = new AccessDataProviderPage3();
                        this.PageOrder.Provider = this;

                        this.PageFilter = new PageChooseFilter();
                        this.PageFilter.Provider = this;
                    }
                }

                return wizardPages;
            }
        }

        private string? filename;

        public string? Filename
        {
            get => filename;
            set
            {
                if (value != filename)
                {
                    string? old = filename;
                    filename = value;
                    if (old != filename)
                    {
                        // While m_AutoChangeProperties is true, a new file clears the table name,
                        // because a table chosen for the old file need not exist in the new one;
                        // ReadXml turns the flag off so a loaded table name survives.
                        if (m_AutoChangeProperties)
                            m_TableName = null;
                        RaiseSettingsChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Every instance follows the static registry default, so changing DefaultConnectionType
        /// switches all Access providers at their next connection, command or adapter.
        /// </summary>
        private ConnectionTypeEnum ConnectionType => DefaultConnectionType;

        #region Related to registry stuff
        public enum ConnectionTypeEnum
        {
            ODBC,
            OLEDB
        }

        private static ConnectionTypeEnum? _DefaultConnectionType = null;
        /// <summary>
        /// Read from the registry once per process and cached, with OLEDB as the fallback when the
        /// value is absent; the setter updates the cache and persists at the same time.
        /// </summary>
        public static ConnectionTypeEnum DefaultConnectionType
        {
            get
            {
                _DefaultConnectionType ??=
                        (ConnectionTypeEnum)Registry.Default.ReadValue(@"Settings", @"DbDefaultConnectionType",
                            (int)ConnectionTypeEnum.OLEDB);

                return _DefaultConnectionType.Value;
            }
            set
            {
                _DefaultConnectionType = value;

                Registry.Default.WriteValue(@"Settings", @"DbDefaultConnectionType", (int)value);
            }
        }

        public static void ResetDefaultConnectionType() => Registry.Default.ResetValue(@"Settings", @"DbDefaultConnectionType");

        public static bool ShouldSerializeDefaultConnectionType()
        {
            return Registry.Default.IsValueUserSet(@"Settings", @"DbDefaultConnectionType");
        }

        private static bool? _DisableOleDbConnectionPool = null;
        public static bool DisableOleDbConnectionPool
        {
            get
            {
                _DisableOleDbConnectionPool ??= Registry.Default.ReadValue(@"Settings", @"DisableOleDbConnectionPool", false);

                // Returns true whenever the Office 2016 OLE DB provider is detected, whatever the
                // stored setting is, so pooling cannot be turned back on for that provider.
                return _DisableOleDbConnectionPool.Value || IsOffice2016OleDbProvider;
            }
            set
            {
                _DisableOleDbConnectionPool = value;

                Registry.Default.WriteValue(@"Settings", @"DisableOleDbConnectionPool", value);
            }
        }

        public static void ResetDisableOleDbConnectionPool()
        {
            // Sets the cached value to false rather than clearing it, so the registry is not read
            // again for this value in the current process.
            _DisableOleDbConnectionPool = false;
            Registry.Default.ResetValue(@"Settings", @"DisableOleDbConnectionPool");
        }

        public static bool ShouldSerializeDisableOleDbConnectionPool()
        {
            return Registry.Default.IsValueUserSet(@"Settings", @"DisableOleDbConnectionPool");
        }

        private static bool? _IsOffice2016OleDbProvider = null;
        public static bool IsOffice2016OleDbProvider
        {
            get
            {
                if (_IsOffice2016OleDbProvider == null)
                {
                    try
                    {
                        // Set to false before probing, so a failed probe is cached as false and is
                        // not retried; only a provider DLL whose file version is exactly 16.0
                        // counts.
                        _IsOffice2016OleDbProvider = false;
                        Version? provVersion = GetAccessOleDbProviderVersion();
                        if (provVersion != null)
                            if (provVersion.Major == 16 && provVersion.Minor == 0)
                                _IsOffice2016OleDbProvider = true;
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.TraceError(ex, true);
                    }
                }

                return _IsOffice2016OleDbProvider.Value;
            }
        }

        /// <summary>
        /// Follows the registry from the provider's ProgID to its CLSID, then to the InprocServer32
        /// DLL path, and parses that file's version; a missing key, an empty value, a missing file,
        /// an unparsable version or any exception yields null.
        /// </summary>
        public static Version? GetAccessOleDbProviderVersion()
        {
            try
            {
                const string Microsoft_ACE_OLEDB_12_0 = "Microsoft.ACE.OLEDB.12.0";
                //Note that starting with Office 2016, the GUID data provider became 16.0
                using (RegistryKey? provider = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey($@"{Microsoft_ACE_OLEDB_12_0}\CLSID", writable: false))
                {
                    if (provider != null)
                    {
                        string? provClsIdStr = (string?)provider.GetValue(null);
                        if (!string.IsNullOrEmpty(provClsIdStr))
                        {
                            using (RegistryKey? inprocServer32 = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey($@"CLSID\{provClsIdStr}\InprocServer32"))
                            {
                                if (inprocServer32 != null)
                                {
                                    string? dllPath = (string?)inprocServer32.GetValue(null);
                                    if (!string.IsNullOrEmpty(dllPath) && File.Exists(dllPath))
                                    {
                                        FileVersionInfo fvit = FileVersionInfo.GetVersionInfo(dllPath);
                                        if (fvit != null && !string.IsNullOrEmpty(fvit.FileVersion) && Version.TryParse(fvit.FileVersion, out Version? provVersion))
                                        {
                                            return provVersion;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }

            return null;
        }
        #endregion

        public string[] TableNames
        {
            get
            {
                // Each read opens a fresh connection through GetConnection, which may download the
                // file or prompt for it, and closes it in finally even if listing fails.
                ConnectionTypeEnum cte = ConnectionType;
                if (cte == ConnectionTypeEnum.OLEDB)
                {
                    OleDbConnection conn = (OleDbConnection)GetConnection();
                    conn.Open();
                    try
                    {
                        return GetTableNames(conn).ToArray();
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
                else
                {
                    OdbcConnection conn = (OdbcConnection)GetConnection();
                    conn.Open();
                    try
                    {
                        return ODBCDataProvider.ODBCDataProvider.GetTableNames(conn, conn.ConnectionString).ToArray();
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
        }

        //in https://learn.microsoft.com/en-us/sql/connect/oledb/schema-rowsets/oledb-schemas-for-microsoft-oledb-provider-for-sql-server?view=sql-server-2017
        internal static List<string> GetTableNames(OleDbConnection c)
        {
            // Four null restrictions ask for every table; only rows of type TABLE, LINK or
            // PASS-THROUGH are kept, which excludes system tables and views, and the result is
            // sorted by name.
            DataTable dbTable = c.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[4] { null, null, null, null });
            List<string> lTables = new List<string>();
            foreach (DataRow row in dbTable.Rows)
            {
                string tblType = row["TABLE_TYPE"].ToString();
                if (tblType == "TABLE" || tblType == "LINK" || tblType == "PASS-THROUGH")
                    lTables.Add((string)row["TABLE_NAME"]);
            }

            lTables.Sort();

            return lTables;
        }

        public string[] ViewNames
        {
            get
            {
                ConnectionTypeEnum cte = ConnectionType;
                if (cte == ConnectionTypeEnum.OLEDB)
                {
                    OleDbConnection conn = (OleDbConnection)GetConnection();
                    conn.Open();
                    try
                    {
                        List<string> l = new List<string>();
                        // On OLE DB, views and procedures with PROCEDURE_TYPE 3 are merged into
                        // one sorted list; on ODBC only the ODBC view names are returned.
                        l.AddRange(GetViewNames(conn));
                        l.AddRange(GetFunctionNames(conn));
                        l.Sort();
                        return l.ToArray();
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
                else
                {
                    OdbcConnection conn = (OdbcConnection)GetConnection();
                    conn.Open();
                    try
                    {
                        return ODBCDataProvider.ODBCDataProvider.GetViewNames(conn, conn.ConnectionString).ToArray();
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
        }

        internal static List<string> GetViewNames(OleDbConnection c)
        {
            // Passes an empty restriction array, which asks for every view the provider reports.
            DataTable dbTable = c.GetOleDbSchemaTable(OleDbSchemaGuid.Views, Array.Empty<object>());
            List<string> lViews = new List<string>();
            foreach (DataRow row in dbTable.Rows)
                lViews.Add((string)row["TABLE_NAME"]);

            lViews.Sort();

            return lViews;
        }

        public string[] FunctionNames
        {
            get
            {
                ConnectionTypeEnum cte = ConnectionType;
                if (cte == ConnectionTypeEnum.OLEDB)
                {
                    OleDbConnection conn = (OleDbConnection)GetConnection();
                    conn.Open();
                    try
                    {
                        return GetFunctionNames(conn).ToArray();
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
                else
                {
                    // ODBC has no separate function listing here, so callers get an empty array.
                    return Array.Empty<string>();
                }
            }
        }

        public bool SupportsOrdering => true;
        public bool SupportsFiltering => true;

        internal static List<string> GetFunctionNames(OleDbConnection conn)
        {
            DataTable dtTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Procedures, null);
            List<string> l = new List<string>();
            foreach (DataRow row in dtTable.Rows)
            {
                object? t = row["PROCEDURE_TYPE"];
                // Rows whose PROCEDURE_TYPE is null or DBNull are skipped; the rest are kept only
                // when the value converts to 3.
                if (t != null && t != DBNull.Value && Convert.ToInt32(t) == 3)
                {
                    l.Add((string)row["PROCEDURE_NAME"]);
                }
            }

            l.Sort();

            return l;
        }

        protected override void HandleException(Exception e)
        {
            if (e is OdbcException)
            {
                OdbcException? oe = (OdbcException)e;
                // Native codes 0 and 63 are skipped, -1024 becomes the access-denied message, and
                // any other code ends the loop at once with that error's own message; if every
                // error is skipped, the later checks and the base handler still run.
                foreach (OdbcError err in oe.Errors.Cast<OdbcError>())
                {
                    int iErrNative = err.NativeError;
                    switch (iErrNative)
                    {
                        case 0:
                            continue;
                        case (-1024):
                            throw new Exception(Resources.ErrAccessDenied, e);
                        case 63:
                            continue;
                    }

                    throw new Exception(err.Message, e);
                }
            }
            // A missing ACE provider surfaces as an InvalidOperationException naming the provider,
            // which is translated into the dedicated not-installed exception; an existing one of
            // that type is wrapped again.
            if (e is InvalidOperationException && e.Message.Contains("Microsoft.ACE.OLEDB.12.0"))
            {
                throw new AccessDatabaseEngineNotInstalledException(e);
            }
            else if (e is AccessDatabaseEngineNotInstalledException)
            {
                throw new AccessDatabaseEngineNotInstalledException(e);
            }

            base.HandleException(e);
        }

        /// <summary>
        /// Returns a template, not a finished string: GetConnection and GetConnectionString fill
        /// {0} with the local file and, for OLE DB, {1} with the share mode.
        /// </summary>
        public static string? GetConnectionStringForFilename(string? fileName, ConnectionTypeEnum connectionType)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;
            if (connectionType == ConnectionTypeEnum.OLEDB)
            {
                // For example, "data.mdb" in a 32-bit process takes the default template, while
                // the same file in a 64-bit process, or any ".accdb" file, takes the Access 12
                // template; a name without an extension gives "" and follows the same rule.
                string ext = Path.GetExtension(fileName!)!.ToLowerInvariant();

                //Access DataBase Engine (.accdb) Redistributable 2010
                //https://www.microsoft.com/en-us/download/details.aspx?id=13255
                //Is needed.
                if (ext == ".accdb" || ext == ".accde" || ext == ".accda" || ext == ".accdc" || ext == ".adp" ||
                    ext == ".ade" || Environment.Is64BitProcess)
                {
                    string val = Resources.Access12DataProviderDefaultConnectionString;

                    // The pooling setting is substituted here, giving "-2" when pooling is
                    // disabled and "-1" otherwise.
                    val = val.Replace("{oledbservices}", DisableOleDbConnectionPool ? "-2" : "-1");
                    return val;
                }
                else
                {
                    return Resources.AccessDataProviderDefaultConnectionString;
                }
            }
            else
            {
                // ODBC uses one template for every extension.
                return Resources.AccessODBCConnectionString;
            }
        }

        /// <summary>
        /// Opens the file for reading with read sharing and closes it at once; true means the probe
        /// open worked, and any exception gives false.
        /// </summary>
        [DebuggerHidden]
        private static bool CanOpen(string filename, FileMode fm, FileAccess fa, FileShare fs)
        {
            try
            {
                FileStream fso = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
                fso.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        protected override IDbConnection GetConnection()
        {
            string internalConnectionString;
            string file;
            string openmode;

            (internalConnectionString, file, openmode) = InternalGetConnectionString();
            // Stores the unformatted template, not the formatted string, in the base field.
            m_connectionString = internalConnectionString;

            ConnectionTypeEnum cte = ConnectionType;
            if (cte == ConnectionTypeEnum.OLEDB)
            {
                // The formatted string is both the pool key and the input to the factory, so the
                // same file opened in a different share mode gets its own pooled connection.
                string cstr = string.Format(internalConnectionString, file, openmode);

                var conn = GetConnectionFromPool<OleDbConnection>(cstr, () => new OleDbConnection(cstr));
                return conn;
            }
            else
            {
                // ODBC templates take only the file; the open mode is not applied.
                string cstr = string.Format(internalConnectionString, file);

                var conn = GetConnectionFromPool<OdbcConnection>(cstr, () => new OdbcConnection(cstr));
                return conn;
            }
        }

        private (string, string, string) InternalGetConnectionString()
        {
            var wnd = this.ServiceProvider.GetService<IWin32Window>();
            var progTracker = ServiceProvider.GetService<IProgress>();
            using (IProgressOperation? po = progTracker?.BeginOperation(Filename, (CancellationTokenSource?)null))
            {
                // Blocks in a modal wait until the file manager has produced a local copy,
                // reporting through the progress operation when one is available.
                var f = FileManager.Instance.DownloadLocalCopyAsync(new FileProviderArgs(filename, wnd.ToIWindow()) { Progress = po }).WaitModal().Result;
                bool redirectFile = false;

                if (!m_InError)
                {
                    if (f.Exists != true)
                    {
                        // Set before the redirection call, so a re-entry during redirection takes
                        // the non-redirect path and fails with FileNotFoundException instead of
                        // prompting again.
                        m_InError = true; //Prevent endless loop!
                        if (_fileRedirection is NullFileRedirection && ServiceProvider is not null)
                        {
                            // Asks for the service only while the do-nothing redirection is still
                            // in place; a redirection already obtained is kept.
                            _fileRedirection = ServiceProvider?.GetService<IFileRedirection>(_fileRedirection);
                        }
                        // May rewrite the backing field directly by ref, bypassing the Filename
                        // setter, so no settings-changed event is raised and the table name is
                        // kept.
                        if (_fileRedirection.FoundFileOrRedirected(ref filename, Resources.AccessDataProviderDefaultExtension,
                            Resources.AccessDataProviderFileDialogFilter))
                        {
                            m_InError = false;
                            redirectFile = true;
                        }
                    }
                }
                if (redirectFile)
                {
                    // A second download is needed because the first result describes the old,
                    // missing file.
                    f = FileManager.Instance.DownloadLocalCopyAsync(new FileProviderArgs(filename, wnd.ToIWindow()) { Progress = po }).WaitModal().Result;
                }

                if (f.Exists != true)
                {
                    throw new FileNotFoundException(string.Format(Properties.Resources.File0NotFound, Filename), Filename);
                }
                // Defaults to denying writes by others; if even a read-only probe open fails, the
                // weaker "Read" mode is used.
                string openmode = "Share Deny Write";
                if (!CanOpen(f.LocalFilename!, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    openmode = "Read";
                }

                string? s = GetConnectionStringForFilename(f.LocalFilename, ConnectionType);

                // Returns the template, the local file path and the chosen open mode for the
                // caller to format.
                return (s!, f.LocalFilename, openmode)!;
            }
        }

        public override string GetConnectionString(bool bReadOnly)
        {
            string internalConnectionString;
            string file;
            string openmode;

            (internalConnectionString, file, openmode) = InternalGetConnectionString();

            // A read-only request keeps the probed mode; otherwise "Share Deny None" is used so
            // other processes can keep writing.
            openmode = bReadOnly ? openmode : "Share Deny None";

            string readdataonly = string.Format(internalConnectionString, file, openmode);
            return readdataonly;
        }

        /// <summary>
        /// Clearing the error flag lets the next connection attempt offer redirection again, and
        /// the redirection service forgets its cached result for this file.
        /// </summary>
        public override void Refresh()
        {
            //Make sure to start over with connection there may have been a changed condition that
            //made the connection to throw an error
            m_InError = false;

            _fileRedirection.ResetFileStatus(Filename!);
            base.Refresh();
        }

        protected override IDbCommand GetCommand(string sql, IDbConnection conn)
        {
            // The connection passed in must match the current connection type, or the cast fails;
            // the base CommandTimeout is applied either way.
            ConnectionTypeEnum cte = ConnectionType;
            if (cte == ConnectionTypeEnum.OLEDB)
            {
                return new OleDbCommand(sql, (OleDbConnection)conn)
                {
                    CommandTimeout = CommandTimeout
                };
            }
            return new OdbcCommand(sql, (OdbcConnection)conn)
            {
                CommandTimeout = CommandTimeout
            };
        }

        protected override DbDataAdapter GetDataAdapter(string sql, IDbConnection conn)
        {
            ConnectionTypeEnum cte = ConnectionType;
            if (cte == ConnectionTypeEnum.OLEDB)
            {
                var oda = new OleDbDataAdapter(sql, (OleDbConnection)conn);
                oda.SelectCommand.CommandTimeout = CommandTimeout;
                return oda;
            }
            var oda1 = new OdbcDataAdapter(sql, (OdbcConnection)conn);
            oda1.SelectCommand.CommandTimeout = CommandTimeout;
            return oda1;
        }

        protected override string BuildPreviewSQLStatement()
        {
            // The clause fragments use index {3}, while BuildSQLStatement uses {2}, matching the
            // different argument lists of the two base builders.
            return BuildPreviewSQLStatement(Resources.AccessDataProviderPreviewSQL, " ORDER BY {3}", " WHERE {3}");
        }

        protected override string BuildSQLStatement()
        {
            return BuildSQLStatement(Resources.AccessDataProviderDefaultSQLStatement, " ORDER BY {2}", " WHERE {2}");
        }

        public override void ReadXml(XmlReader reader)
        {
            var readhelper = new LTXmlReaderHelper(reader);

            // Turned off so that setting Filename does not clear the table name that base.ReadXml
            // restores; finally turns it back on even if reading throws.
            m_AutoChangeProperties = false;
            try
            {
                Filename = readhelper.GetAttribute(nameof(Filename));
                OrderBy = readhelper.GetAttribute(nameof(OrderBy), OrderBy);
                FilterExpression = readhelper.GetAttribute(nameof(FilterExpression), FilterExpression);
                readhelper.ReadElements(base.ReadXml);

                // A stored relative path is resolved only after the base elements have been read,
                // and is assigned while auto-change is still off.
                var relPath = readhelper.GetService<BriveVik.Common.IO.RelativePath>();
                if (relPath is not null)
                    Filename = relPath.ResolveFilename(Filename);
            }
            finally
            {
                m_AutoChangeProperties = true;
            }
            // The redirection service and the service provider are taken from the reader, so a
            // loaded provider works in the host that read it.
            _fileRedirection = readhelper.GetService(_fileRedirection);
            ServiceProvider = readhelper.GetService<IServiceProvider>();
        }

        public override void WriteXml(XmlWriter writer)
        {
            var writehelper = new LTXmlWriterHelper(writer);
            // Writes the same attribute names that ReadXml reads, followed by the base class
            // content.
            writehelper.WriteAttributeString(nameof(Filename), Filename);
            writehelper.WriteAttributeString(nameof(OrderBy), OrderBy);
            writehelper.WriteAttributeString(nameof(FilterExpression), FilterExpression);
            writehelper.WriteBaseClass(base.WriteXml);
        }

        public static void CreateNewDatabase(string filename)
        {
            // Uses engine type 5 when the caller gives none.
            CreateNewDatabase(filename, 5);
        }

        public static void CreateNewDatabase(string filename, int nEngineType)
        {
            // Late-binds the ADOX catalog through its COM ProgID and throws if it is not
            // registered or cannot be created.
            Type? AccessCatType = Type.GetTypeFromProgID("ADOX.Catalog");

            if (AccessCatType == null)
                throw new Exception("Failed to get type ADOX.Catalog");

            object? objCat = Activator.CreateInstance(AccessCatType);
            if (objCat == null)
                throw new Exception("Failed to create instance of 'ADOX.Catalog'");

            // Always builds the new database through the Jet 4.0 provider, with the engine type
            // passed through unchanged.
            string jetConnStringV4 = $"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={filename};Jet OLEDB:Engine Type={nEngineType}";
            try
            {
                objCat.GetType().InvokeMember("Create", System.Reflection.BindingFlags.InvokeMethod, null, objCat, new object[] { jetConnStringV4 });
            }
            finally
            {
                // The COM object is released even when Create throws.
                Marshal.ReleaseComObject(objCat);
            }
        }

        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            // Yields the single database file when one is set, and nothing otherwise.
            if (!string.IsNullOrEmpty(Filename))
                yield return new BriveVik.Common.Interfaces.ExternalResources.ExternalFileResource(Filename!);
        }

        #region ILateProviderCheck Members

        public bool CheckCanUseProvider(IWin32Window wnd)
        {
            // Always allows the provider; there is no late check to perform.
            return true;
        }

        #endregion   ILateProviderCheck Members

        public IServiceProvider? ServiceProvider { get; set; }

        public override void Dispose()
        {
            // The base is disposed first, then the services obtained from the host are dropped.
            base.Dispose();
            ServiceProvider = null;
            _fileRedirection = null!;
        }
    }
}
