/*
 * Keeps geocoding results on disk in an Access database in the user's local application data
 * folder, as a table mapping an integer hash to X and Y. A single static connection is opened on
 * first use, and the file and table are created first if the file is missing. If that fails, the
 * connection stays null: reads report not found, writes do nothing, and opening is tried again on
 * the next call. Reads swallow errors, while writes let them propagate to the caller.
 */
using BriveVik.Data.Providers.AccessDataProvider;
using System;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Easymap.App.CalculatedData.Geocoding
{
    public class GeocodingCache
    {
        /// <summary>
        /// Shared by all callers in the process once opened.
        /// </summary>
        private static OleDbConnection s_conn = null;

        private static string DbPath
        {
            get
            {
                return Application.LocalUserAppDataPath + @"\GCResults.mdb";
            }
        }

        private static void RemoveCache()
        {
            System.IO.File.Delete(DbPath);
        }

        private static string DbConnectionString
        {
            get
            {
                string sCS = AccessDataProvider.GetConnectionStringForFilename(DbPath, AccessDataProvider.ConnectionTypeEnum.OLEDB);
                // The provider's template receives the path and the share mode as format
                // arguments.
                sCS = string.Format(sCS, DbPath, "Share Deny None"); // Allow multiple access
                return sCS;
            }
        }

        private static string SQLCreateGeocodeCacheTable
        {
            get
            {
                // Hash is the only key, so at most one row exists per hash value.
                return "CREATE TABLE GeocodeCache (Hash int PRIMARY KEY UNIQUE, X float, Y float)";
            }
        }

        private static string SQLGeocodeCacheTable
        {
            get
            {
                return "SELECT * FROM GeocodeCache";
            }
        }

        private static OleDbConnection Connection
        {
            get
            {
                // Also null after an earlier failure, so a failed open is retried on every access.
                if (s_conn == null)
                {
                    try
                    {
                        Init();
                        s_conn = new OleDbConnection(DbConnectionString);
                        s_conn.Open();
                    }
                    catch (Exception)
                    {
                        s_conn = null;
                    }
                }
                return s_conn;
            }
        }

        private static void Init()
        {
            // An existing file is assumed to already hold the table; only a newly created file
            // gets it.
            if (!File.Exists(DbPath))
            {
                AccessDataProvider.CreateNewDatabase(DbPath);

                OleDbConnection conn = new OleDbConnection(DbConnectionString);
                try
                {
                    conn.Open();
                    OleDbCommand cmd = new OleDbCommand(SQLCreateGeocodeCacheTable, conn);
                    cmd.ExecuteNonQuery();

                }
                finally
                {
                    conn.Close();
                }
            }
        }

        private static string GetSQLFindRecord(int nHash)
        {
            return string.Format("SELECT * FROM GeocodeCache WHERE Hash={0}", nHash);
        }


        public static PointF GetGeocodeResult(int nHash)
        {
            bool dummy;
            return GetGeocodeResult(nHash, out dummy);
        }
        
        /// <summary>
        /// Gives PointF.Empty with bFound false when the connection is unavailable, no row matches
        /// or any error occurs. A matching row may itself hold (0,0), which reaches callers as an
        /// empty point with bFound true.
        /// </summary>
        public static PointF GetGeocodeResult(int nHash, out bool bFound)
        {
            bFound = false;
            PointF pt = PointF.Empty;
            if (Connection == null)
            {
                return pt;
            }
            OleDbCommand cmd = null;
            OleDbDataReader rd = null;
            try
            {
                cmd = new OleDbCommand(GetSQLFindRecord(nHash), Connection);
                rd = cmd.ExecuteReader();
                if (rd.Read())
                {
                    // Ordinals 1 and 2 are X and Y in the table's column order, after Hash at 0;
                    // the stored doubles are narrowed to float.
                    pt.X = (float)rd.GetDouble(1);
                    pt.Y = (float)rd.GetDouble(2);
                    bFound = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (rd != null)
                {
                    rd.Dispose();
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                }
            }
            return pt;
        }

        private static string GetSQLDeleteRecord(int nHash)
        {
            return string.Format("DELETE * FROM GeocodeCache WHERE Hash={0}", nHash);
        }

        /// <summary>
        /// XmlConvert writes culture-independent numbers, for example 1.5 as "1.5" rather than
        /// "1,5", so the SQL literal parses under any user locale.
        /// </summary>
        private static string GetSQLInsertRecord(int nHash, float x, float y)
        {
            return string.Format("INSERT INTO GeocodeCache VALUES ({0},{1},{2})", nHash, XmlConvert.ToString(x), XmlConvert.ToString(y));
        }

        /// <summary>
        /// Replaces any record for the hash by deleting before inserting, because a second insert
        /// with the same primary key would fail. The Connection check runs first, so s_conn is open
        /// when used.
        /// </summary>
        public static void AddGeocodeResult(int nHash, PointF pt)
        {
            if (Connection == null)
            {
                return;
            }

            OleDbCommand cmd = null;
            OleDbCommand cmdIns = null;
            try
            {
                cmd = new OleDbCommand(GetSQLDeleteRecord(nHash), s_conn);
                cmd.ExecuteNonQuery();
                cmdIns = new OleDbCommand(GetSQLInsertRecord(nHash, pt.X, pt.Y), s_conn);
                cmdIns.ExecuteNonQuery();
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                if (cmdIns != null)
                {
                    cmdIns.Dispose();
                }
            }
        }
    }
}
