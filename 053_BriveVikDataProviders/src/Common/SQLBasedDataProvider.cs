/*
 * Base for providers that read tables from a database through ADO.NET objects that subclasses
 * supply: connection, adapter, command and SQL builders. Schema fills one row with key information
 * and then clears it to get a column layout. Preview fills up to 20 rows. Table copies the schema
 * and loads the full result of CreateReader into it. Changing the connection string or table name
 * clears the cached SQL, so the statement is rebuilt lazily from BuildSQLStatement. Timeouts are
 * read from the registry under the concrete type's full name. A static dictionary holds one
 * connection per connection string, shared by all instances.
 */
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using BriveVik.Common;
using System.Globalization;
using System.Xml.Serialization;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using System.Diagnostics;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms;
using BriveVik.Drawing;

namespace BriveVik.Data.Providers.Common
{
  public abstract class SQLBasedDataProvider : LTComponent, IDataProviderUI, IPerformanceMonitorSourceProperty
  {
    /// <summary>
    /// Used when the registry has no value or returns zero or a negative number.
    /// </summary>
    private static readonly int _DefaultCommandTimeout = 60;
    private static readonly int _DefaultConnectionTimeout = 45;
        private int _CommandTimeout;
        private int _ConnectionTimeout;
        protected internal PageChooseOrder PageOrder;
        protected internal PageChooseFilter PageFilter;


        /// <summary>
        /// Guards the SQL, OrderBy, FilterExpression, ConnectionString and TableName setters and
        /// the whole of Table; the getters read without locking.
        /// </summary>
        protected object thisLock = new object();
        public const int MaxPreviewRows = 60;
        protected string m_SQL;
        protected string m_connectionString;
        protected string m_TableName;
        private CultureInfo m_CultureInfo = CultureInfo.CurrentCulture;
        /// <summary>
        /// When true, changing ConnectionString also clears the table name.
        /// </summary>
        protected bool m_AutoChangeProperties = true;
        /// <summary>
        /// Tick count of the last successful probe in TryRetrieveData; 0 means no recent success,
        /// so the next call probes.
        /// </summary>
        private int _LastTryRetrieveData;
        protected Type[] m_AllowedDataTypes;

        public SQLBasedDataProvider()
        {
        }

        public abstract string Title
        {
            get;
        }

        public abstract string TableTitle
        {
            get;
        }

        public abstract string Description
        {
            get;
        }

        public abstract IImage GetIcon(IconProviderArgs args);
        public abstract bool CanSerialize
        {
            get;
        }
        public abstract bool CanUseProvider
        {
            get;
        }
        public abstract List<WizardPage> PropertyPages
        {
            get;
        }
        protected abstract IDbConnection GetConnection();
        protected abstract System.Data.Common.DbDataAdapter GetDataAdapter(String sql, IDbConnection conn);
        protected abstract IDbCommand GetCommand(String sql, IDbConnection conn);
        protected abstract string BuildPreviewSQLStatement();
        protected abstract string BuildSQLStatement();

        /// <summary>
        /// Static, so a single dictionary is shared by every instance and subclass.
        /// </summary>
        private static Dictionary<string, IDbConnection> _ConnectionPool = new Dictionary<string, IDbConnection>();
        public int CommandTimeout
        {
            get
            {
                // Read lazily and then cached. A stored value of -5, for example, becomes 60, and
                // once positive the registry is not consulted again.
                if (_CommandTimeout <= 0)
                {
                    _CommandTimeout = Registry.Default.ReadValue(this.GetType().FullName, "CommandTimeout", _DefaultCommandTimeout);
                    if (_CommandTimeout <= 0)
                    {
                        _CommandTimeout = _DefaultCommandTimeout;
                    }
                }
                return _CommandTimeout;
            }
        }
        public int ConnectionTimeout
        {
            get
            {
                if (_ConnectionTimeout <= 0)
                {
                    _ConnectionTimeout = Registry.Default.ReadValue(this.GetType().FullName, "ConnectionTimeout", _DefaultConnectionTimeout);
                    if (_ConnectionTimeout <= 0)
                    {
                        _ConnectionTimeout = _DefaultConnectionTimeout;
                    }
                }
                return _ConnectionTimeout;
            }
        }
        public CultureInfo CultureInfo
        {
            get { return m_CultureInfo; }
            set { m_CultureInfo = value; }
        }
        public event EventHandler SettingsChanged;
        protected void RaiseSettingsChanged()
        {
            if (SettingsChanged != null) SettingsChanged(this, EventArgs.Empty);
        }
        protected string m_OrderBy = "";
        /// <summary>
        /// Raises SettingsChanged on every assignment, even when the value is unchanged, and does
        /// so outside the lock.
        /// </summary>
        public string SQL
        {
            get { return m_SQL; }
            set
            {
                lock (thisLock)
                {
                    m_SQL = value;
                }
                RaiseSettingsChanged();
            }
        }
        public string OrderBy
        {
            get { return m_OrderBy; }
            set
            {
                lock (thisLock)
                {
                    m_OrderBy = value;
                }
                RaiseSettingsChanged();
            }
        }
        protected string m_FilterExpression = "";
        public string FilterExpression
        {
            get { return m_FilterExpression; }
            set
            {
                lock (thisLock)
                {
                    m_FilterExpression = value;
                }
                RaiseSettingsChanged();
            }
        }

        public string ConnectionString
        {
            get { return m_connectionString; }
            // A new connection string invalidates the cached SQL, and when m_AutoChangeProperties
            // is true it also drops the table name, since both belonged to the old source.
            set
            {
                lock (thisLock)
                {
                    m_connectionString = value;
                    m_SQL = null;
                    if (m_AutoChangeProperties)
                        m_TableName = null;
                }
                RaiseSettingsChanged();
            }
        }

        /// <summary>
        /// Subclasses that can build a connection string override this; the base always throws.
        /// </summary>
        public virtual string GetConnectionString(bool bReadOnly)
        {
            throw new NotImplementedException("Diese Methode ist für den gewählten Provider nicht verfügbar.");
        }

        public virtual string TableName
        {
            get { return m_TableName; }
            // Calls Refresh after raising the event, which resets the probe throttle so the next
            // TryRetrieveData checks the new table.
            set
            {
                lock (thisLock)
                {
                    m_TableName = value;
                    m_SQL = null;
                }
                RaiseSettingsChanged();
                Refresh();
            }
        }
        /// <summary>
        /// The probe is throttled. The first call stores the current tick and probes. A call within
        /// 2000 ms of the last success returns at once without touching the database. Because a
        /// failure resets the stamp to 0, calls after a failure always probe. With a table name the
        /// probe runs Preview; without one it only opens and closes a connection.
        /// </summary>
        public virtual void TryRetrieveData()
        {
            try
            {
                if (_LastTryRetrieveData == 0)
                {
                    _LastTryRetrieveData = Environment.TickCount;
                }
                else if (Environment.TickCount - _LastTryRetrieveData < 2000)
                {
                    return;
                }

                if (m_TableName != null)
                {
                    // The result is discarded; only whether Preview throws matters.
                    var tbl = Preview;
                }
                else
                {
                    var con = GetConnection();
                    con.Open();
                    con.Close();
                }
                _LastTryRetrieveData = Environment.TickCount;
            }
            catch (Exception ex)
            {
                _LastTryRetrieveData = 0;
                HandleException(ex);
            }
        }

        /// <summary>
        /// Wraps the exception and keeps its message. An override that does not throw makes Preview
        /// return null and lets TryRetrieveData finish quietly.
        /// </summary>
        protected virtual void HandleException(Exception ex)
        {
            throw new Exception(ex.Message, ex);
        }

        /// <summary>
        /// Also returns true when TryRetrieveData returned early because of the throttle.
        /// </summary>
        public virtual bool CanRetrieveData
        {
            get
            {
                try
                {
                    TryRetrieveData();
                    return true;
                }
                catch
                {
                }
                return false;
            }
        }
        /// <summary>
        /// A cached connection is reused only if it is neither Open nor Broken. For example, a
        /// connection still open for another reader is not shared; a new one is created and
        /// replaces it in the dictionary.
        /// </summary>
        public static T GetConnectionFromPool<T>(string connectionString, Func<T> createFunc)
          where T : IDbConnection
        {
            T result;
            if (_ConnectionPool.ContainsKey(connectionString))
            {
                var con = _ConnectionPool[connectionString];
                if (con.State != ConnectionState.Broken && con.State != ConnectionState.Open)
                {
                    return (T)con;
                }
            }
            result = createFunc();
            _ConnectionPool[connectionString] = result;

            return result;
        }
        /// <summary>
        /// Swaps in an empty dictionary before disposing the old entries, so callers during cleanup
        /// see the new pool.
        /// </summary>
        public static void CleanConnectionPool()
        {
            var oldPool = _ConnectionPool;
            _ConnectionPool = new Dictionary<string, IDbConnection>();
            foreach (var item in oldPool)
            {
                item.Value.Dispose();
            }
        }
        public virtual bool UseSQLBrackets
        {
            get { return true; }
        }

        /// <summary>
        /// Requires a non-null m_TableName. Index {0} is the table, {1} is "*" and {2} is OrderBy.
        /// With brackets, "dbo.Orders" becomes "dbo].[Orders", relying on DefaultSQL to supply the
        /// outer brackets. When both an order and a filter apply, the filter fragment's {2} is
        /// renumbered to {3} so the filter text does not collide with the order text.
        /// </summary>
        protected string BuildSQLStatement(string DefaultSQL, string OrderBySQL = "", string FilterSQL = "")
        {
            string table = UseSQLBrackets ? m_TableName.Replace(".", "].[") : m_TableName;

            if (!OrderBy.IsNullOrDBNullOrEmptyString() && !OrderBySQL.IsNullOrDBNullOrEmptyString())
            {
                if (!FilterExpression.IsNullOrDBNullOrEmptyString() && !FilterSQL.IsNullOrDBNullOrEmptyString())
                {
                    return string.Format(DefaultSQL + FilterSQL.Replace("{2}", "{3}") + OrderBySQL, table, "*", OrderBy, FilterExpression);
                }
                return string.Format(DefaultSQL + OrderBySQL, table, "*", OrderBy);
            }
            else
            {
                if (!FilterExpression.IsNullOrDBNullOrEmptyString() && !FilterSQL.IsNullOrDBNullOrEmptyString())
                {
                    return string.Format(DefaultSQL + FilterSQL, table, "*", FilterExpression);
                }
                return string.Format(DefaultSQL, table, "*");
            }
        }

        /// <summary>
        /// Same scheme, but {2} is MaxPreviewRows, so OrderBy moves to {3} and, when both apply,
        /// the filter fragment's {3} is renumbered to {4}.
        /// </summary>
        protected virtual string BuildPreviewSQLStatement(string DefaultSQL, string OrderBySQL = "", string FilterSQL = "")
        {
            string table = UseSQLBrackets ? m_TableName.Replace(".", "].[") : m_TableName;

            if (!OrderBy.IsNullOrDBNullOrEmptyString() && !OrderBySQL.IsNullOrDBNullOrEmptyString())
            {
                if (!FilterExpression.IsNullOrDBNullOrEmptyString() && !FilterSQL.IsNullOrDBNullOrEmptyString())
                {
                    return string.Format(DefaultSQL + FilterSQL.Replace("{3}", "{4}") + OrderBySQL, table, "*", MaxPreviewRows, OrderBy, FilterExpression);
                }
                return string.Format(DefaultSQL + OrderBySQL, table, "*", MaxPreviewRows, OrderBy);
            }
            else
            {
                if (!FilterExpression.IsNullOrDBNullOrEmptyString() && !FilterSQL.IsNullOrDBNullOrEmptyString())
                {
                    return string.Format(DefaultSQL + FilterSQL, table, "*", MaxPreviewRows, FilterExpression);
                }
                return string.Format(DefaultSQL, table, "*", MaxPreviewRows);
            }
        }

        /// <summary>
        /// AddWithKey brings in primary key information, and only the first row is fetched. On a
        /// ConstraintException, that row's RowError is added to the message. The table is detached
        /// from the DataSet, renamed and cleared, so only columns remain; it returns null if no
        /// table came back.
        /// </summary>
        protected virtual DataTable GetSchemaTable(System.Data.Common.DbDataAdapter adp)
        {
            DataTable result = null;
            DataSet ds = new DataSet();
            adp.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            try
            {
                adp.Fill(ds, 0, 1, m_TableName);
            }
            catch (ConstraintException cex)
            {
                if (ds.Tables.Count > 0)
                {
                    var tbl = ds.Tables[0];
                    if (tbl.Rows.Count > 0)
                    {
                        var rowError = tbl.Rows[0].RowError;
                        if (!string.IsNullOrEmpty(rowError))
                        {
                            throw new ConstraintException(cex.Message + "\r\n\r\n" + rowError, cex);
                        }
                    }
                }
                throw;
            }
            if (ds.Tables.Count > 0)
            {
                result = ds.Tables[0];
                ds.Tables.Remove(result);
                result.TableName = m_TableName;
                result.Clear();
            }
            return result;
        }

        /// <summary>
        /// Returns the column's own type; the table and culture arguments are not used.
        /// </summary>
        public static Type GetBestTypeForColumn(DataTable tbl, DataColumn col, CultureInfo culture)
        {
            return col.DataType;
        }

        /// <summary>
        /// Uses the stored SQL if there is one, otherwise the preview statement. The connection is
        /// closed in finally, and the close is timed by the performance monitor.
        /// </summary>
        public DataTable Schema
        {
            get
            {
                string localSSQL = SQL;
                if (localSSQL == null)
                {
                    localSSQL = BuildPreviewSQLStatement();
                }
                System.Data.Common.DbDataAdapter dbAdp = GetDataAdapter(localSSQL, GetConnection());
                dbAdp.SelectCommand.Connection.Open();
                try
                {
                    PatchConnection(dbAdp.SelectCommand.Connection);
                    return GetSchemaTable(dbAdp);
                }
                finally
                {
                    var pm = PerformanceMonitorSource?.GetPerformanceMonitor();
                    var pa = new PerformanceMonitorAction(GetPerformanceMonitorEntryCloseConnection(pm?.UseAnonymousCaptions ?? true));
                    pa.ReportToMonitor = pm;
                    pa.Begin();
                    dbAdp.SelectCommand.Connection.Close();
                    pa.End();
                }
            }
        }

        /// <summary>
        /// Anonymous captions avoid putting the provider's Caption into monitor output.
        /// </summary>
        private string GetPerformanceMonitorEntryCloseConnection(bool anonymous)
        {
            if (anonymous)
            {
                return "Schließen einer SQL-Provider-Verbindung";
            }
            return "Schließen der Verbindung in " + this.Caption;
        }


        /// <summary>
        /// Always builds a fresh preview statement and ignores the stored SQL. The statement
        /// receives MaxPreviewRows, but Fill keeps at most 20 rows. Any failure goes to
        /// HandleException, and null is returned if that does not throw.
        /// </summary>
        public virtual DataTable Preview
        {
            get
            {
                string localSql = BuildPreviewSQLStatement();

                DataTable result = null;
                System.Data.Common.DbDataAdapter dbAdp = GetDataAdapter(localSql, GetConnection());
                dbAdp.SelectCommand.CommandTimeout = CommandTimeout;
                Trace.TraceInformation("Preview: {0}", this.GetType().Name);
                try
                {
                    dbAdp.SelectCommand.Connection.Open();
                    try
                    {
                        PatchConnection(dbAdp.SelectCommand.Connection);
                        DataSet ds = new DataSet();
                        dbAdp.Fill(ds, 0, 20, m_TableName);
                        if (ds.Tables.Count > 0)
                        {
                            result = ds.Tables[0];
                            ds.Tables.Remove(result);
                            result.TableName = m_TableName;
                        }
                        return result;
                    }
                    finally
                    {
                        var pm = PerformanceMonitorSource?.GetPerformanceMonitor();
                        var pa = new PerformanceMonitorAction(GetPerformanceMonitorEntryCloseConnection(pm?.UseAnonymousCaptions ?? true));
                        pa.ReportToMonitor = pm;
                        pa.Begin();
                        dbAdp.SelectCommand.Connection.Close();
                        pa.End();
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    return null;
                }
            }
        }


        /// <summary>
        /// Clears SQL through the setter so the next read rebuilds the statement; this raises
        /// SettingsChanged.
        /// </summary>
        public bool Prepare()
        {
            SQL = null;
            return true;
        }

        /// <summary>
        /// The lock is held for the entire load, so setters on other threads wait until it
        /// finishes.
        /// </summary>
        public DataTable Table
        {
            get
            {
                lock (thisLock)
                {
                    return InternalGetTable();
                }
            }
        }



        /// <summary>
        /// Hook that runs right after each connection is opened and before it is used; it does
        /// nothing by default.
        /// </summary>
        protected virtual void PatchConnection(IDbConnection con)
        {
        }
        /// <summary>
        /// Stores the built statement in the field, so no SettingsChanged is raised.
        /// CloseConnection ties the connection's life to the returned reader. If opening or
        /// executing fails, the connection is closed and the command disposed before rethrowing.
        /// </summary>
        public virtual IDataReader CreateReader()
        {
            if (SQL == null)
            {
                m_SQL = BuildSQLStatement();
            }

            var con = GetConnection();
            var cmd = GetCommand(SQL, con);
            System.Diagnostics.Trace.TraceInformation("Reader: {0}, SQL: {1}", this.GetType().Name, cmd.CommandText);
            cmd.Connection.Open();
            try
            {
                PatchConnection(cmd.Connection);

                IDataReader result = cmd.ExecuteReader(System.Data.CommandBehavior.SequentialAccess | System.Data.CommandBehavior.CloseConnection);
                return result;
            }
            catch
            {
                cmd.Connection.Close();
                cmd.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The preview statement is rebuilt on every call and never stored.
        /// </summary>
        public virtual IDataReader CreatePreviewReader()
        {
            string localSql = BuildPreviewSQLStatement();

            var con = GetConnection();
            var cmd = GetCommand(localSql, con);
            System.Diagnostics.Trace.TraceInformation("PreviewReader: {0}, SQL: {1}", this.GetType().Name, cmd.CommandText);
            cmd.Connection.Open();
            try
            {
                PatchConnection(cmd.Connection);

                IDataReader result = cmd.ExecuteReader(System.Data.CommandBehavior.SequentialAccess | System.Data.CommandBehavior.CloseConnection);
                return result;
            }
            catch
            {
                cmd.Connection.Close();
                cmd.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Sets SQL through the property, which raises SettingsChanged, before Schema reads it. The
        /// schema therefore comes from the full statement, not the preview one.
        /// </summary>
        protected virtual DataTable InternalGetTable()
        {
            if (SQL == null)
            {
                SQL = BuildSQLStatement();
            }
            DataTable result = null;
            result = Schema.Copy();
            try
            {
                using (IDataReader rdr = CreateReader())
                {
                    // Load with OverwriteChanges fills the copied schema. TableFillError sets
                    // Continue, so a row that fails conversion is skipped instead of ending the
                    // load.
                    result.Load(rdr, LoadOption.OverwriteChanges, TableFillError);
                }
            }

            finally
            {
                result.TableName = TableName;
            }
            return result;
        }
        private void TableFillError(object sender, FillErrorEventArgs e)
        {
            e.Continue = true;
        }

        /// <summary>
        /// Resetting the stamp makes the next TryRetrieveData probe immediately.
        /// </summary>
        public virtual void Refresh()
        {
            _LastTryRetrieveData = 0;
        }



        /// <summary>
        /// The setters run in order. ConnectionString then TableName each clear m_SQL, so a stored
        /// SQL attribute does not survive loading, and TableName also calls Refresh. A non-zero
        /// CultureInfo LCID takes precedence over the Culture name. An invalid LCID is logged and
        /// leaves the culture unchanged.
        /// </summary>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper r = new LTXmlReaderHelper(reader);
            SQL = r.GetAttribute("SQL");
            ConnectionString = r.GetAttribute("ConnectionString");
            TableName = r.GetAttribute("TableName");

            int nLCID = r.GetAttribute("CultureInfo", 0);
            if (nLCID != 0)
            {
                try
                {
                    m_CultureInfo = new CultureInfo(nLCID);
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceAndReportError(string.Format("SqlBasedDataProvider: lcid: {0}", nLCID), ex, true, true);
                }
            }
            else
            {
                string cultureName = r.GetAttribute("Culture");
                if (!string.IsNullOrEmpty(cultureName))
                {
                    m_CultureInfo = new CultureInfo(cultureName);
                }
            }
            r.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// Writes the culture only by name, so ReadXml takes the Culture branch for data saved
        /// here.
        /// </summary>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper w = new LTXmlWriterHelper(writer);
            w.WriteAttributeString("SQL", SQL);
            w.WriteAttributeString("ConnectionString", ConnectionString);
            w.WriteAttributeString("TableName", TableName);
            w.WriteAttributeString("Culture", m_CultureInfo.Name);
            w.WriteBaseClass(base.WriteXml);
        }

        /// <summary>
        /// Optional; when null, close timings report to no monitor and use the anonymous caption.
        /// </summary>
        public IPerformanceMonitorSource PerformanceMonitorSource { get; set; }
  }
}
