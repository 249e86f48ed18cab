using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.Common;
using System.Windows.Forms;
using System.ComponentModel.Design;
using BriveVik.Drawing;
using System.Xml;
using System.Linq;
using System.Xml.Schema;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Providers.Common;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Common.Interfaces;

namespace BriveVik.Data.Providers.ODBCDataProvider
{
    /// <summary>
    /// Represents a data provider that uses an ODBC data connection and retrieves the necessary data by using a sql statement.
    /// </summary>		
    [Editor(typeof(UI.WinformsPropertyEditors.ODBCDataProviderEditor), typeof(WinformsPropertyPageEditor))]
    public class ODBCDataProvider : SQLBasedDataProvider, IExternalResourceDependent,
        IOffersExtendedDataProviderOptions
    {

        public ODBCDataProvider()
        {
            Caption = Properties.Resources.ODBCDataProviderCaption;
        }

        #region Provider properties

        /// <summary>
        /// Returns the title of the provider.
        /// </summary>
        public override string Title
        {
            get { return Properties.Resources.ODBCDataProviderCaption; }
        }

        /// <summary>
        /// Returns the title that is used as String.Format parameter to edit the table title.
        /// </summary>
        public override string TableTitle
        {
            get { return Properties.Resources.ODBCDataProviderCaption; }
        }

        /// <summary>
        /// Returns the description of the provider.
        /// </summary>
        public override string Description
        {
            get { return Properties.Resources.ODBCDataProviderDescription; }
        }


        public override BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
        {
            return XamlImage.GetBitmap(Properties.Resources.ODBC, args.Size, args.BackColor, false);
        }

        /// <summary>
        /// Returns true if the provider can be used i.e. if all settings were filled.
        /// </summary>
        public override bool CanUseProvider
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true if the provider can be serialized.
        /// </summary>
        public override bool CanSerialize
        {
            get { return true; }
        }

        /// <summary>
        /// Contains wizardpages.
        /// </summary>
        private List<WizardPage> wizardPages;

        /// <summary>
        /// Gets the paged that will be shown in the designer.
        /// </summary>
        /// <value>The property pages.</value>
        public override List<WizardPage> PropertyPages
        {
            get
            {
                // The pages are built once and cached; later calls return the same list.
                if (this.wizardPages == null)
                {
                    this.wizardPages = new List<WizardPage>();

                    var c = new ODBCDataProviderPage1();
                    c.Provider = this;
                    this.wizardPages.Add(c);

                    var c2 = new ODBCDataProviderPage2();
                    c2.Provider = this;
                    this.wizardPages.Add(c2);

                    // The order and filter pages are created only when debug features are on, and
                    // are not added to the returned list.
                    if (GlobalConfig.DebugFeatures)
                    {
                        // modify query page
                        this.PageOrder = new ODBCDataProviderPage3();
                        this.PageOrder.Provider = this;

                        // page filter stuff
                        this.PageFilter = new PageChooseFilter();
                        this.PageFilter.Provider = this;
                    }

                }

                return this.wizardPages;
            }
        }

        /// <summary>
        /// Returns a list of table names.
        /// </summary>
        public List<string> TableNames
        {
            get
            {
                // The connection is opened outside the try block, so Close runs only after Open
                // has succeeded.
                var odbcConn = (OdbcConnection)GetConnection();
                odbcConn.Open();

                try
                {
                    return GetTableNames(odbcConn, ConnectionString);

                }
                finally
                {
                    odbcConn.Close();
                }

            }
        }

        internal static List<string> GetTableNames(OdbcConnection odbcConn, string connectionString)
        {
            // Rows come from the ODBC "Tables" schema collection, and only rows whose type is
            // exactly "TABLE" are kept.
            DataTable table;
            try
            {
                table = odbcConn.GetSchema("Tables");
            }
            catch (ArgumentNullException)
            {
                // Mono's System.Data has no ODBC schema metadata; the driver's own list is read.
                table = ODBCDataProviderWinApi.GetTables(connectionString, "TABLE");
            }

            var result = new List<string>();
            // Some drivers give no schema column, so names are then left unqualified.
            var hasSchemaColumn = table.Columns.Contains("TABLE_SCHEM");

            foreach (DataRow row in table.Rows)
            {


                // The direct cast throws if the driver reports a null TABLE_TYPE.
                var t = (string)row["TABLE_TYPE"];

                if (t == "TABLE")
                {

                    var tableName = row["TABLE_NAME"].ToString();

                    if (hasSchemaColumn)
                    {
                        var schema = row["TABLE_SCHEM"].ToString();

                        // When present, a non-empty schema is put before the name as
                        // "schema.name", for example dbo.Orders.
                        if (!String.IsNullOrEmpty(schema))
                        {
                            tableName = string.Format("{0}.{1}", schema, tableName);
                        }
                    }

                    result.Add(tableName);
                }

            }
            // The list is sorted with the current culture's ordering.
            result.Sort();

            return result;
        }

        /// <summary>
        /// Returns a list of view names.
        /// </summary>
        public List<string> ViewNames
        {
            get
            {
                var odbcConn = (OdbcConnection)GetConnection();
                odbcConn.Open();

                try
                {
                    return GetViewNames(odbcConn, ConnectionString);

                }
                finally
                {
                    odbcConn.Close();
                }

            }
        }

        internal static List<string> GetViewNames(OdbcConnection odbcConn, string connectionString)
        {
            // Works like GetTableNames, but reads the "Views" collection and keeps only rows of
            // type "VIEW".
            DataTable table;
            try
            {
                table = odbcConn.GetSchema("Views");
            }
            catch (ArgumentNullException)
            {
                table = ODBCDataProviderWinApi.GetTables(connectionString, "VIEW");
            }

            var result = new List<string>();
            var hasSchemaColumn = table.Columns.Contains("TABLE_SCHEM");

            foreach (DataRow row in table.Rows)
            {


                var t = (string)row["TABLE_TYPE"];

                if (t == "VIEW")
                {

                    var tableName = row["TABLE_NAME"].ToString();

                    if (hasSchemaColumn)
                    {
                        var schema = row["TABLE_SCHEM"].ToString();

                        if (!String.IsNullOrEmpty(schema))
                        {
                            tableName = string.Format("{0}.{1}", schema, tableName);
                        }
                    }

                    result.Add(tableName);
                }

            }
            result.Sort();

            return result;
        }



        #endregion

        #region Inherited members from BaseDataProvider

        /// <summary>
        /// Returns an unopened connection
        /// </summary>
        /// <returns></returns>
        protected override IDbConnection GetConnection()
        {
            var key = ConnectionString;
            // Connections are shared by connection string, so providers with the same string get
            // the same pooled instance back. The timeout is set again on each call.
            var result = GetConnectionFromPool<OdbcConnection>(key, () => new OdbcConnection(key));
            result.ConnectionTimeout = base.ConnectionTimeout;
            return result;
        }

        /// <summary>
        /// Returns a DataSetAdapater that can be used for bulk filling or updating a DataSource.
        /// </summary>
        /// <returns></returns>
        protected override System.Data.Common.DbDataAdapter GetDataAdapter(string sql, IDbConnection conn)
        {
            OdbcDataAdapter adapter = new OdbcDataAdapter(sql, (OdbcConnection)conn);
            adapter.SelectCommand.CommandTimeout = base.CommandTimeout;
            return adapter;
        }

        /// <summary>
        /// Returns a command object that could be used to execute sql statements.
        /// </summary>
        /// <returns></returns>
        protected override IDbCommand GetCommand(string sql, IDbConnection conn)
        {
            OdbcCommand cmd = new OdbcCommand(sql, (OdbcConnection)conn);
            cmd.CommandTimeout = base.CommandTimeout;
            return cmd;
        }

        private bool IsMySQL
        {
            get
            {
                // Any failure to open the connection or read the driver name is swallowed and
                // treated as "not MySQL", so the generic SQL is built instead of an exception
                // being raised.
                try
                {
                    // Each read of this property opens and closes a connection, and both SQL
                    // builders read it once per call.
                    var conn = (OdbcConnection)GetConnection();
                    conn.Open();

                    try
                    {
                        var driver = conn.Driver;

                        // Detection relies only on the driver file name containing "myodbc", in
                        // any letter case; other MySQL drivers fall through to the generic SQL.
                        if (driver.ToLowerInvariant().Contains("myodbc"))
                        {
                            return true;
                        }

                    }
                    finally
                    {
                        conn.Close();
                    }
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// If true the column and table names are surrounded by square brackets in SQL statements.
        /// </summary>
        public override bool UseSQLBrackets
        {
            get
            {
                // With no table selected, no brackets are used.
                if (String.IsNullOrEmpty(this.TableName))
                {
                    return false;
                }
                // Brackets are used only when a space or hyphen appears after the first character;
                // a name that starts with one of them gives index 0 and is left unbracketed.
                return (this.TableName.IndexOfAny(new char[] { ' ', '-' }) > 0);
            }
        }

        public bool SupportsOrdering
        {
            get
            {
                return true;
            }
        }

        public bool SupportsFiltering
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Builds the SQL statement used for preview.
        /// </summary>
        /// <returns></returns>
        protected override string BuildPreviewSQLStatement()
        {
            var isMySql = this.IsMySQL;

            if (isMySql)
            {
                // MySQL identifiers are quoted with backticks: any backtick in the name is
                // doubled, and each dot becomes "`.`" so a schema-qualified name is quoted part by
                // part. For example, sales.order`x becomes sales`.`order``x, which the format
                // string is expected to wrap in outer backticks.
                return String.Format(Properties.Resources.ODBCMySQLDataProviderPreviewSQL, this.m_TableName.Replace("`", "``").Replace(".", "`.`"), "*");
            }


            // check if sqlbrackets should be used (table contains spaces)
            string sqlAll = this.UseSQLBrackets ? Properties.Resources.ODBCDataProviderPreviewSQL_2 :
                Properties.Resources.ODBCDataProviderPreviewSQLNoBrackets_2;

            // The ORDER BY and WHERE fragments use placeholder {3}, while the full statement below
            // uses {2}; each index must match the slot its own format string expects.
            return BuildPreviewSQLStatement(
                sqlAll, " ORDER BY {3}", " WHERE {3}");

        }

        /// <summary>
        /// Builds the SQL statement used for data retrieval.
        /// </summary>
        /// <returns></returns>
        protected override string BuildSQLStatement()
        {
            var isMySql = this.IsMySQL;

            if (isMySql)
            {
                // Quotes the table name the same way as the preview query, so the preview and the
                // full query read the same MySQL table.
                return String.Format(Properties.Resources.ODBCMySQLDataProviderSQL, this.m_TableName.Replace("`", "``").Replace(".", "`.`"), "*");
            }

            var sql = this.UseSQLBrackets ? Properties.Resources.ODBCDataProviderDefaultSQL :
                Properties.Resources.ODBCDataProviderDefaultSQLNoBrackets;

            // Ordering and filtering clauses are passed as format fragments with placeholder {2}.
            return BuildSQLStatement(
                sql, " ORDER BY {2}", " WHERE {2}");

        }
        #endregion

        #region Provider Serializing/Deserializing methods

        /// <summary>
        /// Reads xml data into the provider. Reset all properties to their default values before reading the new values from xml.
        /// For this, use base.ResetToDefaultValues().
        /// </summary>
        /// <param name="reader">The XmlReader used to read xml data.</param>		
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // Automatic property changes stay off while the settings are read, so restoring values
            // does not set off dependent updates; the finally block turns them back on even if
            // reading fails.
            m_AutoChangeProperties = false;
            try
            {
                // The current values act as defaults when an attribute is missing from the XML.
                OrderBy = helper.GetAttribute("OrderByString", OrderBy);
                FilterExpression = helper.GetAttribute("FilterExpression", FilterExpression);

                // The attributes must be read before the child elements are passed to the base
                // class, because the reader moves forward past the attributes.
                helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
            }
            finally
            {
                m_AutoChangeProperties = true;
            }

            // select statement must not be deserialized in order to enable updated table-schemes to be ok.
        }

        /// <summary>
        /// Writes xml data to the XmlWriter.
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // The attribute names must match those read in ReadXml.
            helper.WriteAttributeString("OrderByString", OrderBy);
            helper.WriteAttributeString("FilterExpression", FilterExpression);

            helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
            // select statement must not be serialized in order to enable updated table-schemes to be ok.
        }

        #endregion

        // IExternalResourceDependent

        IEnumerable<BriveVik.Common.Interfaces.IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            // A resource is reported only when a connection string is set; otherwise the sequence
            // is empty.
            if (string.IsNullOrEmpty(ConnectionString) == false)
            {
                yield return new ExternalConnectionResource(Properties.Resources.ODBCDataProviderCaption,
                    ConnectionString);
            }
        }

    }
}
