/*
 * Connects to a SQL Server Express database kept as a standalone .mdf file, which is attached
 * through a user instance on the local machine. Whether the provider can be used depends on a
 * static WMI lookup for an installed Express edition, and each new provider takes the instance
 * name found there as its default. GetConnection combines the file path, the instance name and the
 * inherited credentials into a connection string for the shared pool. The wizard pages and the XML
 * round trip both work on the same two settings, instance name and file path, and leave everything
 * else to the base class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Management;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Properties;
using BriveVik.Data.Providers.Common;
using BriveVik.Common;
using BriveVik.Common.IO;
using BriveVik.Common.Xml;

namespace BriveVik.Data.Providers.SQLServerDataProvider.SQLServerExpress
    {

    [LateProviderCheckAttribute()]
    internal class SQLServerExpressFileBasedProvider : SQLServerDataProvider
        {
        #region Members
        private string m_mdfFileName = null;
        private List<WizardPage> m_WizardPages = null;

        private const string FIELD_VERSION      = "Version";
        private const string FIELD_INSTANCENAME = "InstanceName";
        private const string SQL_EXPRESS_DETECT = "Express Edition";

        /// <summary>
        /// Cached result of the Express detection. Both fields are set together only when a match
        /// is found, so a failed or empty search is repeated on the next call.
        /// </summary>
        private static String s_SQLExpressDefaultInstanceName = null;
        private static Boolean s_bSQLExpressDefaultInstanceNameSearched = false;
        #endregion

        #region Constructor
        public SQLServerExpressFileBasedProvider()
            {
            Caption = Properties.Resources.SQLServerExpressFileBasedDataProviderCaption;
            ConnectionString = String.Empty;
            }
        #endregion

        #region DB Provider Members
        public override string Title
            {
            get { return Properties.Resources.SQLServerExpressFileBasedDataProviderCaption; }
            }

        public override string Description
            {
            get { return Properties.Resources.SQLServerExpressFileBasedDataProviderDescription; }
            }

        public override BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
            {
            return XamlImage.GetBitmap(Providers.Properties.Resources.SQLDB, args.Size, args.BackColor, false);
            }

        public override Boolean CanUseProvider
            {
            get
                {
                // Reading this property can run the WMI query if no Express instance has been
                // cached yet.
                return SQLExpressDefaultInstanceName != null;
                }
            }
        #endregion

        #region Properties
        /// <summary>
        /// This initializer runs for every new instance and calls the static getter, so
        /// constructing a provider may trigger the WMI search.
        /// </summary>
        private string m_SQLExpressInstanceName = SQLExpressDefaultInstanceName; // Default value

        public string SQLExpressInstanceName
            {
            get { return m_SQLExpressInstanceName; }
            set { m_SQLExpressInstanceName = value; }
            }
            
        public string MDFFileName
            {
            get { return m_mdfFileName; }
            set { m_mdfFileName = value; }
            }
        #endregion

        #region Methods
        protected override IDbConnection GetConnection(string dbname)
            {
            SqlConnectionStringBuilder oSqlConnectionStringBuilder = new SqlConnectionStringBuilder();

            // A missing file returns null instead of a connection, so callers have to handle a
            // null result.
            if (FileHelper.Exists(MDFFileName) == false) return null;
            
            oSqlConnectionStringBuilder.AttachDBFilename = MDFFileName;
            oSqlConnectionStringBuilder.IntegratedSecurity = UseWindowsAuthentication;
            // A local named instance: for example, "SQLEXPRESS" gives ".\SQLEXPRESS".
            oSqlConnectionStringBuilder.DataSource = ".\\" + this.SQLExpressInstanceName;
            // Attaching the file through a user instance is what lets a plain .mdf path be opened
            // without first registering the database with the server.
            oSqlConnectionStringBuilder.UserInstance = true;

            // Credentials are set only when they are non-empty, so empty values leave the
            // builder's defaults untouched.
            if (String.IsNullOrEmpty(UserName) == false)
                oSqlConnectionStringBuilder.UserID = UserName;
            if (String.IsNullOrEmpty(UserPassword) == false)
                oSqlConnectionStringBuilder.Password = UserPassword;

            String connStr = oSqlConnectionStringBuilder.ToString();
            // The finished string is passed to the pool, and the lambda builds a new SqlConnection
            // from that same string.
            return SQLBasedDataProvider.GetConnectionFromPool<SqlConnection>(connStr, () => { return new SqlConnection(connStr); });
            }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerStepThrough]
        private static ManagementObjectSearcher GetSqlManagementOnject()
            {
            try
                {
                // Asks only for the SKUNAME and SPLEVEL advanced properties. If building the
                // searcher throws, the method returns null, which the getter treats as no Express
                // install.
                return new System.Management.ManagementObjectSearcher(@"root\Microsoft\SqlServer\ComputerManagement",
                    "select * from SqlServiceAdvancedProperty where SQLServiceType = 1 and (PropertyName = 'SKUNAME' or PropertyName = 'SPLEVEL')");
                }
            catch
                {
                return null;
                }
            }

        public static string SQLExpressDefaultInstanceName
            {
            [System.Diagnostics.DebuggerStepThrough]
            get
                {
                // Returns straight away only after an earlier call found a match.
                if (s_bSQLExpressDefaultInstanceNameSearched) return s_SQLExpressDefaultInstanceName;

                try
                    {
                    ManagementObjectSearcher oSQLMO = GetSqlManagementOnject();

                    if (oSQLMO == null) return null;
                    using (oSQLMO)
                    using (ManagementObjectCollection oSQLResults = oSQLMO.Get())
                        {
                    // With no results, the getter returns null without caching, so the next call
                    // searches again.
                    if (oSQLResults.Count == 0) return null;

                    foreach (ManagementObject mgo in oSQLResults)
                        {
                        string propName = mgo["PropertyName"].ToString();
                        // Only SKUNAME rows whose value contains "Express Edition" count; SPLEVEL
                        // rows fall through. The first matching row wins.
                        if (propName == "SKUNAME" && mgo["PropertyStrValue"].ToString().Contains(SQL_EXPRESS_DETECT))
                            {
                            string instName = mgo["ServiceName"].ToString();
                            // "MSSQL$SQLEXPRESS" has '$' at index 5, so Substring(6) yields
                            // "SQLEXPRESS". With no '$', IndexOf gives -1, Substring(0) returns
                            // the whole service name.
                            int start = instName.IndexOf('$') ;
                            string sqlInstName = instName.Substring(start +1); 

                            SQLServerExpressFileBasedProvider.s_SQLExpressDefaultInstanceName = sqlInstName;
                            SQLServerExpressFileBasedProvider.s_bSQLExpressDefaultInstanceNameSearched = true;

                            return SQLServerExpressFileBasedProvider.s_SQLExpressDefaultInstanceName;
                            }
                        }
                        }

                    return null;
                    }
                catch { }
                // Any exception while reading the results, such as a missing property value, ends
                // here with null and nothing cached.
                return null;
                }
            }
        
        /// <Summary>
        /// Check if the instance name is known with the SQL server.
        /// </Summary>
        public static Boolean CheckInstanceName(String instanceName)
            {
            try
                {
                // Enumerates the SQL Server instances visible from this machine; the resulting
                // table carries an InstanceName column.
                DataTable oDataTable = SqlDataSourceEnumerator.Instance.GetDataSources();
                foreach (DataRow oDataRow in oDataTable.Rows)
                    {
                    if (oDataRow[FIELD_INSTANCENAME] == null) continue;
                    // The comparison ignores case, so "sqlexpress" matches "SQLEXPRESS".
                    if (String.Compare(instanceName, oDataRow[FIELD_INSTANCENAME].ToString(), true) == 0) return true;
                    }
                }
            catch { }
            // Reached when nothing matches or the enumeration throws.
            return false;
            }
        #endregion

        #region PropertyPages Member
        public override List<WizardPage> PropertyPages
            {
            get
                {
                // The pages are built once and then reused. The two Express-specific pages come
                // before the general SQL Server page, and each page is bound to this provider.
                if (m_WizardPages == null)
                    {
                    m_WizardPages = new List<WizardPage>();

                    SQLServerExpressFileBasedProviderPage1 providerPage1 = new SQLServerExpressFileBasedProviderPage1();
                    providerPage1.Provider = this;
                    m_WizardPages.Add(providerPage1);

                    SQLServerExpressFileBasedProviderPage2 providerPage2 = new SQLServerExpressFileBasedProviderPage2();
                    providerPage2.Provider = this;
                    m_WizardPages.Add(providerPage2);

                    SQLServerDataProviderPage2 providerPage3 = new SQLServerDataProviderPage2();
                    providerPage3.Provider = this;
                    m_WizardPages.Add(providerPage3);
                    }

                return m_WizardPages;
                }
            }
        #endregion

        #region Implement Xml new style
        /// <summary>
        /// Read the xml configuration file for this Provider
        /// </summary>
        /// <param name="reader"></param>
        public override void ReadXml(System.Xml.XmlReader reader)
            {
            LTXmlReaderHelper rdr = new LTXmlReaderHelper(reader);
            // A missing attribute keeps the current value, so the detected default instance name
            // survives configurations that omit it.
            this.SQLExpressInstanceName = rdr.GetAttribute("SQLExpressInstanceName", this.SQLExpressInstanceName);
            this.MDFFileName = rdr.GetAttribute("MDFFileName", this.MDFFileName);
            // Child elements are passed to the base class reader for the shared settings.
            rdr.ReadElements(base.ReadXml);
            }

        /// <summary>
        /// Save to the xml configuration file for this provider
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(System.Xml.XmlWriter writer)
            {
            LTXmlWriterHelper wrtr = new LTXmlWriterHelper(writer);
            wrtr.WriteAttributeString("SQLExpressInstanceName", SQLExpressInstanceName);
            wrtr.WriteAttributeString("MDFFileName", MDFFileName);
            // The base class writes its own content after these two attributes, mirroring the
            // order ReadXml expects.
            wrtr.WriteBaseClass(base.WriteXml);
            }
        #endregion
        }
    }
