/*
 * Exposes a document data source to COM: choosing its provider, toggling whether its data is
 * linked, refreshing it, and loading or appending rows from readers, DataTables, XML strings and
 * OLE DB queries. Every load or append funnels into one of two paths. Each path swaps a temporary
 * provider into the wrapped data source with persistence off, runs a refresh or a table append,
 * then restores the previous provider and persistence flag. Two nested providers adapt an open
 * IDataReader, or an OLE DB connection string and SQL, to the BriveVik provider contract for those
 * swaps. Errors recorded in the document's XML status list during a refresh surface as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using Easymap.AddIn.Data.Provider;

namespace Easymap.AddIn.Data
{
    /// <summary>
    /// Represents a data source
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ITableDataSource))]
    [ComSourceInterfaces(typeof(LTComponentEvents))]
    public class TableDataSource : DataSource, ITableDataSource
    {
        internal TableDataSource()
		{
		}

		/// <summary>
		/// Yields null when the wrapped object is not an EMDataSource; members below that
		/// dereference it without a check then throw NullReferenceException.
		/// </summary>
		internal BriveVik.Easymap.App.DataManager.EMDataSource EMDataSource
		{
			get
			{
				return Object as BriveVik.Easymap.App.DataManager.EMDataSource;
			}
		}

		internal BriveVik.Easymap.App.DataManager.EMDataSource EMDataSourceValid
		{
			get
			{
				return Object as BriveVik.Easymap.App.DataManager.EMDataSource;
			}
		}

		/// <summary>
		/// Throws InvalidOperationException when no EMDataSource is wrapped; otherwise it is true
		/// when the source has a data manager, which Refresh also requires before refreshing the
		/// data.
		/// </summary>
		internal bool EMIsAdded
		{
			get
			{
				if (EMDataSource == null)
				{
					throw new InvalidOperationException();
				}
				return EMDataSourceValid.DataManager != null;
			}
		}

		public bool Linked
        {
            // Linked is the inverse of PersistData; with no data source wrapped the getter reports
            // true, while the setter dereferences the source directly.
            get { return !(this.EMDataSource?.PersistData ?? false); }
            set { this.EMDataSourceValid.PersistData = !value; }
        }

        public Provider.DataProvider DataProvider
        {
            get 
            {
                if (EMDataSource == null)
                {
                    return null;
                }
                // Returns a wrapper for whatever provider the source currently holds, cast to the
                // add-in DataProvider type.
                return (Provider.DataProvider) Creator.Current.CreateWrapper(EMDataSource.DataProvider, Document, true);
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                // A provider can only be assigned once: a missing source, or one that already has
                // a provider, throws InvalidOperationException.
                if (EMDataSource == null || EMDataSource.DataProvider != null)
                {
                    throw new InvalidOperationException();
                }
                EMDataSource.DataProvider = value.EMDataProvider;
                // Columns are generated from the newly assigned provider, and the source caption
                // is overwritten with the provider's table title.
                EMDataSource.AutoGenerateColumns();
                Caption = value.TableTitle;
                value.UseWeakReference = true;
            }
        }

        public string[] PrimaryKey
        {
            get { return CDataSource.PrimaryKey; }
        }

        public void Refresh()
        {
            try
            {
                var ds = EMDataSource;
                // A source not yet added to a data manager skips its own data refresh, but the
                // document's views are still refreshed.
                if (ds != null && ds.DataManager != null)
                {
                    ds.DataManager.Refresh(ds, false);
                }
                Document.EMDocument.ViewManager.Refresh();
            }
            finally
            {
                // Errors recorded during the refresh sit in the document's status list. Only the
                // first becomes the thrown exception, using its exception's message when there is
                // one. The whole list is cleared so later calls do not report the same error
                // again. An exception thrown here replaces any exception already propagating from
                // the try block.
                if (Document.EMDocument.XmlStatusInfoList.Count > 0)
                {
                    var info = Document.EMDocument.XmlStatusInfoList[0];
                    Document.EMDocument.XmlStatusInfoList.Clear();
                    var msg = (info.Exception == null) ? info.Message : info.Exception.Message;
                    throw new Exception(msg, info.Exception);
                }
            }
        }
        public void LoadDataFromDataReader(IDataReader dataReader)
        {
            // Reader and table loads without an explicit culture use the current culture; the XML
            // paths below pass InvariantCulture instead.
            LoadDataFromDataReader(dataReader, CultureInfo.CurrentCulture);
        }

        public void LoadDataFromDataReader(IDataReader dataReader, CultureInfo culture)
        {
            // TryRetrieveData throws InvalidOperationException when the reader is null or already
            // closed, before the data source is touched.
            var p = new DataReaderProvider();
            p.CultureInfo = culture;
            p.Reader = dataReader;
            p.TryRetrieveData();
            LoadDataFromProvider(p);
        }

        internal void LoadDataFromProvider(BriveVik.Data.IDataProvider p)
        {
            // Saves the current provider and persistence flag so the finally block restores them
            // even when Refresh throws; the temporary provider stays in place only for this one
            // refresh.
            var old = EMDataSource.DataProvider;
            var oldLink = EMDataSource.PersistData;
            try
            {
                // Persistence is switched off while the temporary provider is active, so the
                // source reads as linked during the refresh.
                EMDataSource.PersistData = false;
                EMDataSource.DataProvider = p;
                Refresh();
            }
            finally
            {
                EMDataSource.DataProvider = old;
                EMDataSource.PersistData = oldLink;
            }
        }

        public void AddDataFromDataReader(IDataReader dataReader)
        {
            AddDataFromDataReader(dataReader, CultureInfo.CurrentCulture);
        }

        public void AddDataFromDataReader(IDataReader dataReader, CultureInfo culture)
        {
            var p = new DataReaderProvider();
            p.CultureInfo = culture;
            p.Reader = dataReader;
            p.TryRetrieveData();            
            AddDataFromProvider(p);
        }

        internal void AddDataFromProvider(BriveVik.Data.IDataProvider p)
        {
            var old = EMDataSource.DataProvider;
            var oldLink = EMDataSource.PersistData;
            try
            {
                EMDataSource.PersistData = false;
                EMDataSource.DataProvider = p;
                // Brackets the append in a batch update; EndDataBatchUpdate runs even when
                // AddTable throws, before the outer finally restores the provider.
                EMDataSource.BeginDataBatchUpdate();
                try
                {
                    // Unlike the load path, this appends a table through the adapter and calls no
                    // Refresh, so neither the view refresh nor the status-list check runs here.
                    EMDataSource.Adapter.AddTable();
                }
                finally
                {
                    EMDataSource.EndDataBatchUpdate();
                }
            }
            finally
            {
                EMDataSource.DataProvider = old;
                EMDataSource.PersistData = oldLink;
            }
        }

        public void LoadDataFromDataTable(DataTable table)
        {
            LoadDataFromDataTable(table, CultureInfo.CurrentCulture);
        }

        public void LoadDataFromDataTable(DataTable table, CultureInfo culture)
        {
            // ArgumentNullException is raised before any reader is created.
            if (table == null)
            {
                throw new ArgumentNullException("Table");
            }
            // The table reader is closed in the finally block whether the load succeeds or not;
            // the temporary provider only borrows it.
            var reader = table.CreateDataReader();
            try
            {
                LoadDataFromDataReader(reader, culture);
            }
            finally
            {
                reader.Close();
            }
        }

        public void AddDataFromDataTable(DataTable table)
        {
            AddDataFromDataTable(table, CultureInfo.CurrentCulture);
        }

        public void AddDataFromDataTable(DataTable table, System.Globalization.CultureInfo culture)
        {
            if (table == null)
            {
                throw new ArgumentNullException("Table");
            }
            var reader = table.CreateDataReader();
            try
            {                
                AddDataFromDataReader(reader, culture);
            }
            finally
            {
                reader.Close();
            }
        }

        public void LoadDataFromXmlString(string xml)
        {
            DataTable tbl = null;
            if (!string.IsNullOrEmpty(xml))
            {
                // WhitespaceHandling.None drops whitespace nodes, and a null XmlResolver stops
                // external resources being resolved while the DataSet reads the XML.
                var reader = new XmlTextReader(new StringReader(xml));
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.XmlResolver = null;
                var ds = new DataSet();
                ds.ReadXml(reader);
                // Only the first table is loaded. XML that yields no table throws
                // InvalidOperationException, while a null or empty string becomes an empty table
                // named "dummy".
                if (ds.Tables.Count == 0)
                {
                    throw new InvalidOperationException();
                }
                tbl = ds.Tables[0];
            }
            else
            {
                tbl = new System.Data.DataTable("dummy");

            }
            // XML text is always loaded with the invariant culture, independent of the caller's
            // locale.
            LoadDataFromDataTable(tbl, System.Globalization.CultureInfo.InvariantCulture);
        }

        public void AddDataFromXmlString(string xml)
        {
            // Mirrors LoadDataFromXmlString step for step, differing only in appending through
            // AddDataFromDataTable.
            DataTable tbl = null;
            if (!string.IsNullOrEmpty(xml))
            {
                var reader = new XmlTextReader(new StringReader(xml));
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.XmlResolver = null;
                var ds = new DataSet();
                ds.ReadXml(reader);
                if (ds.Tables.Count == 0)
                {
                    throw new InvalidOperationException();
                }
                tbl = ds.Tables[0];
            }
            else
            {
                tbl = new System.Data.DataTable("dummy");

            }
            AddDataFromDataTable(tbl, System.Globalization.CultureInfo.InvariantCulture);
        }

        public void LoadDataFromOleDBConnection(string oleDBConnectionString, string oleDBSql)
        {
            // TryRetrieveData here only checks that the connection string and SQL are non-empty;
            // the connection is opened later, when the provider is asked for a reader or schema.
            var p = new OleDbProvider(oleDBConnectionString, oleDBSql);
            p.TryRetrieveData();
            LoadDataFromProvider(p);
        }

        public void AddDataFromOleDBConnection(string oleDBConnectionString, string oleDBSql)
        {
            var p = new OleDbProvider(oleDBConnectionString, oleDBSql);
            p.TryRetrieveData();
            AddDataFromProvider(p);            
        }
                
        public bool DataViewEnabled
        {
            get
            {
                var hasView = CDataSource as BriveVik.Data.Common.Interfaces.IFilteredViewSourceChanged;
                return (hasView != null) && (hasView.UseFilteredView);
            }
            set
            {
                var hasView = CDataSource as BriveVik.Data.Common.Interfaces.IFilteredViewSourceChanged;
                if (hasView != null)
                {
                    hasView.UseFilteredView = value;
                }
            }
        }

        public FilteredDataSource GetDataView()
        {
            var hasView = CDataSource as BriveVik.Data.Common.Interfaces.IFilteredViewSource;
            if (hasView != null)
            {
                return Creator.CreateWrapper<FilteredDataSource>(hasView.GetFilteredView(), Document);
            }
            return null;
        }

        /// <summary>
        /// Adapts an already open IDataReader to the provider contract for one temporary load or
        /// append. Its titles are fixed placeholder strings, and preview, table and property-page
        /// features are empty or throw NotSupportedException.
        /// </summary>
        private class DataReaderProvider : BriveVik.Common.ComponentModel.LTComponent, BriveVik.Data.IDataProvider
        {
            
            internal DataReaderProvider()
            {
                CultureInfo = System.Globalization.CultureInfo.CurrentCulture;
                TableName = "Dummy"; 
            }

            public string Title
            {
                get { return ""; }
            }
            public string Description
            {
                get { return ""; }
            }
            public string TableTitle
            {
                get { return "Dummy"; }
            }
            public BriveVik.Drawing.IImage GetIcon(BriveVik.Common.Graphics.IconProviderArgs args)
            {
                return null;
            }
            public bool CanUseProvider
            {
                get { return true; }
            }
            public bool CanSerialize
            {
                get { return false; }
            }

            public System.Globalization.CultureInfo CultureInfo
            {
                get;
                set;
            }
            public IDataReader Reader
            {
                get;
                set;
            }
            public void TryRetrieveData()
            {
                if (!CanRetrieveData)
                {
                    throw new InvalidOperationException();
                }
            }
            public bool CanRetrieveData
            {
                // A closed reader counts the same as no reader.
                get { return Reader != null && !Reader.IsClosed; }
            }

            public string TableName
            {
                get;
                set;
            }
            public System.Data.DataTable Preview
            {
                get { throw new NotSupportedException(); }
            }
            public System.Data.DataTable Schema
            {
                get 
                {

                    // Builds an empty DataTable with one column per reader column, named from the
                    // ColumnName value and typed from the DataType value of each schema row;
                    // throws when the reader is null or closed.
                    TryRetrieveData();
                    DataTable dt = null;
                    DataTable schemaTable = Reader.GetSchemaTable();
                    dt = new DataTable("Schema");
                    foreach (DataRow row in schemaTable.Rows)
                    {
                        dt.Columns.Add(row["ColumnName"].ToString(), (Type)row["DataType"]);
                    }
                    return dt;
                }
            }

            public bool Prepare()
            {
                return true;
            }

            public IDataReader CreateReader()
            {
                // Hands out the single forward-only reader it was given rather than a new one, so
                // its rows can be consumed only once.
                return Reader;
            }

            public IDataReader CreatePreviewReader()
            {
                throw new NotSupportedException();
            }

            public DataTable Table
            {
                get { throw new NotSupportedException(); }
            }

            public void Refresh()
            {
            }

            public event EventHandler SettingsChanged;

            /// <summary>
            /// Disposes the held reader and clears it, after which CanRetrieveData reports false.
            /// </summary>
            public override void Dispose()
            {
                if (Reader != null)
                {
                    Reader.Dispose();
                }
                Reader = null;
                base.Dispose();
            }


            public System.Collections.Generic.List<BriveVik.Common.Controls.Wizard.WizardPage> PropertyPages
            {
                get
                {
                    return new System.Collections.Generic.List<BriveVik.Common.Controls.Wizard.WizardPage>();
                }
            }
        }

        /// <summary>
        /// Adapts an OLE DB connection string and SQL query to the provider contract. It caches the
        /// schema, and the reader opened to obtain that schema, so the same result set can serve
        /// the next data read.
        /// </summary>
        private class OleDbProvider : BriveVik.Common.ComponentModel.LTComponent, BriveVik.Data.IDataProvider
        {
            private IDataReader _CurrentReader;
            private System.Data.DataTable _Schema;

            internal OleDbProvider(string connectionString, string sql)
            {
                CultureInfo = System.Globalization.CultureInfo.CurrentCulture;
                TableName = "Dummy";
                this.ConnectionString = connectionString;
                this.Sql = sql;
            }

            public string ConnectionString
            {
                get;
                set;
            }
            public string Sql
            {
                get;
                set;
            }
            public string Title
            {
                get { return ""; }
            }
            public string Description
            {
                get { return ""; }
            }
            public string TableTitle
            {
                get { return "Dummy"; }
            }

            public BriveVik.Drawing.IImage GetIcon(BriveVik.Common.Graphics.IconProviderArgs args)
            {
                return null;
            }

            public bool CanUseProvider
            {
                get { return true; }
            }

            public bool CanSerialize
            {
                get { return false; }
            }

            public System.Globalization.CultureInfo CultureInfo
            {
                get;
                set;
            }            

            public void TryRetrieveData()
            {
                if (!CanRetrieveData)
                {
                    throw new InvalidOperationException();
                }
            }

            public bool CanRetrieveData
            {
                get 
                {
                    // Only checks that both strings are present; no connection is attempted here.
                    return (!String.IsNullOrEmpty(this.ConnectionString)) && (!String.IsNullOrEmpty(this.Sql)); 
                }
            }

            public string TableName
            {
                get;
                set;
            }
            public System.Data.DataTable Preview
            {
                get { throw new NotSupportedException(); }
            }
            public System.Data.DataTable Schema
            {
                get
                {
                    // The schema is built once and reused until Refresh clears it.
                    if (_Schema != null)
                    {
                        return _Schema;
                    }
                    if (_CurrentReader == null)
                    {
                        // The reader opened for the schema is kept in _CurrentReader, so the next
                        // CreateReader call returns it instead of running the query a second time.
                        _CurrentReader = CreateReader(System.Data.CommandBehavior.SingleResult | System.Data.CommandBehavior.SequentialAccess | System.Data.CommandBehavior.CloseConnection);
                    }
                    DataTable schemaTable = _CurrentReader.GetSchemaTable();
                    _Schema = new DataTable();
                    foreach (DataRow row in schemaTable.Rows)
                    {
                        _Schema.Columns.Add(row["ColumnName"].ToString(), (Type)row["DataType"]);
                    }
                    return _Schema;
                }
            }

            public bool Prepare()
            {
                return true;
            }

            /// <summary>
            ///  Gets a connection from the internal pool or creates a new one
            /// </summary>
            /// <returns>The connection</returns>
            private  System.Data.OleDb.OleDbConnection CreateConnection()
            {
                // Passes the connection string, and a factory for a new OleDbConnection on that
                // string, to the shared pool lookup.
                return BriveVik.Data.Providers.Common.SQLBasedDataProvider.GetConnectionFromPool(this.ConnectionString, () =>
                {
                    return new System.Data.OleDb.OleDbConnection(this.ConnectionString);
                });
            }
       

            /// <summary>
            ///  Creates a command for this provider
            /// </summary>
            /// <param name="conn">The connection the command runs on</param>
            /// <returns>The command</returns>
            private System.Data.OleDb.OleDbCommand CreateCommand(System.Data.OleDb.OleDbConnection conn)
            {
                System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand(this.Sql, (System.Data.OleDb.OleDbConnection)conn);
                return cmd;
            }

            /// <summary>
            /// Creates a new reader for the command and connection
            /// </summary>
            /// <returns>A new reader</returns>
            private System.Data.IDataReader CreateReader(System.Data.CommandBehavior behavior)
            {
                var conn = CreateConnection();
                if (conn == null)
                {
                    throw new InvalidOperationException("Connection not supported");
                }
                var cmd = CreateCommand(conn);
                if (cmd == null)
                {
                    throw new InvalidOperationException("Command not supported");
                }
                // A pooled connection may already be open, so it is opened only when closed.
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
                // With CloseConnection, closing the returned reader also closes its connection;
                // SequentialAccess means each row's columns must be read in order.
                return cmd.ExecuteReader(behavior);
            }
            public IDataReader CreateReader()
            {
                // A reader cached by Schema is returned again on every call until Refresh clears
                // it.
                if (_CurrentReader != null)
                {
                    return _CurrentReader;
                }
                return CreateReader(CommandBehavior.SingleResult | CommandBehavior.SequentialAccess | CommandBehavior.CloseConnection);
            }

            public IDataReader CreatePreviewReader()
            {
                throw new NotSupportedException();
            }

            public DataTable Table
            {
                get { throw new NotSupportedException(); }
            }

            public void Refresh()
            {
                // Drops the cached schema and closes the cached reader, ignoring any error from
                // Close, so the next Schema or CreateReader call runs the query afresh.
                if (_Schema != null)
                {
                    _Schema = null; 
                }
                if (_CurrentReader != null)
                {
                    try
                    {
                        _CurrentReader.Close();
                    }
                    catch
                    {
                    }
                    _CurrentReader = null;
                }
            }

            public event EventHandler SettingsChanged;

            public System.Collections.Generic.List<BriveVik.Common.Controls.Wizard.WizardPage> PropertyPages
            {
                get
                {
                    return new System.Collections.Generic.List<BriveVik.Common.Controls.Wizard.WizardPage>();
                }
            }
        }
    }
}
