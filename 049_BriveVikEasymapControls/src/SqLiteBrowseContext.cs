/*
 * Keeps browse results in a per-user, per-UI-language SQLite file and exposes one lazily opened
 * connection to it as the result store. The first instance in the process compares the file's
 * user_version with DatabaseVersion, and on a mismatch it deletes and recreates the file; a static
 * lock and flag keep this check to once per process. BeginUpdates and EndUpdates nest through a
 * counter, so only the outermost pair sends BEGIN and COMMIT on the shared connection. Clear and
 * Dispose both drop the connection, and Clear also deletes the file; the next access to the store
 * opens a new connection.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls
{
    public class SqLiteBrowseContext : DefaultBrowseContext, IBrowseContextResultStore
    {
        /// <summary>
        /// Written to the file as user_version; a file with a different value is deleted and
        /// recreated, so raising this discards all cached results.
        /// </summary>
        private const int DatabaseVersion = 1; // Erhöhen wenn neue Objekte erstellt werden müssen, z.B. neue Tabelle
        private static readonly object _databaseVersionCheckLock = new object();
        /// <summary>
        /// Static, so the check runs at most once per process across all instances; the flag is
        /// also read outside the lock, so once it is set no locking happens.
        /// </summary>
        private static bool _databaseVersionCheckDone = false;

        private SQLiteConnection _sqliteConn;
        /// <summary>
        /// Nesting depth of BeginUpdates calls; 0 means no transaction is open.
        /// </summary>
        private int _updating = 0;
        private readonly object _databaseConnectionLock = new object();

        public SqLiteBrowseContext()
        {
            EnsureDatabaseVersionChecked();
        }

        private string Filename
        {
            get
            {
                // One file per UI language in the per-user local data folder; an English UI, for
                // example, gives mapdata-en.sqlite.
                return Path.Combine(Application.LocalUserAppDataPath, "mapdata-" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".sqlite"); ;
            }
        }

        private SQLiteConnection OpenConnection()
        {
            // WAL lets readers continue during writes, pooling off means disposing really releases
            // the file, and BusyTimeout waits up to 500 ms on a locked database.
            var conString = "Data Source=" + this.Filename + ";Version=3;Journal Mode=WAL;Pooling=False;BusyTimeout=500;";
            SQLiteConnection sqliteConn = new SQLiteConnection(conString);
            sqliteConn.Open();
            return sqliteConn;
        }

        private SQLiteConnection GetConnection()
        {
            // Double-checked lazy creation: this unlocked test skips locking once the connection
            // exists, and the test inside the lock stops two threads from opening two connections.
            if (_sqliteConn != null)
                return _sqliteConn;

            lock (_databaseConnectionLock)
            {
                //Erneuter Check innerhalb der Sperre
                if (_sqliteConn != null)
                    return _sqliteConn;

                _sqliteConn = OpenConnection();

                if (_sqliteConn == null)
                {
                    throw new InvalidOperationException("857468275: '" + this.Filename + "' konnte nicht geöffnet werden.");
                }

                return _sqliteConn;
            }
        }

        /// <summary>
        /// Makes WAL mode persistent in the file and stamps it with DatabaseVersion so later checks
        /// accept it; no tables are created here.
        /// </summary>
        private void CreateDatabase(SQLiteConnection connection)
        {
            using (var sc = new SQLiteCommand("PRAGMA journal_mode=WAL;", connection))
            {
                sc.ExecuteNonQuery();
            }

            using (var sc = new SQLiteCommand(string.Format("PRAGMA user_version={0};", DatabaseVersion), connection))
            {
                sc.ExecuteNonQuery();
            }
        }

        private void EnsureDatabaseVersionChecked()
        {
            if (_databaseVersionCheckDone)
                return;

            lock (_databaseVersionCheckLock)
            {
                if (_databaseVersionCheckDone)
                    return;

                try
                {
                    // A missing file is created and stamped directly, with no version to compare.
                    if (File.Exists(this.Filename) == false)
                    {
                        using (var sqliteConn = OpenConnection())
                        {
                            CreateDatabase(sqliteConn);
                        }
                        return;
                    }

                    //Prüfen, ob DatabaseVersion der vorhandenen Datei dem aktuellen der DatabaseVersion entspricht. Sonst löschen.
                    int databaseversion;
                    using (var sqliteConn = OpenConnection())
                    {
                        using (var sc = new SQLiteCommand("PRAGMA user_version;", sqliteConn))
                        {
                            object result = sc.ExecuteScalar();

                            // A file without a readable version counts as 0, which never equals
                            // DatabaseVersion 1, so the file gets recreated.
                            if (result == null || result == DBNull.Value)
                            {
                                databaseversion = 0;
                            }
                            else
                            {
                                databaseversion = Convert.ToInt32(result);
                            }
                        }
                    }

                    if (databaseversion != DatabaseVersion)
                    {
                        // The reading connection has already been disposed at this point, so this
                        // check does not hold the file open.
                        File.Delete(this.Filename);

                        using (var sqliteConn = OpenConnection())
                        {
                            CreateDatabase(sqliteConn);
                        }
                    }

                    return;
                }
                catch (Exception ex)
                {
                    // Errors are reported, not thrown, so constructing the context does not fail
                    // on a bad database file.
                    TraceHelper.TraceAndReportError(ex, true, true);
                    return;
                }
                finally
                {
                    // Runs on every exit, including the early returns and the error path, so a
                    // failed check is not retried in this process.
                    _databaseVersionCheckDone = true;
                }
            }
        }

        /// <summary>
        /// Reachable only through the interface; it hands out the shared connection, so a caller
        /// that disposes it leaves _sqliteConn pointing at a disposed connection.
        /// </summary>
        IDbConnection IBrowseContextResultStore.BrowseResultStore
        {
            get
            {
                return GetConnection();
            }
        }

        public bool Updating
        {
            get
            {
                return _updating != 0;
            }
        }

        #region IBrowseResultStore Members

        public override void BeginUpdates()
        {
            // Increment returns the new value: the first call sees 1 and opens the transaction,
            // and a nested call sees 2 and only deepens the count.
            var prev = System.Threading.Interlocked.Increment(ref _updating);

            if (prev != 1)
                return; //Nur das erste BeginUpdates wirklich ausführen. Die Anderen dienen nur um die Update-Klammer zu öffnen.

            SQLiteConnection sqliteConn = GetConnection();

            using (var command = new SQLiteCommand("BEGIN", sqliteConn))
            {
                command.ExecuteNonQuery();
            }
        }

        public override void EndUpdates()
        {
            // Decrement returns the new value: the outermost close goes from 1 to 0 and commits,
            // while an unmatched call gives -1 and throws.
            var prev = System.Threading.Interlocked.Decrement(ref _updating);

            if (prev < 0)
            {
                throw new InvalidOperationException("8542856: EndUpdates ohne BeginUpdates.");
            }

            if (prev != 0)
                return; //Nur das letzte EndUpdates wirklich ausführen. Die Anderen dienen nur um die Update-Klammer zu schließen.

            SQLiteConnection sqliteConn = GetConnection();

            using (var command = new SQLiteCommand("COMMIT", sqliteConn))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Löscht die Datenbank
        /// </summary>
        public bool Clear()
        {
            try
            {
                // The connection is disposed before the delete because an open handle would keep
                // the file from being deleted; any failure returns false instead of throwing.
                if (_sqliteConn != null)
                {
                    _sqliteConn.Dispose();
                    _sqliteConn = null;
                }

                File.Delete(this.Filename);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override void Dispose()
        {
            if (_sqliteConn != null)
            {
                // A failing Close is swallowed so the connection is still disposed and cleared.
                try
                {
                    _sqliteConn.Close();
                }
                catch { }

                _sqliteConn.Dispose();
                _sqliteConn = null;
            }

            base.Dispose();
        }

        #endregion
    }
}
